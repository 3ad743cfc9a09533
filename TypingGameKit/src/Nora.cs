/*
 * Starts Nora's outside conversation once the main door is open and the player comes within 2
 * units of her while she is WaitingOutside. PlayerTalkToNora points the player's view at
 * playerLookHere and sets the Lua index to 1 before starting the "Nora Outside" dialogue. It then
 * switches the player to Talking and hides control text and subtitles. LookAtPlayer waits 0.3 s
 * before updating the head rig.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class Nora : MonoBehaviour
{
    public enum State
    {
        WaitingOutside,
        Talking
    }

    public CabinGameManager cabinGameManager;
    public Transform playerLookHere;
    public Rig headRig;
    public State state;

    private void Update()
    {
        if (cabinGameManager.cabinHouseManager.mainDoor.IsOpen)
        {
            // Nothing in this class changes state, so NoraTalks is called every frame the
            // condition holds, until state is moved off WaitingOutside.
            if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2 && state == State.WaitingOutside)
                cabinGameManager.NoraTalks();
        }
    }

    public void PlayerTalkToNora()
    {
        (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
        cabinGameManager.playerTalking = true;
        // Set before StartConversation so the dialogue starts with this value already in place.
        PixelCrushers.DialogueSystem.DialogueLua.SetVariable("NoraOutsideConvoIndex", 1);
        PixelCrushers.DialogueSystem.DialogueManager.StartConversation("Nora Outside");
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
        cabinGameManager.uiManager.inCoversation = true;

        cabinGameManager.uiManager.ClearControlsText();
        SubTextManager.GetInstance().HideSubText();
    }

    public void EndConvo(Action firstConvoOver)
    {
    }

    public void LookAtPlayer()
    {
        StartCoroutine(HoldOn());
    }

     IEnumerator HoldOn()
    {
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1, 0.5f));
    }
}
