/*
 * Tracks two trigger flags that outside code sets through the public setters. Whenever the second
 * flag is set while both are true, it plays the win sound, unlocks an achievement if available,
 * and shows a random subtitle. The subtitle is never the same one as last time.
 */
using UnityEngine;
using UnityEngine.Events;
public class BasketballController : MonoBehaviour
{
    [SerializeField] private bool firstTriggerEntered = false; // 첫 번째 트리거 영역 감지 플래그
    [SerializeField] private bool secondTriggerEntered = false; // 두 번째 트리거 영역 감지 플래그

    [SerializeField] private bool canDetectBasketBall;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip winSound;

    private int previousRandomIndex;
    public void SetCanDetectBasketball(bool value)
    {
        canDetectBasketBall = value;
    }

    public void SetFirstTriggerEntered(bool value)
    {
        firstTriggerEntered = value;
        if (value)
        {
            Debug.Log("First Trigger Entered");
        }
        else
        {
            Debug.Log("First Trigger Exited");
        }
    }

    public void SetSecondTriggerEntered(bool value)
    {
        secondTriggerEntered = value;
        if (value)
        {
            Debug.Log("Second Trigger Entered");
        }
        else
        {
            Debug.Log("Second Trigger Exited");
        }

        // Only the second setter checks this, so setting the first flag after the second never
        // fires the reward.
        if (firstTriggerEntered && secondTriggerEntered)
        {
            audioSource.PlayOneShot(winSound);
            string[] randomSubs = { "BasketballSub1", "BasketballSub2", "BasketballSub3" }; // 랜덤으로 출력될 자막 목록
            int randomSubNumber = Random.Range(0, 3);
            // Rerolls until the index differs from the previous one. Because the field starts at
            // 0, the first pick is index 1 or 2.
            while (previousRandomIndex == randomSubNumber)
            {
                randomSubNumber = Random.Range(0, 3);
            }
            previousRandomIndex = randomSubNumber;
            // The achievement is skipped, with only a log, when no steamAch instance exists.
            if (steamAch.Instance != null)
            {
                steamAch.Instance.UnlockKobeAch();
            }
            else
            {
                Debug.Log("SteamAch Instance Not Found");
            }
            previousRandomIndex = randomSubNumber;
            // The chosen key is looked up in the ep5_subs table and shown for five seconds.
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", randomSubs[randomSubNumber]), 5f);
        }
    }
}
