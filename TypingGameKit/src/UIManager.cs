/*
 * Abstract base for scene UI managers: a static instance set in Awake, fade-to-black transitions
 * made by tweening the alpha of a full-screen image with DOTween, and a controls hint text with a
 * one-slot store and restore. It also switches the Dialogue System's active dialogue UI between
 * two canvases, passes phone-open requests through a static action, and hides the square objects
 * on response buttons. Restoring the stored hint waits until the dialogue camera is inactive.
 */
using System;
using System.Collections;
using DG.Tweening; //Use this na for fade
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIManager : MonoBehaviour
{
    //For fade to black
    [Header("Fade")]
    [SerializeField]
    internal Image fadeBlackImage;
    [SerializeField]
    internal GameObject fadeCanvas;

    //For player guide text
    [Header("Controls")]
    [SerializeField]
    internal TMPro.TMP_Text controlsText;
    public GameObject dialogCam;

    private string storedControlsText;
    private const float introFadeInScreenDuration = 6f;
    private static UIManager instance;


    //Phone
    public static Action OpenPhone;
    public bool inCoversation = false; //prevent phone access while in conversation
    public Phone phoneUI;

    //Dock
    public DockManager dockManager;

    [Header("Dialgoue canvas")]
    [SerializeField]
    private StandardDialogueUI greenDialogueUI;
    [SerializeField]
    private StandardDialogueUI yellowDialogueUI;

    [SerializeField]
    private DialogueSystemController dialogueSystemController;
    private StandardUIResponseButton[] standardUIResponseButtons;
    Coroutine currentFadeCoroutine;


    public static UIManager GetInstance()
    {
        return instance;
    }
    /// <summary>
    /// Virtual so that subclasses can extend it; an override has to call base.Awake or it does not
    /// set the static instance.
    /// </summary>
    public virtual void Awake()
    {
        instance = this;
    }

    //If transitioning to another scene, call this on last awake in last scene
    public void ShowFadeIn()
    {
        // Uses the fixed 6 second intro duration.
        currentFadeCoroutine = StartCoroutine(FadeInBlackScreen(introFadeInScreenDuration));
    }

    public void ShowFadeIn(float duration)
    {
        currentFadeCoroutine = StartCoroutine(FadeInBlackScreen(duration));
    }

    //If transitioning to another scene, call this on last awake in last scene
    public IEnumerator ShowFadeInAndOut(float fadeOutDuration, float fadeInDuration, float waitTime, Action fadeOutComplete, Action fadeInStart)
    {
        // Runs canvas on, fade to opaque, fadeOutComplete, a hold of waitTime, fadeInStart, fade
        // to clear, canvas off. Both callbacks are invoked directly, so passing null throws.
        fadeCanvas.SetActive(true);
        yield return StartCoroutine(FadeOutBlackScreen(fadeOutDuration));

        fadeOutComplete();
        yield return new WaitForSeconds(waitTime);

        fadeInStart();
        yield return StartCoroutine(FadeInBlackScreen(fadeInDuration));
        fadeCanvas.SetActive(false);
    }


    public IEnumerator FadeInBlackScreen(float duration)
    {
        // Alpha is forced to opaque first, so the fade always starts from black; the tween then
        // changes only alpha to 0 over the duration and keeps the RGB values.
        fadeBlackImage.color = new Color(fadeBlackImage.color.r, fadeBlackImage.color.g, fadeBlackImage.color.b, 1f);
        fadeBlackImage.DOColor(new Color(fadeBlackImage.color.r, fadeBlackImage.color.g, fadeBlackImage.color.b, 0f), duration);
        // Polls the image alpha once per frame and ends when it reaches 0, which the tween sets on
        // its last step.
        while (fadeBlackImage.color.a > 0f)
        {
            yield return null;
        }

        yield return null;

        fadeCanvas.SetActive(false);


    }

    public IEnumerator FadeOutBlackScreen(float duration)
    {
        fadeCanvas.SetActive(true);
        // Works the other way from FadeInBlackScreen: it starts clear, tweens to opaque, and
        // leaves the canvas active so the screen stays black for the caller.
        fadeBlackImage.color = new Color(fadeBlackImage.color.r, fadeBlackImage.color.g, fadeBlackImage.color.b, 0f);
        fadeBlackImage.DOColor(new Color(fadeBlackImage.color.r, fadeBlackImage.color.g, fadeBlackImage.color.b, 1f), duration);
        while (fadeBlackImage.color.a < 1f)
        {
            yield return null;
        }

        yield return null;

    }

    public void ShowControlsText(string text)
    {
        controlsText.text = text;
    }

    public void ClearControlsText()
    {
        controlsText.text = "";

        // Falls back to the last stored hint, so a temporary hint can be shown and dismissed
        // without losing the base one.
        LoadStoredControlsText();
    }

    public void ClearAndWipeLoadText()
    {
        controlsText.text = "";
        storedControlsText = "";
    }

    public void StoreControlsText()
    {
        storedControlsText = controlsText.text;
    }

    public void ClearStoredControlsText()
    {
        storedControlsText = "";
    }

    public void LoadStoredControlsText()
    {
        // While the dialogue camera is active, the restore is put off until the camera turns
        // inactive.
        if (dialogCam.activeInHierarchy)
        {
            StartCoroutine(RestoreControlsTextAfterDialogue());
            return;
        }

        // An empty store means there is nothing to restore, and the current text stays as it is.
        if (storedControlsText != "")
        {
            controlsText.text = storedControlsText;
        }
    }

    private IEnumerator RestoreControlsTextAfterDialogue()
    {
        yield return new WaitUntil(() => !dialogCam.activeInHierarchy);

        if (storedControlsText != "")
        {
            controlsText.text = storedControlsText;
        }
    }

    public void SetControlsTextTransparent()
    {
        // Tweens to 0.2 alpha over 0.3 seconds. RGB is set to white, so any other text color is
        // replaced.
        controlsText.DOColor(new Color(1f, 1f, 1f, 0.2f), 0.3f);
    }
    public void SetControlsTextToNormalOpacity()
    {
        controlsText.DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);
    }

    //Better Version of Fading
    IEnumerator Fade(float duration, bool fadeOut)
    {
        // fadeOut true goes from alpha 0 to 1 and false from 1 to 0; the loop below then waits in
        // the matching direction.
        int fadeTo = fadeOut ? 1 : 0;
        int alpha = fadeOut ? 0 : 1;

        fadeBlackImage.color = new Color(
            fadeBlackImage.color.r,
            fadeBlackImage.color.g,
            fadeBlackImage.color.b,
            alpha);

        fadeBlackImage.DOColor(new Color(
            fadeBlackImage.color.r,
            fadeBlackImage.color.g,
            fadeBlackImage.color.b,
            fadeTo), duration);

        if (fadeOut)
            while (fadeBlackImage.color.a < fadeTo)
            {
                yield return null;
            }
        else
            while (fadeBlackImage.color.a > fadeTo)
            {
                yield return null;
            }

        yield return null;
    }

    #region Phone
    public void InteractPhoneUI()
    {
        // With no subscribers this does nothing.
        OpenPhone?.Invoke();
    }
    #endregion

    public void SetGreenDialogueCanvas()
    {
        if (greenDialogueUI == null) { Debug.Log("Missing green UI canvas"); return; }
        // Changes which StandardDialogueUI the controller uses for later conversations. A missing
        // canvas is logged and the current UI is kept.
        dialogueSystemController.dialogueUI = greenDialogueUI;
    }

    public void SetYellowDialogueCanvas()
    {
        if (yellowDialogueUI == null) { Debug.Log("Missing yellow UI canvas"); return; }
        dialogueSystemController.dialogueUI = yellowDialogueUI;
    }

    public void DisableDialogueSquares()
    {
        // FindObjectsOfTypeAll also returns inactive objects, so squares on disabled buttons are
        // turned off as well.
        standardUIResponseButtons = Resources.FindObjectsOfTypeAll<StandardUIResponseButton>();
        if (standardUIResponseButtons != null)
        {
            foreach (var response in standardUIResponseButtons)
            {
                if (this == response) continue;
                if (response.square != null)
                {
                    response.square.SetActive(false);
                }
            }
        }
    }
}
