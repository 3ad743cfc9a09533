/*
 * Runs a hand wash when this object is clicked. It disables first-person control, asks the game
 * manager for a fade, plays the wash sound one second later, and restores control after
 * blackScreenStayTime more seconds. With the default of 4, control returns 5 seconds after the
 * click.
 */
using System.Collections;
using UnityEngine;

public class RestroomWash : MonoBehaviour, Iinteractable
{
    [SerializeField] private FirstPersonController firstPersonController;
    [SerializeField] private GameManager gameManager;
    [SerializeField] private AudioSource washAudioSource;
    public bool isInteractable = true;
    [SerializeField] private float blackScreenStayTime = 4f;
    [SerializeField] private bool isNotFixed = false;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // When isNotFixed is set, the tap only shows a subtitle and no wash happens.
        if (!isNotFixed)
        {
            if (isInteractable)
            {
                FadeInOutWash();
            }
        }
        else
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "TapDidntWork"), 5f);
        }
    }

    public void FadeInOutWash()
    {
        StartCoroutine(FadeAndPlayWashSound());
    }

    private IEnumerator FadeAndPlayWashSound()
    {
        // The flag and the layer change block repeat washes until control is restored at the end.
        isInteractable = false;
        gameObject.layer = 1;
        firstPersonController.enabled = false;
        // The fade's callback is empty, so all of the timing is set by the waits in this
        // coroutine.
        StartCoroutine(gameManager.RequestFadeInAndFadeOut(0.5f, 0.5f, blackScreenStayTime, () =>
        {

        }));

        yield return new WaitForSeconds(1f);

        washAudioSource.Play();

        yield return new WaitForSeconds(blackScreenStayTime);

        firstPersonController.enabled = true;
        gameObject.layer = 0;
        isInteractable = true;

    }
}
