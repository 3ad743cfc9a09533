/*
 * Handles conversations with the fishing companion. Clicks and fishing events set flags, and then
 * each one calls cabinGameManager.MikeFishingTalks. PlayerTalkToMike waits until the rod can cast,
 * then takes the first set flag in a fixed order. It clears that flag, writes a Lua index and
 * starts the dialogue. It also switches the player into a talking state and blends the head rig
 * toward the player. EndConvo releases the talking state and blends the rig back. The flags are
 * public and the static FishingRod.carpCaught count is read throughout, so the chosen lines depend
 * on progress across the whole fishing session.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using PixelCrushers.DialogueSystem;

public class MikeFishing : MonoBehaviour, Iinteractable
{
    [SerializeField] private CabinGameManager cabinGameManager;    
    [SerializeField] private Rig headRig;
    public bool talkingToMike;
    public Transform playerLookAt;
    public bool satDownConvoDone;
    public bool isHit;
    public bool fishLost;
    public bool carpCaught;
    public bool otherFishCaught;
    public bool clicked;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // Clicks are ignored while a conversation runs, while a fish is hooked, while the rod
        // cannot cast, or during a player transition.
        if (!talkingToMike && !cabinGameManager.cabinPlayerController.fishingRod.fishHit && cabinGameManager.cabinPlayerController.fishingRod.canCast && !cabinGameManager.cabinPlayerController.inTransition)
        {
            //States
            if (FishingRod.carpCaught > 2)
            {
                // At three or more carp a click reuses the carp flag; in PlayerTalkToMike a count
                // of 3 falls to the carp branch's final else, so the player reaches the cooking
                // conversation unless an earlier flag is also set.
                carpCaught = true;
            }
            else
            {
                clicked = true;
            }

            cabinGameManager.MikeFishingTalks();
        }
    }

    public void SatDown()
    {
        // Unlike the other event methods, this sets no flag; after half a second it only calls
        // MikeFishingTalks.
        StartCoroutine(PlayerTalk());
        IEnumerator PlayerTalk()
        {
            yield return new WaitForSeconds(0.5f);
            //States
            cabinGameManager.MikeFishingTalks();  
        }
    }

    public void MikeFishingHit()
    {
        isHit = true;
        cabinGameManager.MikeFishingTalks();
    }

    public void FishLost()
    {
        // Inside the method the name resolves to the local iterator below, not to this method, so
        // this starts the delayed coroutine instead of recursing.
        StartCoroutine(FishLost());
        IEnumerator FishLost()
        {
            yield return new WaitForSeconds(1.5f);
            fishLost = true;
            //States
            cabinGameManager.MikeFishingTalks();
        }
    }

    public void CarpCaught()
    {
        StartCoroutine(CarpCaught());
        IEnumerator CarpCaught()
        {
            yield return new WaitForSeconds(0.5f);
            carpCaught = true;
            //States
            cabinGameManager.MikeFishingTalks();
        }
    }

    public void OtherFishCaught()
    {
        StartCoroutine(OtherFishCaught());
        IEnumerator OtherFishCaught()
        {
            yield return new WaitForSeconds(0.5f);
            otherFishCaught = true;
            //States
            cabinGameManager.MikeFishingTalks();
        }
    }

    public void PlayerTalkToMike(bool mikeStartsConvo = false)
    {   
        StartCoroutine(StartFishingConversation());
        IEnumerator StartFishingConversation()
        {
            // Polls once per frame, so the conversation cannot open while a cast or reel is still
            // in progress.
            while (!(cabinGameManager.playerController as CabinPlayerController).fishingRod.canCast)
            {
                yield return null;
            }

            // Only one branch runs per call, in this priority order. The first conversation runs
            // once because satDownConvoDone stays true. Each later branch clears its own flag so
            // the same event is not replayed on the next call.
            if (!satDownConvoDone)
            {
                satDownConvoDone = true;
                talkingToMike = true;
                StartCoroutine(_UpdateHeadRig(headRig, 1, 0.5f));

                cabinGameManager.playerTalking = true;
                DialogueLua.SetVariable("FishingConvoIndex", 6);
                DialogueManager.StartConversation("Mike Fishing Conversation");
                // Entering the talking state: first-person control is disabled and the player's
                // look target is set to playerLookAt. The UI is marked as in conversation and
                // control hints and subtitles are hidden. Each branch below repeats these same
                // steps.
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                cabinGameManager.playerController.firstPersonController.enabled = false;
                (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookAt;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
            else if(isHit)
            {
                isHit = false;

                talkingToMike = true;   
                StartCoroutine(_UpdateHeadRig(headRig, 1, 0.5f));
                cabinGameManager.playerTalking = true;
                DialogueLua.SetVariable("MikeHitIndex", Random.Range(1,8));
                DialogueManager.StartConversation("Mike Fishing Hit");
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                cabinGameManager.playerController.firstPersonController.enabled = false;
                (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookAt;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
            else if (fishLost)
            {
                fishLost = false;

                talkingToMike = true;   
                StartCoroutine(_UpdateHeadRig(headRig, 1, 0.5f));
                cabinGameManager.playerTalking = true;

                // The wrong-bait lines play only when the last bait was neither Cheese nor
                // SweetCorn and fewer than three carp are caught. With three carp caught, any bait
                // gets the normal lines.
                if ((cabinGameManager.playerController as CabinPlayerController).fishingRod.lastUsedBait != FishingRod.OnRod.Cheese && (cabinGameManager.playerController as CabinPlayerController).fishingRod.lastUsedBait != FishingRod.OnRod.SweetCorn && FishingRod.carpCaught < 3)
                {
                    Debug.Log("Wrong bait");
                    DialogueLua.SetVariable("FishingConvoWrongBaitIndex", Random.Range(1,5));
                    DialogueManager.StartConversation("Mike Fishing Wrong Bait");
                }
                else
                {
                    // Picks lost-fish index 10, 11 or 12.
                    DialogueLua.SetVariable("FishingConvoIndex", Random.Range(10,13));
                    DialogueManager.StartConversation("Mike Fishing Conversation");
                }

                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                cabinGameManager.playerController.firstPersonController.enabled = false;
                (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookAt;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
            else if (carpCaught)
            {
                carpCaught = false;
                
                talkingToMike = true;   
                StartCoroutine(_UpdateHeadRig(headRig, 1, 0.5f));
                cabinGameManager.playerTalking = true;

                // The carp count selects the reply: 1 gives index 7, 2 gives index 9, and any
                // other count (such as 3 reached through a click) opens the cooking conversation
                // instead.
                if (FishingRod.carpCaught == 1)
                {
                    DialogueLua.SetVariable("FishingConvoIndex", 7);
                    DialogueManager.StartConversation("Mike Fishing Conversation");
                }
                else if (FishingRod.carpCaught == 2)
                {
                    DialogueLua.SetVariable("FishingConvoIndex", 9);
                    DialogueManager.StartConversation("Mike Fishing Conversation");
                }
                else
                {
                    DialogueLua.SetVariable("MikeCookingConvoIndex", 1);
                    DialogueManager.StartConversation("Mike Cooking Main");
                }

                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                cabinGameManager.playerController.firstPersonController.enabled = false;
                (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookAt;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
            else if (otherFishCaught)
            {
                otherFishCaught = false;
                
                talkingToMike = true;   
                StartCoroutine(_UpdateHeadRig(headRig, 1, 0.5f));
                cabinGameManager.playerTalking = true;

                if ((cabinGameManager.playerController as CabinPlayerController).fishingRod.lastUsedBait != FishingRod.OnRod.Cheese && (cabinGameManager.playerController as CabinPlayerController).fishingRod.lastUsedBait != FishingRod.OnRod.SweetCorn && FishingRod.carpCaught < 3)
                {
                    Debug.Log("Wrong bait");
                    DialogueLua.SetVariable("FishingConvoWrongBaitIndex", Random.Range(1,5));
                    DialogueManager.StartConversation("Mike Fishing Wrong Bait");
                }
                else
                {
                    // Picks other-fish index 13, 14 or 15.
                    DialogueLua.SetVariable("FishingConvoIndex", Random.Range(13,16));
                    DialogueManager.StartConversation("Mike Fishing Conversation");
                }

                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                cabinGameManager.playerController.firstPersonController.enabled = false;
                (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookAt;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
            else if (clicked)
            {
                Debug.Log("clicked");
                clicked = false;
                
                talkingToMike = true;   
                StartCoroutine(_UpdateHeadRig(headRig, 1, 0.5f));
                cabinGameManager.playerTalking = true;

                // The click lines follow the carp count: 0 maps to 16, 1 to 17, 2 to 18, and 3 or
                // more to 19.
                if (FishingRod.carpCaught == 0)
                {
                    DialogueLua.SetVariable("FishingConvoIndex", 16);
                }
                else if (FishingRod.carpCaught == 1)
                {
                    DialogueLua.SetVariable("FishingConvoIndex", 17);
                }
                else if (FishingRod.carpCaught == 2)
                {
                    DialogueLua.SetVariable("FishingConvoIndex", 18);
                }
                else
                {
                    DialogueLua.SetVariable("FishingConvoIndex", 19);
                }

                DialogueManager.StartConversation("Mike Fishing Conversation");
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                cabinGameManager.playerController.firstPersonController.enabled = false;
                (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookAt;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
        }
    }

    /// <summary>
    /// Blends the rig weight from its current value to the target over duration seconds using
    /// elapsed time. With a duration of 0.5 and a start at 0, a frame at 0.25 s sets a weight of
    /// 0.5. Lerp clamps once the timer passes the duration, and the final assignment sets the exact
    /// target.
    /// </summary>
    private IEnumerator _UpdateHeadRig(Rig head, float weight, float duration)
    {
        float timer = 0;

        float initialWeight = head.weight;

        while (timer < duration)
        {   
            timer += Time.deltaTime;
            float newAimWeight = Mathf.Lerp(initialWeight, weight, timer / duration);
            head.weight = newAimWeight;
            yield return null;
        }

        head.weight = weight;
    }

    /// <summary>
    /// Clearing talkingToMike lets the Clicked gate accept interactions again; the rig blends back
    /// to 0 over half a second.
    /// </summary>
    public void EndConvo(System.Action firstConvoOver)
    {
        talkingToMike = false;
        StartCoroutine(_UpdateHeadRig(headRig, 0, 0.5f));    CursorModeUtility.HideCursor();
    }

    /// <summary>
    /// Explicit interface member that exposes this component's GameObject.
    /// </summary>
    GameObject Iinteractable.gameObject => gameObject;
}
