/*
 * Runs a one-time shower: the click is refused unless showering is allowed and not yet done, and
 * both doors are shut. It then plays a fade with the shower sound. The fade callback marks
 * showered, which ToiletTowel reads, and turns on the post-shower triggers.
 */
using System.Collections;
using UnityEngine;

public class ToiletShower : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private CabinGameManager cabinGameManager;

    [SerializeField]
    private AudioSource showerAs;

    [SerializeField]
    private CabinDoor bathroomDoor;
    [SerializeField]
    private CabinDoor showerDoor;

    public bool canShower;
    [HideInInspector]
    public bool showered;

    /// <summary>
    /// True from the accepted click until the audio fade-out starts. Clicks during that time are
    /// ignored without a subtitle.
    /// </summary>
    [HideInInspector]
    public bool fadeOut;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (fadeOut)
        {
            return;
        }

        // One subtitle covers both cases: showering not yet allowed, and already showered.
        if (!canShower || showered)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DidntNeedShower"), 5f);
            return;
        }

        if (bathroomDoor.IsOpen)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "BathroomDoorOpen"), 5f);
            return;
        }

        if (showerDoor.IsOpen)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ShowerDoorOpen"), 5f);
            return;
        }

        FadeInOutShower();
    }
    public void FadeInOutShower()
    {
        fadeOut = true;

        StartCoroutine(FadeInOut());
    }

    GameObject Iinteractable.gameObject => gameObject;

    /// <summary>
    /// Movement stays disabled until the fade callback runs. Sound starts 0.5 s in, and after 6
    /// more seconds it fades to zero over 0.5 s.
    /// </summary>
    IEnumerator FadeInOut()
    {
        cabinGameManager.playerController.firstPersonController.enabled = false;

        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 7, () =>
        {
            cabinGameManager.playerController.firstPersonController.enabled = true;
            showered = true;

            // Turns on every object in mikeGoToPostShowerTriggers, then hides the shower subtitle
            // trigger.
            foreach (GameObject go in cabinGameManager.cabinHouseManager.mikeGoToPostShowerTriggers)
            {
                go.SetActive(true);
            }

            cabinGameManager.cabinHouseManager.triggerShowerSub.SetActive(false);

        }));

        yield return new WaitForSeconds(.5f);

        showerAs.Play();

        yield return new WaitForSeconds(6f);

        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(showerAs, .5f));

        fadeOut = false;
    }

}
