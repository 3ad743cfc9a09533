/*
 * Runs the pizzeria UI: it mutes game audio at load, plays the intro sequence, and hides or
 * restores the controls text while locking the held item. StartTheGameUI is a coroutine that
 * either plays the white intro texts and fades sound and screen in, or, when testing skips the
 * intro, enables the phone at full volume. Disabling with remembering stores the controls text in
 * lastControltext so EnableControlTextAndItemUse can put it back.
 */
using UnityEngine;
using System.Collections;

public class PizzerriaUIManager : UIManager
{
    [SerializeField] protected GameObject whiteIntroCanvas;
    [SerializeField] private WhiteIntroManager showIntroTexts;
    [SerializeField] private PizzeriaPlayerController pizzeriaPlayerController;
    [SerializeField] public GameObject dialogueCamera;
    private string lastControltext = "";

    private void Awake()
    {
        phoneUI.transform.parent.gameObject.SetActive(true);
        // Game volume is set to -80 in both Awake and Start, so sound stays silent until
        // StartTheGameUI raises it.
        AudioMixerManager.SetGameVolume(-80f);
    }
    private void Start()
    {
        AudioMixerManager.SetGameVolume(-80f);
    }

    public IEnumerator StartTheGameUI()
    {
        ClearControlsText();

        // The intro plays unless global testing is on and the checklist disables it; both other
        // paths run the same sequence.
        if (ChecklistAccess.IsGlobalTestingEnabled())
        {
            if (!PizzeriaChecklist.GetInstance().DisableIntro && ChecklistAccess.IsGlobalTestingEnabled())
            {
                fadeCanvas.SetActive(true);
                whiteIntroCanvas.SetActive(true);
                yield return StartCoroutine(showIntroTexts.ShowIntroTexts());
                StartGameUI();
                AudioMixerManager.FadeGameSoundToCustom(0f, 1.5f, this);
                // Sound fades to 0 over 1.5 seconds; after a one-second pause the 3-second screen
                // fade starts and is not awaited.
                yield return new WaitForSeconds(1f);
                StartCoroutine(FadeInBlackScreen(3f));
            }
            else
            {
                StartGameUI();
                AudioMixerManager.SetGameVolume(0f);
            }
        }
        else
        {
            fadeCanvas.SetActive(true);
            whiteIntroCanvas.SetActive(true);
            yield return StartCoroutine(showIntroTexts.ShowIntroTexts());
            StartGameUI();
            AudioMixerManager.FadeGameSoundToCustom(0f, 1.5f, this);
            yield return new WaitForSeconds(1f);
            StartCoroutine(FadeInBlackScreen(3f));
        }

        yield return null;
    }

    private void StartGameUI()
    {
        phoneUI.allowPhone = true;
        whiteIntroCanvas.SetActive(false);
    }

    public void EnableControlTextAndItemUse()
    {
        Holdable holdableItem = pizzeriaPlayerController.currentHoldingObject;

        if (holdableItem != null)
        {
            holdableItem.enabled = true;
            pizzeriaPlayerController.canThrowItem = true;
        }

        ResetToLastControlText();
    }

    public void DisableControlTextAndItemUse(bool rememberClearedText)
    {
        if (!rememberClearedText)
        {
            ClearControlsText();
        }
        else
        {
            Holdable holdableItem = pizzeriaPlayerController.currentHoldingObject;

            if (holdableItem != null)
            {
                holdableItem.enabled = false;
                pizzeriaPlayerController.canThrowItem = false;
                ClearControlsTextAndRememberClearedText();
            }
            else
            {
                ClearControlsText();
            }
        }
    }

    public void DisableControlTextAndItemUse()
    {
        DisableControlTextAndItemUse(false);
    }

    public void ClearControlsTextAndRememberClearedText()
    {
        lastControltext = controlsText.text;
        controlsText.text = "";
    }

    public void ResetRememberedText()
    {
        lastControltext = "";
    }

    public void ResetToLastControlText()
    {
        controlsText.text = lastControltext;
    }
}
