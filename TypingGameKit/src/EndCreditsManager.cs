/*
 * Runs the end-credits scene. It fades the music in and a full-screen image out, shows the credit
 * panels one at a time on timers, then fades everything out and loads MainMenu. Start launches two
 * independent coroutines: one for the panel sequence and one that unlocks a Steam achievement
 * after 3 seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndCreditsManager : MonoBehaviour
{
    public Image transitionImage;
    public GameObject[] creditPanels;
    /// <summary>
    /// Next panel to show. The sequence reads and increments it, and it also ends the loop.
    /// </summary>
    [SerializeField] private int currentCreditsPanelIndex;
    [SerializeField] public float waitingTimeBeforeFirstCredit = 7f;
    [SerializeField] public float waitTimeBetweenCredits = 10f;
    [SerializeField] public float waitTimeBeforeGameByQuasanoText = 5f;
    [SerializeField] public float pauseTimeBeforeThankYouText = 2.5f;
    [SerializeField] public float waitTimeAfterThankYouText = 2f;
    private bool waitingForFirstCreditPanel = true;
    [SerializeField] public float creditsMusicVolume = 0.7f;

    [SerializeField] public AudioSource creditsMusicAudioSource;
    [SerializeField] public AudioSource ambienceAudioSource;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(FadeAudioSource.StartFade(creditsMusicAudioSource, 5f, creditsMusicVolume));
        
        // Hide Cursor
        CursorModeUtility.HideCursor();
        StartCoroutine(StartShowingCreditsAfterTime());
        StartCoroutine(EnableSurvivorAchAfterTime());
        
        transitionImage.gameObject.SetActive(true);
        // The overlay starts fully opaque and DOTween fades its alpha to 0 over 7 s, revealing the
        // scene at the same time as the 5 s music fade-in.
        transitionImage.color = new Color(transitionImage.color.r, transitionImage.color.g, transitionImage.color.b, 1);
        transitionImage.DOColor(new Color(transitionImage.color.r, transitionImage.color.g, transitionImage.color.b, 0), 7f);
    }

    private IEnumerator EnableSurvivorAchAfterTime()
    {
        yield return new WaitForSeconds(3f);
        // Enable Survivor Achievement
        if (steamAch.Instance != null)
        {
            steamAch.Instance.UnlockSurvivorAch();
        }
        else
        {
            Debug.Log("SteamAch Instance Not Found");
        }
    }
    

    /// <summary>
    /// With 4 panels the timeline is: wait 7 s, show 0; wait 10, show 1; wait 5 because index 2
    /// equals Length-2, show 2; wait 10, pause 2.5, show 3, hold 2; wait 10, hide all, break, fade
    /// out and load the menu.
    /// </summary>
    private IEnumerator StartShowingCreditsAfterTime()
    {
        // The <= bound lets one extra pass run after the last panel. That pass waits, hides the
        // last panel and then leaves through the break.
        while (currentCreditsPanelIndex <= creditPanels.Length)
        {
            if (waitingForFirstCreditPanel)
            {
                yield return new WaitForSeconds(waitingTimeBeforeFirstCredit);
                waitingForFirstCreditPanel = false;
            }   
            else if (currentCreditsPanelIndex == creditPanels.Length - 2)
            {
                yield return new WaitForSeconds(waitTimeBeforeGameByQuasanoText);
            }
            else
            {
                yield return new WaitForSeconds(waitTimeBetweenCredits);
            }            
            
            // Every panel is hidden before the next one shows, so at most one is visible at a
            // time.
            foreach (GameObject creditPanel in creditPanels)
            {
                creditPanel.SetActive(false);
            }

            if (currentCreditsPanelIndex > creditPanels.Length - 1)
            {
                break;
            }
            
            // The final panel gets an extra pause before it appears and a hold after it appears.
            if (currentCreditsPanelIndex == creditPanels.Length - 1)  // Before Thank you for playing
            {
                yield return new WaitForSeconds(pauseTimeBeforeThankYouText);
                creditPanels[currentCreditsPanelIndex++].SetActive(true);
                yield return new WaitForSeconds(waitTimeAfterThankYouText);
            }
            else
            {
                creditPanels[currentCreditsPanelIndex++].SetActive(true);
            }
        }
        
        // The 2 s audio fades, the 2 s overlay fade-in and the 3 s wait run at the same time, so
        // the scene changes only after the screen is black.
        StartCoroutine(FadeAudioSource.StartFade(creditsMusicAudioSource, 2f, 0f));
        StartCoroutine(FadeAudioSource.StartFade(ambienceAudioSource, 2f, 0f));
        
        transitionImage.gameObject.SetActive(true);
        transitionImage.color = new Color(transitionImage.color.r, transitionImage.color.g, transitionImage.color.b, 0);
        transitionImage.DOColor(new Color(transitionImage.color.r, transitionImage.color.g, transitionImage.color.b, 1), 2f);

        yield return new WaitForSeconds(3f);
        
        SceneManager.LoadScene("MainMenu");
    }

}
