/*
 * Turns the door under the stairs into a hiding spot. It hooks the base door's open and close
 * events, and while playerInside is set, closing hides the player and opening reveals them. Hiding
 * fades the door material, turns on the hiding light, hides the listed objects, shows the mic UI
 * and switches the mixer to the deep-inside state. During the hiding sequence, the first close
 * also teleports Mike to the basement door and may start the mic hiding check.
 */
using UnityEngine;

public class UnderStairsDoor : CabinDoor
{
    public bool playerInside;
    public GameObject hidingLight;
    public GameObject[] disableOnHidden;
    public MeshRenderer doorMeshRenderer;
    public Material doorNormal;
    public Material doorFade;
    public CabinDoor basementDoor;
    public bool hidingSeqStarted;
    public bool mikeTeleported;
    public bool playerHidingInside;
    public GameObject[] triggerHiding;
    public GameObject blockStairs;
    void Awake()
    {
        // Subscribes in Awake so the handlers are in place before any door event. Both handlers do
        // nothing unless SetPlayerInside(true) was called.
        OnDoorOpened += HandlePlayerInsideOpened;
        OnDoorClosed += HandlePlayerInsideClosed;
    }

    public void HandlePlayerInsideOpened()
    {
        if(playerInside)
        {
            doorMeshRenderer.material = doorNormal;
            hidingLight.SetActive(false);

            foreach(GameObject obj in disableOnHidden)
            {
                obj.SetActive(true);
            }
            (cabinGameManager.uiManager as CabinUIManager).micUI.SetActive(false);

            // The mixer state depends on the basement door: PlayerInside while it is open,
            // PlayerDeepInside otherwise.
            if(basementDoor.IsOpen)
            {
                AudioMixerManager.PlayerInside();
            }
            else
            {
                AudioMixerManager.PlayerDeepInside();
            }

            //Reset Player Hiding inside
            playerHidingInside = false;

            // Mic hiding is disabled on opening only during the hiding sequence and while Mike is
            // not on the stairs.
            if (hidingSeqStarted && !cabinGameManager.mikePostEating.mikeOnStairs)
            {
                cabinGameManager.MicHidingDisable();
            }
        }
    }

    public void HandlePlayerInsideClosed()
    {
        if(playerInside)
        {
            doorMeshRenderer.material = doorFade;
            hidingLight.SetActive(true);

            foreach(GameObject obj in disableOnHidden)
            {
                obj.SetActive(false);
            }
            (cabinGameManager.uiManager as CabinUIManager).micUI.SetActive(true);
            AudioMixerManager.PlayerDeepInside();

            //Has player hidden inside the basement
            playerHidingInside = true;


            // Runs at most once, because this class never clears mikeTeleported; later closes only
            // repeat the hiding visuals and audio.
            if (hidingSeqStarted && !mikeTeleported)
            {
                cabinGameManager.cabinHouseManager.lookAtStairsRepeat = false;
                mikeTeleported = true;
                cabinGameManager.mikePostEating.TeleportToBasementDoor(); 
                // Switches off every hiding trigger object and activates the stairs blocker, after
                // Mike's teleport.
                foreach (GameObject trigger in triggerHiding)
                {
                    trigger.SetActive(false);
                }
                
                blockStairs.SetActive(true);

                if (hidingSeqStarted && !cabinGameManager.mikePostEating.mikeOnStairs && hidingSeqStarted && !cabinGameManager.mikePostEating.mikeOnStairs)
                {
                    cabinGameManager.MicHidingSetup();
                }
            }
        }
    }

    public void SetPlayerInside(bool inside)
    {
        this.playerInside = inside;
    }


}
