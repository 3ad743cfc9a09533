/*
 * Ties the parking lot's control hint and held item to the pause phone. Update polls
 * phoneUI.isPaused. A notification shown while paused clears the hint and sets notifWasOnscreen,
 * and the first unpaused frame with an item held re-enables the item and shows the localized throw
 * hint. The Disable and Enable methods switch the held Holdable and canThrowItem together, and can
 * save the hint in lastControltext so it can be put back later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Scene UI manager for the parking lot; keeps the held item's use and the control hints in step
/// with the pause phone.
/// </summary>
public class ParkingLotUIManager : UIManager
{
    [SerializeField]
    private ParkingLotGameManager parkingLotGameManager;
    [SerializeField]
    private ParkingLotPlayerController parkingLotPlayerController;
    [SerializeField]
    private GameObject introCanvas;
    [SerializeField]
    private WhiteIntroManager whiteIntroManager;
    [SerializeField]
    private PixelCrushers.DialogueSystem.Wrappers.DialogueSystemController dialogueManager;
    [SerializeField]
    public GameObject dialogueCamera;
    [SerializeField]
    private ParkingLotManager parkingLotManager;

    private bool notifWasOnscreen;

    private void Awake()
    {
        // Activates the phone's parent so the Phone, if its own object is active, runs Awake and
        // OnEnable and subscribes to UIManager.OpenPhone before any toggle arrives.
        phoneUI.transform.parent.gameObject.SetActive(true);
    }

    private void Update()
    {
        if (phoneUI.isPaused)
        {
            if (parkingLotManager.notificationOnScreen)
            {
                // Runs every paused frame while the notification is up; the base ClearControlsText
                // also reloads the base store, so a stored hint may reappear now or once the
                // dialogue camera turns off.
                ClearControlsText();
                notifWasOnscreen = true;
            }
        }
        else if (notifWasOnscreen && parkingLotGameManager.playerController.currentHoldingObject != null)
        {
            // With no item held the flag stays set, so the throw hint appears on the first
            // unpaused frame in which an item is held.
            EnableItemUse();
            ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Throw"));
            notifWasOnscreen = false;
        }
    }

    public IEnumerator ShowIntroTexts()
    {
        // Both canvases are hidden first, so a skipped intro leaves neither showing.
        fadeCanvas.gameObject.SetActive(false);
        introCanvas.SetActive(false);
        Debug.Log("ShowIntroTexts 1");

        // A missing checklist instance counts as not disabled, so the intro plays.
        if (ParkingLotChecklist.GetInstance() != null && ParkingLotChecklist.GetInstance().DisableIntro())
        {
            Debug.Log("ShowIntroTexts 2");
            yield break;
        }
        fadeCanvas.gameObject.SetActive(true);
        introCanvas.SetActive(true);
        fadeBlackImage.gameObject.SetActive(true);
        Debug.Log("ShowIntroTexts 3");
        yield return whiteIntroManager.ShowIntroTexts();
        // The phone only opens after the intro texts finish; when the intro is skipped this line
        // is not reached.
        phoneUI.allowPhone = true;
    }





    /// <summary>
    /// Holds only what ClearControlsTextAndRememberClearedText saved; it is separate from the base
    /// class store.
    /// </summary>
    string lastControltext = "";

    /// <summary>
    /// Restoring does not empty lastControltext, so later calls bring back the same text until
    /// ResetRememberedText runs.
    /// </summary>
    public void EnableControlTextAndItemUse()
    {
        Holdable holdable = parkingLotPlayerController.currentHoldingObject;
        if (holdable != null) { holdable.enabled = true; parkingLotPlayerController.canThrowItem = true; }

        ResetToLastControlText();
    }

    /// <summary>
    /// Only true with an item held disables the item and saves the hint; false, or true with
    /// nothing held, just clears the hint and leaves item use as it was.
    /// </summary>
    public void DisableControlTextAndItemUse(bool rememberClearedText)
    {
        if (!rememberClearedText)
        {
            ClearControlsText();
            return;
        }

        Holdable holdable = parkingLotPlayerController.currentHoldingObject;
        if (holdable != null) 
        { 
            holdable.enabled = false; parkingLotPlayerController.canThrowItem = false;

            ClearControlsTextAndRememberClearedText();
            return;
        }

        ClearControlsText();
    }

    public void DisableItemUse()
    {
        Holdable holdable = parkingLotPlayerController.currentHoldingObject;
        if (holdable != null) { holdable.enabled = false; parkingLotPlayerController.canThrowItem = false; }
    }

    public void EnableItemUse()
    {
        Holdable holdable = parkingLotPlayerController.currentHoldingObject;
        if (holdable != null) { holdable.enabled = true; parkingLotPlayerController.canThrowItem = true; }
    }

    public void DisableControlTextAndItemUse()
    {
        DisableControlTextAndItemUse(false);
    }

    /// <summary>
    /// Unlike the base ClearControlsText, this reloads nothing, so the hint stays blank.
    /// </summary>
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
        // An empty remembered value blanks the hint rather than leaving it alone.
        controlsText.text = lastControltext;
    }
}
