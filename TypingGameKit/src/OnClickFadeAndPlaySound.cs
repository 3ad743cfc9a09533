using System.Collections;
using UnityEngine;

public class OnClickFadeAndPlaySound : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private FirstPersonController firstPersonController;

    [SerializeField]
    private GameManager gameManager;

    [SerializeField]
    private AudioSource washAudioSource;

    [SerializeField]
    private float blackScreenStayTime = 4f;


    private bool isInteractable = true;


    public void FadeInOut() 
    {
        StartCoroutine(FadeAndPlayWashSound());
    }



    public void Clicked(System.Action removedFromHand = null)
    {
        if(!isInteractable)
        {
            //do nothing;
        }
        else
        {
            FadeInOut();
        }
    }

    GameObject Iinteractable.gameObject => gameObject;


    /// <summary>
    /// Blocks movement and repeat clicks for the whole 1 s fade-in plus blackScreenStayTime, then
    /// restores them.
    /// </summary>
    private IEnumerator FadeAndPlayWashSound()
    {
        //disable interactions while this script is active
        gameObject.layer = 1;
        firstPersonController.enabled = false;
        isInteractable = false;

        // Fade-in and fade-out take 0.5 s each, so waiting 1 s covers the fade-in with margin
        // before the sound starts.
        StartCoroutine(gameManager.RequestFadeInAndFadeOut(0.5f, 0.5f, blackScreenStayTime, () => { }, null));

        //wait until the screen is all black to play the sink spray sound
        yield return new WaitForSeconds(1f);

        washAudioSource.Play();

        //wait until the washing sound finishes playing to fade out
        yield return new WaitForSeconds(blackScreenStayTime);

        firstPersonController.enabled = true;
        gameObject.layer = 0;
        isInteractable = true;
    }

}
