/*
 * Extends UIManager for the office layout scene: it runs the intro, switches the dialogue UI and
 * the NPC name label, and hides or restores the controls hint while blocking or allowing use of
 * the held item. fadeCanvas, fadeBlackImage and controlsText come from the base class. The
 * controls text is shared through lastControltext. DisableControlTextAndItemUse(true) stores that
 * text only when an item is held, and EnableControlTextAndItemUse writes it back, so a restore
 * returns real text only after a remembering disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Wrappers;
using TMPro;

public class OfficeLayoutUIManager : UIManager
{
    [Header("Office Layout")]

    [SerializeField] OfficeLayoutGameManager officeLayoutGameManager;
    [SerializeField] OfficeLayoutPlayerController officeLayoutPlayerController;

    [SerializeField] GameObject introCanvas;

    [SerializeField] WhiteIntroManager whiteIntroManager;
    [SerializeField] ComputerManager computerManager;

    [SerializeField] PixelCrushers.DialogueSystem.Wrappers.DialogueSystemController dialogueManager;

    [Header("Dialgoue")]
    [SerializeField] PixelCrushers.DialogueSystem.StandardDialogueUI greenDialogueUI;
    [SerializeField] PixelCrushers.DialogueSystem.StandardDialogueUI yellowDialogueUI;
    [SerializeField] PixelCrushers.DialogueSystem.DialogueSystemController dialogueSystemController;

    /// <summary>
    /// Restored by ResetToLastControlText; it starts empty, so a restore with no remembering clear
    /// before it blanks the controls text.
    /// </summary>
    string lastControltext = "";

    [Header("PeeingSlider")]
    [SerializeField] public GameObject peeingParent;
    [SerializeField] public Image greenBar;

    public IEnumerator ShowIntroTexts() 
    {

        // Both canvases are hidden first, so they stay hidden when the checklist disables the
        // intro.
        fadeCanvas.gameObject.SetActive(false);
        introCanvas.SetActive(false);

        if (OfficeLayoutChecklist.GetInstance() != null && OfficeLayoutChecklist.GetInstance().DisableIntro)
        {
            yield break;
        }
        
        fadeCanvas.gameObject.SetActive(true);
        introCanvas.SetActive(true);

        fadeBlackImage.gameObject.SetActive(true);
        // Yielding on the intro coroutine lets a caller wait until all intro texts finish.
        yield return whiteIntroManager.ShowIntroTexts();
    }

    // Called when the Scene is the OfficeLayoutScene
    // This is for the dialogue that says "Mike" instead of the player's name
    public void EnableNPCText()
    {
        // Passing true also searches inactive children, so an inactive label is found;
        // DisableNPCText and SetNPCTextMike omit it and find only an active one.
        dialogueManager.GetComponentInChildren<DialogueNPCName>(true).gameObject.SetActive(true);
    }

    // Called when the Scene is the OfficeLayoutScene
    // This is for the dialogue that says "Mike" instead of the player's name
    public void DisableNPCText()
    {
        dialogueManager.GetComponentInChildren<DialogueNPCName>().gameObject.SetActive(false);
    }

    // Set the NPC text to be Mike
    public void SetNPCTextMike()
    {
        dialogueManager.GetComponentInChildren<DialogueNPCName>().textNPC.text = "MIKE";
    }

    public void SetGreenDialogueCanvas()
    {
        dialogueSystemController.dialogueUI = greenDialogueUI;
    }

    public void SetYellowDialogueCanvas()
    {
        dialogueSystemController.dialogueUI = yellowDialogueUI;
    }

    public void EnableControlTextAndItemUse()
    {
        Holdable holdable = officeLayoutPlayerController.currentHoldingObject;
        if (holdable != null)
        {
            holdable.enabled = true;
            officeLayoutPlayerController.canThrowItem = true;
        }

        ResetToLastControlText();
    }

    public void DisableControlTextAndItemUse(bool rememberClearedText) 
    {
        // Without remembering, the held item stays usable and the text is only cleared.
        if (!rememberClearedText)
        {
            ClearControlsText();
            return;
        }

        Holdable holdable = officeLayoutPlayerController.currentHoldingObject;
        if (holdable != null)
        {
            holdable.enabled = false;
            officeLayoutPlayerController.canThrowItem = false;

        
            ClearControlsTextAndRememberClearedText();

        }
        else
        {
            // With nothing held, the text is cleared without being remembered, so lastControltext
            // keeps its earlier value.
            ClearControlsText();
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
