/*
 * Drives the tool-shed interactions each frame from a mouse raycast. While a rod is held, looking
 * at a bait target or the lure within 2 units shows a control hint; right-click puts that bait on
 * the rod, and the first bait use calls mikeCabin.GoToBucketPickUp. A second raycast shows the
 * fishing board hint and opens its UI on click. The class also tracks whether the player is hiding
 * inside, using the shed door events and an outside flag, and starts the seeking sequence when
 * hiding coincides with the Counting2 state. A bait held in the left hand can be put on the rod
 * with right-click at any time.
 */
using UnityEngine;

public class ShedManager : MonoBehaviour
{
    public PlayerController playerController;
    public FirstPersonController firstPersonController;
    public CabinGameManager cabinGameManager;
    public CabinUIManager cabinUIManager;
    public FishingRod fishingRod;
    /// <summary>
    /// Both raycasts use this mask, so objects outside it are never hit.
    /// </summary>
    public LayerMask layerMask;                             // fishingRodBait -> only raycast in this layermask

    public GameObject lure, shrimpCan, cheeseCan, maggots, cornCan;
    
    /// <summary>
    /// Only these two rods enable the bait raycast; they are compared by identity with the player's
    /// held object.
    /// </summary>
    public FishingRodPickable rod1, rod2;

    public GameObject fishingBoard;

    public LightSwitch lightSwitch;                         // light switch to turn of shed's light manually

    /// <summary>
    /// pickedUpBaitOnce latches on the first bait left-click or lure right-click.
    /// </summary>
    public bool pickedUpRodOnce, pickedUpBaitOnce;

    public bool fishingBoardControlTextOn;                  // so we dont call clearandwipeloadtext multiple times, bad code

    public bool playerInsideShed;                           // if player is inside shed, we track this
    public bool playerHidingInside;                         // if player is hiding inside when stepatticsequence2 is started, we track this too
    /// <summary>
    /// Combined with playerHidingInside and the Counting2 state in Update to start the seeking
    /// phase.
    /// </summary>
    public bool hidingSeqStarted;

    public CabinDoor shedDoor;                              // to track if player is hiding inside

    public GameObject mikeSeekingTrigger;                       // stepattic to mike's seeking phase

    /// <summary>
    /// These two latches make the controls hint show once on reaching a target and clear once on
    /// leaving it, rather than every frame.
    /// </summary>
    private bool controlTextsCleared;
    private bool controlsTextShown;

    /// <summary>
    /// Left-hand items checked for right-click equipping; separate from the GameObjects above,
    /// which are the targets the ray is compared against.
    /// </summary>
    public Bait shrimpCanPickable, cheeseCanPickable, maggotsPickable, cornCanPickable;

    private void Start()
    {
        // The door events keep playerHidingInside current: opening always clears it, and closing
        // sets it only if the player is inside.
        if(shedDoor != null)
        {
            shedDoor.OnDoorOpened += SetPlayerHidingInsideFalse;
            shedDoor.OnDoorClosed += CheckPlayerHidingInside;
        }
    }

    void Update()
    {
        // Ray from the main camera through the mouse position, shared by both raycasts below.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // Bait selection runs only with one of the two rods in hand.
        if (playerController.currentHoldingObject == rod1 || playerController.currentHoldingObject == rod2)     // attic set, player holding rod
        {
            if (!cabinGameManager.playerTalking)        // to prevent raycast while looking at board
            {
                // The ray reaches 20 units, but each target below also needs a hit closer than 2,
                // so a farther hit falls to the final else and clears the hint.
                if(Physics.Raycast(ray, out hit, 20, layerMask))      
                {
                    if (hit.collider.gameObject == shrimpCan && hit.distance < 2)
                {
                    // Shows the hint once per visit and re-arms the clear.
                    if (!controlsTextShown)
                    {
                        controlsTextShown = true;
                        controlTextsCleared = false;
                        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "PutOnHold"));
                    } 
                    // Zoom is disabled while aiming at a target and restored in the else branches.
                    firstPersonController.canZoomIn = false;

                    // Right-click puts prawn bait on the rod and shows the lure object again if an
                    // earlier Lure choice hid it.
                    if (Input.GetMouseButtonDown(1))  // put bait on hook, 0-left, 1-right
                    {
                        fishingRod.SetLureOrBait(FishingRod.OnRod.Prawn);

                        if (!lure.activeSelf)
                        {
                            lure.SetActive(true);
                        }
                    }

                    if(Input.GetMouseButtonDown(0))     // left click to pickup
                    {
                        if(!pickedUpBaitOnce)       // pick up bait at first, listen to mike
                        {
                            // Shared by every target, so only the first use anywhere calls
                            // GoToBucketPickUp.
                            pickedUpBaitOnce = true;
                            
                            cabinGameManager.mikeCabin.GoToBucketPickUp();
                        }
                    }
                }
                else if(hit.collider.gameObject == maggots && hit.distance < 2)
                {
                    if (!controlsTextShown)
                    {
                        controlsTextShown = true;
                        controlTextsCleared = false;
                        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "PutOnHold"));
                    }
                    firstPersonController.canZoomIn = false;

                    if (Input.GetMouseButtonDown(1))  // put bait on hook, 0-left, 1-right
                    {
                        // Maggots on the rod; otherwise the same as the prawn branch.
                        fishingRod.SetLureOrBait(FishingRod.OnRod.Maggots);

                        if (!lure.activeSelf)
                        {
                            lure.SetActive(true);
                        }
                    }

                    if(Input.GetMouseButtonDown(0))     // left click to pickup
                    {
                        if(!pickedUpBaitOnce)       // pick up bait at first, listen to mike
                        {
                            pickedUpBaitOnce = true;
                            
                            cabinGameManager.mikeCabin.GoToBucketPickUp();
                        }
                    }
                }
                else if(hit.collider.gameObject == cheeseCan && hit.distance < 2)
                {
                    if (!controlsTextShown)
                    {
                        // Here the hint is shown before the latches are set, with the same result
                        // as the other branches.
                        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "PutOnHold"));

