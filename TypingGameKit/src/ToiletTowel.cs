/*
 * Runs a one-time towel use after showering. It fades the screen, plays the towel sound, and marks
 * the towel used from the fade callback. Otherwise the click shows the DidntNeedTowel subtitle.
 */
using System.Collections;
using UnityEngine;

public class ToiletTowel : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private CabinGameManager cabinGameManager;
    [SerializeField]
    private AudioSource towelAs;
    [SerializeField]
    private ToiletShower toiletShower;
    /// <summary>
    /// Static, so the value is shared by every ToiletTowel and kept until it is reset in code.
    /// </summary>
    public static bool usedTowel = false;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // Both refusal paths, towel already used or shower not yet taken, show the same subtitle.
        if (!usedTowel)
        {
            if (!toiletShower.showered)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DidntNeedTowel"), 5f);
                return;
            }
            FadeInOutTowel();
        }
        else
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DidntNeedTowel"), 5f);
        }

    }
    public void FadeInOutTowel()
    {
        StartCoroutine(FadeInOutTowelCo());
    }

    GameObject Iinteractable.gameObject => gameObject;

    /// <summary>
    /// Movement is disabled until the fade callback re-enables it. Sound starts 0.5 s in and fades
    /// out over 0.5 s after another 3.5 s.
    /// </summary>
    IEnumerator FadeInOutTowelCo()
    {
        cabinGameManager.playerController.firstPersonController.enabled = false;

        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 5, () =>
        {
            cabinGameManager.playerController.firstPersonController.enabled = true;
            usedTowel = true;
        }));

        yield return new WaitForSeconds(.5f);

        towelAs.Play();

        yield return new WaitForSeconds(3.5f);

        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(towelAs, .5f));
    }
}