                        controlsTextShown = true;
                        controlTextsCleared = false;
                    }
                    firstPersonController.canZoomIn = false;

                    if (Input.GetMouseButtonDown(1))  // put bait on hook, 0-left, 1-right
                    {
                        fishingRod.SetLureOrBait(FishingRod.OnRod.Cheese);

                        if (!lure.activeSelf)
                        {
                            lure.SetActive(true);
                        }
                    }

                    if(Input.GetMouseButtonDown(0))     // left click to pickup
                    {
                        if(!pickedUpBaitOnce)       // pick up bait at first, listen to mike
                        {
                            pickedUpBaitOnce = true;
                            
                            cabinGameManager.mikeCabin.GoToBucketPickUp();
                        }
                    }
                }
                else if(hit.collider.gameObject == cornCan && hit.distance < 2)
                {
                    if (!controlsTextShown)
                    {
                        controlsTextShown = true;
                        controlTextsCleared = false;
                        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "PutOnHold"));
                    }
                    firstPersonController.canZoomIn = false;
                    if (Input.GetMouseButtonDown(1))  // put bait on hook, 0-left, 1-right
                    {
                        fishingRod.SetLureOrBait(FishingRod.OnRod.SweetCorn);

                        if (!lure.activeSelf)
                        {
                            lure.SetActive(true);
                        }
                    }

                    if(Input.GetMouseButtonDown(0))     // left click to pickup
                    {
                        if(!pickedUpBaitOnce)       // pick up bait at first, listen to mike
                        {
                            pickedUpBaitOnce = true;
                            
                            cabinGameManager.mikeCabin.GoToBucketPickUp();
                        }
                    }
                }
                else if(hit.collider.gameObject == lure && hit.distance < 2)
                {
                    if (!controlsTextShown)
                    {
                        controlsTextShown = true;
                        controlTextsCleared = false;
                        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "PutOn"));
                    }
                    firstPersonController.canZoomIn = false;

                    if (Input.GetMouseButtonDown(1))  // put bait on hook, 0-left, 1-right
                    {
                        // Choosing the lure hides the lure object, and in this branch the first
                        // right-click, not a left-click, calls the bucket pickup.
                        fishingRod.SetLureOrBait(FishingRod.OnRod.Lure);
                        lure.SetActive(false);

                        if(!pickedUpBaitOnce)       // pick up bait at first, listen to mike
                        {
                            pickedUpBaitOnce = true;
                            
                            cabinGameManager.mikeCabin.GoToBucketPickUp();
                        }
                    }
                }
                else
                {
                    // Zoom returns only if the left hand is empty, so a held bait keeps zoom off.
                    if(cabinGameManager.playerController.currentHoldingObjectLeft == null)
                    {
                        firstPersonController.canZoomIn = true;
                    }

                    if(!controlTextsCleared)
                    {
                        // While a bait is in the left hand the hint stays, and controlTextsCleared
                        // stays false, so the clear is tried again each frame.
                        if (!IsPlayerHoldingBaitInLeftHand())       // biggest hack of this code!
                        {
                            cabinUIManager.ClearAndWipeLoadText();
                            controlTextsCleared = true;
                            controlsTextShown = false;
                        }
                    }
                }
                }
                else
                {
                    // The ray hit nothing on the mask: the same restore-and-clear as looking at
                    // something that is not a target.
                    if(cabinGameManager.playerController.currentHoldingObjectLeft == null)
                    {
                        firstPersonController.canZoomIn = true;
                    }

                    if(!controlTextsCleared)
                    {
                        if (!IsPlayerHoldingBaitInLeftHand())       // biggest hack of this code!
                        {
                            cabinUIManager.ClearAndWipeLoadText();
                            controlTextsCleared = true;
                            controlsTextShown = false;
                        }
                    }
                }
            }
        }

        // Independent of the rod: the board hint appears only while the board UI is closed and no
        // dialogue runs.
        if (Physics.Raycast(ray, out hit, 20, layerMask) && cabinGameManager.fishingInfoBoardOpen == false && !cabinGameManager.playerTalking)      // bait on rod set, board open UI set, cant raycase while ui open
        {
            // Within 3 units the hint is shown again every frame; left-click opens the board and
            // clears the hint.
            if (hit.collider.gameObject == fishingBoard && hit.distance < 3)
            {
                cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "FishingBoard"));
                fishingBoardControlTextOn = true;

                if (Input.GetMouseButtonDown(0))    // open board on left click
                {
                    cabinGameManager.OpenFishingBoardUI();

                    cabinUIManager.ClearAndWipeLoadText();
                    fishingBoardControlTextOn = false;
                }
            }
            else
            {
                // Clears only when the ray hits some other masked object; a miss leaves
                // fishingBoardControlTextOn as it is.
                if (fishingBoardControlTextOn)
                {
                    fishingBoardControlTextOn = false;
                    cabinUIManager.ClearAndWipeLoadText();
                }
            }
        }

        // Checked every frame: whenever all three conditions hold, this sets goingToToolShed,
        // sends mikePostEating to the back door and enables the seeking trigger.
        if(hidingSeqStarted && playerHidingInside && cabinGameManager.mikePostEating.state == MikePostEating.State.Counting2)
        {
            Debug.Log("Started Seeking 2");
            cabinGameManager.mikePostEating.goingToToolShed = true;
            cabinGameManager.mikePostEating.GoToBackdoor();
            
            mikeSeekingTrigger.SetActive(true);   
        }

        // right click to equip bait in right hand
        if(Input.GetMouseButtonDown(1) && cabinGameManager.playerController.currentHoldingObjectLeft == shrimpCanPickable)
        {
            // Works with or without a rod: the bait in the left hand chooses the OnRod value, FOV
            // is pinned to 60, and zoom and FOV changes are locked.
            playerController.firstPersonController.canZoomIn = false;
            playerController.firstPersonController.playerCamera.fieldOfView = 60f;
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.disableFov = true;
            fishingRod.SetLureOrBait(FishingRod.OnRod.Prawn);

            if (!lure.activeSelf)
            {
                lure.SetActive(true);
            }
        }
        else if(Input.GetMouseButtonDown(1) && cabinGameManager.playerController.currentHoldingObjectLeft == cheeseCanPickable)
        {
            playerController.firstPersonController.canZoomIn = false;
            playerController.firstPersonController.playerCamera.fieldOfView = 60f;
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.disableFov = true;
            fishingRod.SetLureOrBait(FishingRod.OnRod.Cheese);

            if (!lure.activeSelf)
            {
                lure.SetActive(true);
            }
        }
        else if(Input.GetMouseButtonDown(1) && cabinGameManager.playerController.currentHoldingObjectLeft == maggotsPickable)
        {
            playerController.firstPersonController.canZoomIn = false;
            playerController.firstPersonController.playerCamera.fieldOfView = 60f;
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.disableFov = true;
            fishingRod.SetLureOrBait(FishingRod.OnRod.Maggots);

            if (!lure.activeSelf)
            {
                lure.SetActive(true);
            }
        }
        else if(Input.GetMouseButtonDown(1) && cabinGameManager.playerController.currentHoldingObjectLeft == cornCanPickable)
        {
            playerController.firstPersonController.canZoomIn = false;
            playerController.firstPersonController.playerCamera.fieldOfView = 60f;
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.disableFov = true;
            fishingRod.SetLureOrBait(FishingRod.OnRod.SweetCorn);

            if (!lure.activeSelf)
            {
                lure.SetActive(true);
            }
        }
    }

    /// <summary>
    /// True only when the left hand holds something with a Bait component; used to keep the bait
    /// hint on screen.
    /// </summary>
    bool IsPlayerHoldingBaitInLeftHand()
    {
        Holdable holding = playerController.GetHoldingObjectLeft();
        return holding != null && holding.GetComponent<Bait>() != null;
    }

    /// <summary>
    /// Gives both rods the same layer in one call.
    /// </summary>
    public void SetFishingRodsLayer(int layer)
    {
        rod1.gameObject.layer = layer;
        rod2.gameObject.layer = layer;
    }

    public void MakeBaitInteractable()
    {
        // Moves all five ray targets onto the same layer at once.
        lure.layer = 18;        //interactable layer
        shrimpCan.layer = 18;   //interactable layer
        cheeseCan.layer = 18;   //interactable layer
        cornCan.layer = 18;     //interactable layer
        maggots.layer = 18;     //interactable layer
    }

    //to track if player is hiding inside
    public void SetPlayerInside(bool playerInside)
    {
        playerInsideShed = playerInside;
    }

    //to track if player is hiding inside
    public void CheckPlayerHidingInside()
    {
        // Only ever sets the flag; SetPlayerInside(false) does not clear it, and only
        // SetPlayerHidingInsideFalse does.
        if(playerInsideShed)    playerHidingInside = true;
    }
    public void SetPlayerHidingInsideFalse()
    {
        playerHidingInside = false;
    }
}
