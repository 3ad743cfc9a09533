/*
 * Runs the cabin's scripted sequence: every frame Update polls four checks that read the main
 * camera's viewport and the tracked room enums to hide the host at the window, pick one per-room
 * tour dialogue flag, turn the camera toward the host during its jumpscare and run the two-phase
 * bedroom jumpscare. Trigger objects and other managers call the public methods to move
 * playerPositionCabin and mikePositionCabin, show localized subtitles from the "ep5_subs" table,
 * toggle colliders, triggers and lights, and start timed coroutines. Most shared state is boolean
 * flags here and on cabinGameManager's objects, and many of them latch so a per-frame check fires
 * only once. The TestingMode methods jump straight to a later point by setting the same flags and
 * objects the normal flow reaches step by step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class CabinHouseManager : MonoBehaviour
{
    /// <summary>
    /// Cleared the first time SetStateInside finds the main door unlocked and open, so the cooler
    /// handoff and the forgotten-bag subtitle run once; every TestingMode start except
    /// TestingModeStartOnBed clears it directly.
    /// </summary>
    [SerializeField]private bool gettingInForTheFirstTime = true;
    [SerializeField] private CabinGameManager cabinGameManager;
    [SerializeField] MikeCabin mike;



    /// <summary>
    /// Set by the SetState methods, SetPlayerPostion and SetTouring, and read every frame by
    /// HideHost and MikeTour; MikeTour only acts while it equals mikePositionCabin.
    /// </summary>
    public PositionCabin playerPositionCabin ;
    /// <summary>
    /// Set only through SetMikePosition and SetTouring; it is half of the equality test that lets
    /// MikeTour pick a room dialogue.
    /// </summary>
    public PositionCabin mikePositionCabin ;

    public LayerMask layerMask;
    [SerializeField] public CabinDoor mainDoor;


    [SerializeField] GameObject frontWindowBlinds;
    [SerializeField] GameObject frontWindowBlindsOutside;
    [SerializeField] public Host host;
    [SerializeField] public GameObject windowTrigger;

    [SerializeField] bool mikeExitedTruck = false;
    /// <summary>
    /// Latch for HideHost: once the host's head has been centred in view it becomes true, so the
    /// walk-away and the violin fire once; testing starts set it true to skip the window moment or
    /// false after removing the host.
    /// </summary>
    [SerializeField] bool hostHiddenFromWindow = false;

    /// <summary>
    /// Chooses which subtitle SubForStockingFridge shows: the stock-fridge prompt while false, the
    /// need-to-pee prompt once true.
    /// </summary>
    [HideInInspector] public bool fridgeStocked;

    /// <summary>
    /// Opened by EnableBlinds and closed by DisableBlinds in step with the two blinds objects, so
    /// occlusion culling matches what the windows show.
    /// </summary>
    [SerializeField] OcclusionPortal[] windowOcclusionPortals;

    [SerializeField] public CabinSuitcase cabinSuitcase;
    [SerializeField] Transform suitcaseParentInHouse;

    [SerializeField] public CabinDoor toiletDoor;
    [SerializeField] public AudioSource flushAS;
    [SerializeField] public ToiletManager toiletManager;

    [SerializeField] public CabinFridge cabinFridge;


    [SerializeField] public GameObject triggerMikeSmellSub;
    [SerializeField] public GameObject triggerExitToiletMikeConversation;
    [SerializeField] GameObject colliderBlockUpstairs;
    /// <summary>
    /// While true MikeTour runs each frame; SetTouring and the TestingMode starts set it, and
    /// TriggerJumpscare clears it so no room dialogue is picked during the host scare.
    /// </summary>
    [HideInInspector] public bool isMikeTouring;
     /// <summary>
     /// Checked after every 20-second wait in LookAtStairsRepeatStartSlowly; once it is false at
     /// one of those checks, the forced look stops and the chain no longer reschedules itself.
     /// </summary>
     public bool lookAtStairsRepeat = true;
    /// <summary>
    /// Each do flag is paired with a Done flag; MikeTour raises at most one do flag at a time, for
    /// the room both characters share, and only while that room's Done flag is false; this class
    /// reads the Done flags but never sets them.
    /// </summary>
    [HideInInspector] public bool doLivingRoomDialogue;
    [HideInInspector] public bool livingRoomDialogueDone;

    [HideInInspector] public bool doKitchenDialogue;
    [HideInInspector] public bool kitchenDialogueDone;

    [HideInInspector] public bool dobackyardDialogue;
    [HideInInspector] public bool backyardDialogueDone;

    [HideInInspector] public bool doshedDialogue;
    [HideInInspector] public bool shedDialogueDone;

    [HideInInspector] public bool dobasementDialogue;
    [HideInInspector] public bool basementDialogueDone;

    [HideInInspector] public bool dolaundryDialogue;
    [HideInInspector] public bool laundryDialogueDone;

    [HideInInspector] public bool doMikeBedroomDialogue;
    [HideInInspector] public bool mikeBedroomDialogueDone;

    [HideInInspector] public bool doUpstairdBathroomDialogue;
    [HideInInspector] public bool upstairsBathroomDialogueDone;

    [HideInInspector] public bool doDownstairsBathroomDialogue;
    [HideInInspector] public bool downstairsBathroomDialogueDone;

    [HideInInspector] public bool dofishingAreaDialogue;
    [HideInInspector] public bool fishingAreaDialogueDone;

    /// <summary>
    /// Only the Basement branch of MikeTour touches this flag, and it only clears it; nothing here
    /// sets it.
    /// </summary>
    [HideInInspector] public bool doBasementDoorDialogue;
    [HideInInspector] public bool basementDoorDialogueDone;

    

    [SerializeField] public CabinDoor upstairsBedroomDoor;
    [SerializeField] GameObject jumpscareTrigger;
    [SerializeField] GameObject bedroomBlockingCollider;
    [SerializeField] Light[] jumpscareLights;
    [SerializeField] Transform doorPoint;
    [SerializeField] Transform doorPoint2;
    [SerializeField] Transform jumpscareLockPoint;
    /// <summary>
    /// While true HostJumpscare turns the main camera toward the host's head each frame;
    /// UnlockHostJumpscare decides whether to set it and TriggerHostJumpscareConvo clears it when
    /// the talk starts.
    /// </summary>
    [SerializeField] bool lockedJumpscare;

    /// <summary>
    /// Polled every frame by TriggerHostJumpscareConvo; only SetInsideJumpscareConvoTrigger writes
    /// it.
    /// </summary>
    bool insideJumpscareConvoTrigger;

    [SerializeField] ToiletShower toiletShower;

    public GameObject basementParent;
    public GameObject atticParent;
    public TvVolumeController downstairsTvVolumeControl;
    public TvVolumeController usptairsTvVolumeControl;
    public GameObject[] mikeGoToPostShowerTriggers;
    public OutsideLights outsideLights;
    public ShedManager shedManager;

    public CabinDoor backDoor;
    public Light backyardLight;
    /// <summary>
    /// The lit end of both backyard fades: LowerLight starts from it and IncerseLight ends at it.
    /// </summary>
    public float backyardLightIntensity;
    /// <summary>
    /// Handle of the fade now running, kept so the next Enable or Disable call can stop it before
    /// starting the opposite fade.
    /// </summary>
    Coroutine backyardLightFade;

    public GameObject milkInBasement;
    public CabinDoor basementDoor;

    public GameObject ColliderStairsAfterEating;
    public GameObject ColliderStairsTexting;

    public GameObject triggerMikeTexts2;

    //Jumpscare timer in the bedroom
    public bool mikeBedroomJumpscare = false;
    /// <summary>
    /// MikeBedroomJumpscare arms its first phase only while both this and mikeBedroomJumpscare are
    /// true; SetMikeBedroomTrigger writes it.
    /// </summary>
    public bool insideMikeBedroomTrigger = false;
    public Transform mikeBedroomBlinder;
    public Transform mikeruns1;
    public Transform mikeruns2;
    /// <summary>
    /// Set when the bedroom blinder first comes into view; from then on the else branch of
    /// MikeBedroomJumpscare looks for the running figure until mikePostJumpscareConvoDone latches.
    /// </summary>
    public bool mikePostJumpscareActive = false;
    public bool mikePostJumpscareConvoDone;
    public CabinDoor mikeBedroomDoor;

    public Transform understairsLookAt;
    public UnderStairsDoor understairsDoor;
    public GameObject[] hidingSeqTriggers;

    public CabinClosetDoor closetDoor1;
    public CabinClosetDoor closetDoor2;
    public GameObject triggerMikeHiding;

    public GameObject cat;
    public AtticCat atticCat;
    public GameObject catTrigger;
    public GameObject atticBoxOnGroundCollider;

    public GameObject[] hidingSeq2Triggers;
    public CabinDoor upstairsToiletDoor;

    public GameObject iceBoxConvoTrigger;
    public GameObject carpIcebox3;

    public FlashLight flashLight;

    public LightSwitch closetLightSwitch;

    /// <summary>
    /// Keeps LookAtStairs from starting a second repeat chain; LookAtStairsRepeat sets it, so only
    /// the first call begins the 20-second cycle.
    /// </summary>
    public bool startedStairsRepeat;

    /// <summary>
    /// Read by SubForWashingHands to decide whether the reminder subtitle appears.
    /// </summary>
    public bool washedHands;
    public GameObject triggerShowerSub;


    /// <summary>
    /// Each check returns without effect until its own flags arm it, so all four can safely run
    /// every frame in this order.
    /// </summary>
    void Update()
    {
        HideHost();
        MikeTour();
        HostJumpscare();
        MikeBedroomJumpscare();
    }

    public void SubTruckExit()
    {
        StartCoroutine(WaitSubTruckExit());
    }

   /// <summary>
   /// After 5 seconds the subtitle appears only if no conversation is open at that moment; if one
   /// is, it is skipped and not retried.
   /// </summary>
   IEnumerator WaitSubTruckExit()
    {
        yield return new WaitForSeconds(5);
        if (!cabinGameManager.uiManager.inCoversation)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "QuietNeighborhood"), 5);
        }
            

    }

    public void HideHost()
    {
        // Acts only while the player stands in front of the cabin and before the latch is set, so
        // the host's walk-away can happen once.
        if (playerPositionCabin == PositionCabin.InFront && !hostHiddenFromWindow)
        {
            // Viewport x and y run from 0 to 1 across the screen and z is the distance in front of
            // the camera; the 0.45 to 0.55 window needs the head in the centre tenth of both axes,
            // e.g. (0.50, 0.52, 8) passes while (0.60, 0.50, 8) fails.
            Vector3 screenPoint = Camera.main.WorldToViewportPoint(host.headTransform.position);

            // Check if the point is in front of the camera
            bool isVisible = screenPoint.z > 0 && screenPoint.x > 0.45f && screenPoint.x < 0.55f && screenPoint.y > 0.45f && screenPoint.y < 0.55f;

            if (isVisible)
            {
                host.WalkAwayFromWindow();
                // Latched at once so later frames do not restart the walk-away or queue a second
                // violin while the delay runs.
                hostHiddenFromWindow = true;
                StartCoroutine(ScaryViolinWithDelay());
            }
        }
    }

    IEnumerator ScaryViolinWithDelay()
    {
        // The violin starts 1.7 seconds after the host begins walking away.
        yield return new WaitForSeconds(1.7f);
        GenericAudioReferences.instance.scaryViolin.Play();

    }

    public void MikeTour()
    {
        // Nothing happens unless the tour is on and both characters are in the same room, e.g.
        // player Kitchen and mike Kitchen with kitchenDialogueDone false sets doKitchenDialogue
        // and clears the rest.
        if (isMikeTouring)
        {
            // If the shared room's Done flag is already true, the chain falls through to branches
            // that cannot match and the previous flags stay as they were; shared positions with no
            // branch, such as Inside or OnPorch, also leave them unchanged.
            if (playerPositionCabin == mikePositionCabin)
            {
                // Every branch clears the other nine room do flags, so after any branch runs
                // exactly one of those ten is true.
                if (playerPositionCabin == PositionCabin.LivingRoom && !livingRoomDialogueDone)
                {
                    doLivingRoomDialogue = true;
                    doKitchenDialogue = false;
                    dobackyardDialogue = false;
                    doshedDialogue = false;
                    dobasementDialogue = false;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = false;
                }

                else if (playerPositionCabin == PositionCabin.Kitchen && !kitchenDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = true;
                    dobackyardDialogue = false;
                    doshedDialogue = false;
                    dobasementDialogue = false;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = false;
                }

                else if (playerPositionCabin == PositionCabin.Backyard && !backyardDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = false;
                    dobackyardDialogue = true;
                    doshedDialogue = false;
                    dobasementDialogue = false;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = false;
                }

                else if (playerPositionCabin == PositionCabin.ToolShed && !shedDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = false;
                    dobackyardDialogue = false;
                    doshedDialogue = true;
                    dobasementDialogue = false;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = false;
                }


                else if (playerPositionCabin == PositionCabin.Basement && !basementDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = false;
                    dobackyardDialogue = false;
                    doshedDialogue = false;
                    dobasementDialogue = true;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = false;
                    doBasementDoorDialogue = false;
                }

                else if (playerPositionCabin == PositionCabin.Laundry && !laundryDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = false;
                    dobackyardDialogue = false;
                    doshedDialogue = false;
                    dobasementDialogue = false;
                    dolaundryDialogue = true;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = false;
                }

                else if (playerPositionCabin == PositionCabin.MikeBedroom && !mikeBedroomDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = false;
                    dobackyardDialogue = false;
                    doshedDialogue = false;
                    dobasementDialogue = false;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = true;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = false;
                }

                else if (playerPositionCabin == PositionCabin.UpstairsBathroom && !upstairsBathroomDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = false;
                    dobackyardDialogue = false;
                    doshedDialogue = false;
                    dobasementDialogue = false;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = true;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = false;
                }

                else if (playerPositionCabin == PositionCabin.DownstairsBathroom && !downstairsBathroomDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = false;
                    dobackyardDialogue = false;
                    doshedDialogue = false;
                    dobasementDialogue = false;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = true;
                    dofishingAreaDialogue = false;
                }

                else if (playerPositionCabin == PositionCabin.FishingArea && !fishingAreaDialogueDone)
                {
                    doLivingRoomDialogue = false;
                    doKitchenDialogue = false;
                    dobackyardDialogue = false;
                    doshedDialogue = false;
                    dobasementDialogue = false;
                    dolaundryDialogue = false;
                    doMikeBedroomDialogue = false;
                    doUpstairdBathroomDialogue = false;
                    doDownstairsBathroomDialogue = false;
                    dofishingAreaDialogue = true;
                }
            }
        }
    }

    public void SetUpStopMusicOndoorOpen()
    {
        // Each call adds one handler, and StopReachedCabin removes one each time it runs.
        upstairsBedroomDoor.OnDoorOpened += StopReachedCabin;
    }

    public void StopReachedCabin()
    {
        // Unsubscribing before stopping the music means each subscription stops it once, on the
        // first door open.
        upstairsBedroomDoor.OnDoorOpened -= StopReachedCabin;
        GenericAudioReferences.instance.reachedCabin.Stop();
    }

    public void HostJumpscare()
    {

        // Active from UnlockHostJumpscare until TriggerHostJumpscareConvo clears the lock.
        if (lockedJumpscare)
        {
            Vector3 direction = host.headTransform.position - Camera.main.transform.position;
            // Lerp with t = deltaTime * 10 closes a share of the remaining angle each frame; at 60
            // fps t is about 0.167, so roughly a sixth of the gap goes per frame and the camera
            // eases onto the head.
            Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 10f);
        }
    }

    public void MikeBedroomJumpscare()
    {
        // First phase: armed and with the player inside the bedroom trigger, it waits until the
        // blinder is anywhere on screen, using the full 0 to 1 range rather than HideHost's centre
        // window.
        if (mikeBedroomJumpscare && insideMikeBedroomTrigger)
        {
            Vector3 screenPoint = Camera.main.WorldToViewportPoint(mikeBedroomBlinder.position);

            // Check if the point is in front of the camera
            bool isVisible = screenPoint.z > 0 && screenPoint.x > 0f && screenPoint.x < 1f && screenPoint.y > 0f && screenPoint.y < 1f;

            if (isVisible)
            {
                // Clearing the arm flag first sends every later frame to the else branch, which is
                // the second phase.
                mikeBedroomJumpscare = false;
                cabinGameManager.SetMikeForBedroomJumpscare();
                mikePostJumpscareActive = true;

                // The blocker comes from cabinGameManager.mikePostEating, not this class's
                // bedroomBlockingCollider field.
                cabinGameManager.mikePostEating.bedroomBlockingCollider.SetActive(true);
            }
        }

        else
        {
            // Second phase: this branch runs whenever the first condition fails, including after
            // the player leaves the bedroom trigger, until the conversation latch is set.
            if (mikePostJumpscareActive)
            {
                if (!mikePostJumpscareConvoDone)
                {
                    // Three points are tested with the same full-screen test: both running markers
                    // and the head of mike's post-eating object.
                    Vector3 screenPoint = Camera.main.WorldToViewportPoint(mikeruns1.position);

                    bool mikeruns1Visibility = screenPoint.z > 0 && screenPoint.x > 0f && screenPoint.x < 1f && screenPoint.y > 0f && screenPoint.y < 1f;

                    screenPoint = Camera.main.WorldToViewportPoint(mikeruns2.position);

                    bool mikeruns2Visibility = screenPoint.z > 0 && screenPoint.x > 0f && screenPoint.x < 1f && screenPoint.y > 0f && screenPoint.y < 1f;

                    screenPoint = Camera.main.WorldToViewportPoint(cabinGameManager.mikePostEating.headTransform.position);

                    bool mikeHeadVisibility = screenPoint.z > 0 && screenPoint.x > 0f && screenPoint.x < 1f && screenPoint.y > 0f && screenPoint.y < 1f;

                    // Seeing any one of the three fires the scare, the jumpscare and gasp sounds
                    // and the heartbeat.
                    if (mikeruns1Visibility || mikeruns2Visibility || mikeHeadVisibility)
                    {
                        cabinGameManager.mikePostEating.StartJumpscare();
                        GenericAudioReferences.instance.mikeBedroomJumpscare.Play();
                        GenericAudioReferences.instance.gasp.Play();
                        StartCoroutine(HeartBeat());
                        mikePostJumpscareConvoDone = true;
                    }

                    else if (cabinGameManager.playerController.firstPersonController.transform.eulerAngles.y > 196 || cabinGameManager.playerController.firstPersonController.transform.eulerAngles.y < -30)
                    {
                        cabinGameManager.mikePostEating.StartJumpscare();
                        GenericAudioReferences.instance.mikeBedroomJumpscare.Play();
                        GenericAudioReferences.instance.gasp.Play();
                        StartCoroutine(HeartBeat());
                        // The latch stops both triggers, so the scare, sounds and heartbeat start
                        // once.
                        mikePostJumpscareConvoDone = true;
                    }
                }
            }
        }


    }

    public void EnableBlinds()
    {
        // Shows the inside blinds and hides the outside ones, then opens the window portals so
        // occlusion culling lets the view pass through the windows.
        frontWindowBlinds.SetActive(true);
        frontWindowBlindsOutside.SetActive(false);
        foreach (OcclusionPortal item in windowOcclusionPortals)
        {
            item.open = true;
        }
    }

    public void DisableBlinds()
    {
        // Reverse of EnableBlinds: outside blinds shown and window portals closed, so the windows
        // block culling visibility again.
        frontWindowBlinds.SetActive(false);
        frontWindowBlindsOutside.SetActive(true);

        foreach (OcclusionPortal item in windowOcclusionPortals)
        {
            item.open = false;
        }
    }

    public void SetStateInFront()
    {
        playerPositionCabin = PositionCabin.InFront;
    }

    public void SetStateOutside()
    {
        playerPositionCabin = PositionCabin.Outside;
    }

    public void SetStateInside()
    {
        playerPositionCabin = PositionCabin.Inside;

        // First-entry handling needs the main door unlocked and open; if it is not, the flag stays
        // true and the next call to this method checks again.
        if (gettingInForTheFirstTime)
        {
            if (!mainDoor.isLocked)
            {
                if (mainDoor.IsOpen)
                {
                    gettingInForTheFirstTime = false;
                    mike.GoInsidePutDownCooler();

                    // The forgotten-bag subtitle appears only when the player is not carrying the
                    // suitcase and the suitcase is not already inside.
                    if (cabinGameManager.playerController.currentHoldingObject != cabinSuitcase)
                    {
                        if (!cabinSuitcase.isInside)
                        {
                            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ForgotBag"), 5);
                        }
                    }
                }
            }


        }
    }

    public void SetStateOnPorch()
    {
        playerPositionCabin = PositionCabin.OnPorch;
    }

    public void SetStateOutsidePorch()
    {
        // Leaves playerPositionCabin unchanged; it only resets mike.suitcaseDialogueDone so that
        // dialogue can play again.
        mike.suitcaseDialogueDone = false;
    }

   

    public void SubForMikeSmell()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "PizzaSmell"), 5);
    }

    public void SubForInsideCabin()
    {
        StartCoroutine(Wait2SecsSubForInsideCabin());
    }

    IEnumerator Wait2SecsSubForInsideCabin()
    {
        // The subtitle comes 2 seconds after the call, and the achievement unlock follows right
        // after it in the same frame.
        yield return new WaitForSeconds(2f);
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "WoodySmell"), 5);

        // When no achievement instance exists the unlock is skipped and only a log line is
        // written.
        if (steamAch.Instance != null)
        {
            steamAch.Instance.UnlockCheckedInAch();
        }

        else
        {
            Debug.Log("SteamAch Instance Not Found");
        }
    }

    public void SubForStockingFridge()
    {
        // With the fridge stocked, the pee prompt shows only while the toilet manager reports
        // peeing not done; otherwise nothing is shown.
        if (!fridgeStocked)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "StockFridge"), 5);
        }

        else
        {
            if (!toiletManager.peeingDone)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HadToPee"), 5);
            }
            
        }

        
    }

    public void SubForDoingDishes()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DoDishes"), 5);
    }

    public void SubForOpeningText() 
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "CheckMessages"), 5);
    }

    public void SetHidingTriggers()
    {
        // Pairs with TurnOffHiding: the understairs door's flag and every trigger in
        // hidingSeqTriggers switch together.
        understairsDoor.hidingSeqStarted = true;

        foreach (var item in hidingSeqTriggers)
        {
            item.SetActive(true);
        }
    }

    public void TurnOffHiding()
    {
        understairsDoor.hidingSeqStarted = false;

        foreach (var item in hidingSeqTriggers)
        {
            item.SetActive(false);
        }

        // Besides undoing SetHidingTriggers, it resets the seeking and found flags on mike's
        // post-eating object so a later round of hiding starts clean.
        cabinGameManager.mikePostEating.startedSeeking = false;
        cabinGameManager.mikePostEating.playerFound = false;
    }

    public void SubForHiding(bool withWait = false)
    {
        // With the wait, the same subtitle appears 3 seconds later through HidingWithDelay and the
        // early return skips the immediate one.
        if (withWait)
        {
            StartCoroutine(HidingWithDelay());
            return;
        }

        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HideInBasement"), 5);
    }

    IEnumerator HidingWithDelay()
    {
        yield return new WaitForSeconds(3f);
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HideInBasement"), 5);
    }

    public void SubForHiding2(bool withWait = false)
    {
        // The open-conversation check runs at call time and again after the 3-second delay, so the
        // subtitle never appears over a conversation.
        if (!cabinGameManager.uiManager.inCoversation)
        {
            if (withWait)
            {
                StartCoroutine(Hiding2WithDelay());
                return;
            }

            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HideInToolshed"), 5);
        }
            

    }

    IEnumerator Hiding2WithDelay()
    {
        yield return new WaitForSeconds(3f);
        if (!cabinGameManager.uiManager.inCoversation)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HideInToolshed"), 5);
        }

    }

    public void SubForHiding2Short()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HideInToolshed2"), 5);
    }

    public void SetHidingTriggers2()
    {
        // Same on/off pattern as the first hiding sequence, but the flag lives on shedManager and
        // the triggers come from hidingSeq2Triggers.
        shedManager.hidingSeqStarted = true;

        foreach (var item in hidingSeq2Triggers)
        {
            item.SetActive(true);
        }
    }

    public void TurnOffHiding2()
    {
        shedManager.hidingSeqStarted = false;

        foreach (var item in hidingSeq2Triggers)
        {
            item.SetActive(false);
        }
    }

    public void LookAtStairs()
    {
        // Only the first call starts the 20-second repeat chain; the immediate forced look below
        // runs on every call.
        if (!startedStairsRepeat)
        {
            LookAtStairsRepeat();
        }
        StartCoroutine(LookAtStairsIE());
    }

    public void LookAtStairsRepeat()
    {
        startedStairsRepeat = true;
        // Each call starts one new delayed coroutine, which calls this method again when it
        // finishes, so the chain keeps going one link at a time.
        StartCoroutine(LookAtStairsRepeatStartSlowly());
    }

    public void SubForHidingUnderStairs()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HideUnderStairs"), 5);
    }

    IEnumerator LookAtStairsIE()
    {
        // The forced look lasts 2 seconds: state set to LookAtObject with the stairs as target and
        // mouse-look off, the subtitle at 0.5 seconds, control back at 2 seconds.
        cabinGameManager.currentPlayerState = CabinGameManager.PlayerState.LookAtObject;
        (cabinGameManager.playerController as CabinPlayerController).lookAt = understairsLookAt;
        (cabinGameManager.playerController as CabinPlayerController).firstPersonController.enabled = false;

        yield return new WaitForSeconds(0.5f);
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HideUnderStairs"), 5);

        yield return new WaitForSeconds(1.5f);
        cabinGameManager.currentPlayerState = CabinGameManager.PlayerState.Normal;
        (cabinGameManager.playerController as CabinPlayerController).firstPersonController.enabled = true;
    }

    IEnumerator LookAtStairsRepeatStartSlowly()
    {
        yield return new WaitForSeconds(20f);

        // The flag is read after the wait, so clearing it stops the chain at the next 20-second
        // mark, not at once.
        if (lookAtStairsRepeat)
        {
            // A player already inside the understairs hiding place is not pulled to look, but the
            // chain still reschedules.
            if (!understairsDoor.playerInside)
            {
                cabinGameManager.currentPlayerState = CabinGameManager.PlayerState.LookAtObject;
                (cabinGameManager.playerController as CabinPlayerController).lookAt = understairsLookAt;
                (cabinGameManager.playerController as CabinPlayerController).firstPersonController.enabled = false;

                yield return new WaitForSeconds(0.5f);
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HideUnderStairs"), 5);

                yield return new WaitForSeconds(1.5f);
                cabinGameManager.currentPlayerState = CabinGameManager.PlayerState.Normal;
                (cabinGameManager.playerController as CabinPlayerController).firstPersonController.enabled = true;
            }
            // Runs whether or not the look happened, so another check follows every 20 seconds
            // while the flag stays true.
            LookAtStairsRepeat();
        }
    }

    public void SetupJumpscare()
    {
        // Opens the way upstairs, lets the host check whether to hide, and arranges for the
        // arrival music to stop when the upstairs bedroom door opens.
        colliderBlockUpstairs.SetActive(false);
        host.CheckIfHiding();
        SetUpStopMusicOndoorOpen();
    }

    public void MikeExitsToilet()
    {
        StartCoroutine(MikeExitsToiletIE());
    }

    IEnumerator MikeExitsToiletIE()
    {
        // Eight seconds in all: the flush sounds at 4 seconds, and after 4 more mike's toilet,
        // truck and position flags are cleared before he is sent on by GoToHarper.
        yield return new WaitForSeconds(4f);
        flushAS.Play();
        yield return new WaitForSeconds(4f);
        toiletDoor.mikeIsInside = false;
        mike.mikeLostTruck = false;
        mike.reachedPos = false;
        mike.GoToHarper();
        // The toilet door is unlocked only after mike has left it.
        toiletDoor.isLocked = false;
    }

    public void SubForMikeHiding()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "Mikehiding"), 5);
    }

    public void SubForMikeSeeking()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "MikeSeeking"), 5);
    }

    public void SetupCatJumpscare()
    {
        // Arms the cat scare through its trigger; SetupAndTriggerCatJumpscare instead plays the
        // cat animation directly and leaves catTrigger alone.
        cat.SetActive(true);
        catTrigger.SetActive(true);
        atticBoxOnGroundCollider.SetActive(true);
    }

    public void SetupAndTriggerCatJumpscare()
    {
        cat.SetActive(true);
        atticBoxOnGroundCollider.SetActive(true);
        atticCat.TestingModePlayAnimation();
    }

    public void PutSuitcaseInHouse()
    {
        // Reparenting and zeroing local position and rotation puts the suitcase exactly at the
        // pose of suitcaseParentInHouse.
        cabinSuitcase.transform.parent = suitcaseParentInHouse;
        cabinSuitcase.transform.localPosition = Vector3.zero;
        cabinSuitcase.transform.localEulerAngles = Vector3.zero;
    }

    public void SetPlayerPostion(int i)
    {
        // The int maps by declaration order of PositionCabin, e.g. 0 is FarWay, 5 is LivingRoom
        // and 14 is FishingArea; a value outside 0 to 14 casts without error and matches no
        // MikeTour branch.
        playerPositionCabin = (PositionCabin)i;
    }

    public void SetMikePosition(int i)
    {
        mikePositionCabin = (PositionCabin)i;
    }

    public void SetTouring(bool isTouring)
    {
        // Both positions reset to Inside, a value with no MikeTour branch, so no room dialogue
        // fires until both characters meet in a tour room again.
        mikePositionCabin = CabinHouseManager.PositionCabin.Inside;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;

        isMikeTouring = isTouring;
    }

    public void TriggerJumpscare()
    {
        // Nothing happens while the upstairs bedroom door is closed, and the trigger stays active
        // so a later entry can try again.
        if (!upstairsBedroomDoor.IsOpen)
        {
            return;
        }

        // Turning off the trigger and the tour makes the scare run once and stops room dialogue
        // being picked during it.
        jumpscareTrigger.SetActive(false);
        isMikeTouring = false;

        // Both characters move to the Ignore Raycast layer, which leaves them out of raycasts
        // using the default masks.
        cabinGameManager.mikeObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        cabinGameManager.hostObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        host.gameObject.SetActive(true);

        host.StartJumpscare();

        GenericAudioReferences.instance.jumpscare1.Play();
        GenericAudioReferences.instance.gasp.Play();
        // Heartbeat, camera lock and conversation wait run as three coroutines side by side.
        StartCoroutine(HeartBeat());
        StartCoroutine(UnlockHostJumpscare());
        StartCoroutine(TriggerHostJumpscareConvo());


    }

    IEnumerator HeartBeat()
    {
        // The heartbeat plays for 6 seconds, then FadeToZeroAndReset runs on it as its own
        // coroutine.
        GenericAudioReferences.instance.nonFatalHeartbeat.Play();
        yield return new WaitForSeconds(6);
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.nonFatalHeartbeat, 3f, 0f));
    }

    

    public void SetInsideJumpscareConvoTrigger(bool value)
    {
        insideJumpscareConvoTrigger = value;
    }

    public void HostLightingSet()
    {
        // Puts the host on light probes and turns every jumpscare light off.
        host.meshRenderer.useLightProbes = true;

        foreach (var item in jumpscareLights)
        {
            item.gameObject.SetActive(false);
        }
    }

    public IEnumerator TriggerHostJumpscareConvo()
    {
        // At least 5 seconds pass, then the loop waits one frame at a time until the player is
        // inside the conversation trigger; only then is the camera lock released and the host
        // starts talking.
        yield return new WaitForSeconds(5);

        while (!insideJumpscareConvoTrigger)
        {
            yield return null;
        }

        lockedJumpscare = false;

        cabinGameManager.HostTalks();
    }

    IEnumerator UnlockHostJumpscare()
    {
        // Runs 0.3 seconds after the scare starts, so the lock decision uses where the player was
        // looking just after the host appeared.
        yield return new WaitForSeconds(0.3f);

        // Converts the Transform's world position to viewport space.
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(doorPoint.transform.position);
        Vector3 screenPoint2 = Camera.main.WorldToViewportPoint(doorPoint2.transform.position);

        Vector3 screenPoint3 = Camera.main.WorldToViewportPoint(jumpscareLockPoint.transform.position);

        // Check if the point is in front of the camera
        bool isVisible = screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
        bool isVisible2 = screenPoint2.z > 0 && screenPoint2.x > 0 && screenPoint2.x < 1 && screenPoint2.y > 0 && screenPoint2.y < 1;

        bool isVisible3 = screenPoint3.z > 0 && screenPoint3.x > 0 && screenPoint3.x < 1 && screenPoint3.y > 0 && screenPoint3.y < 1;


        // Check if the point is within the viewport
        if (isVisible)
        {
            // Branch order matters: either door point on screen locks the camera and disables
            // mouse-look; the lock point alone leaves the player free; nothing on screen locks as
            // well.
            lockedJumpscare = true;
            cabinGameManager.playerController.firstPersonController.enabled = false;
        }

        else if (isVisible2)
        {
            lockedJumpscare = true;
            cabinGameManager.playerController.firstPersonController.enabled = false;
        }

        else if (isVisible3)
        {
            lockedJumpscare = false;
        }

        else
        {
            lockedJumpscare = true;
            cabinGameManager.playerController.firstPersonController.enabled = false;
        }



        yield return new WaitForSeconds(1f);

        // Lights rise from 0 to 0.35 over 3 seconds, e.g. timer 1.5 gives 0.175; Lerp clamps t at
        // 1, so the frame that passes 3 still lands on 0.35.
        float timer = 0f;
        while (timer < 3f)
        {
            timer += Time.deltaTime;
            
            float newIntensity = Mathf.Lerp(0, 0.35f, timer/3);
            foreach (var item in jumpscareLights)
            {
                item.intensity = newIntensity;
            }
            yield return null;
        }


        



        // The bedroom opens only after the full 4.3 seconds of wait and light ramp.
        bedroomBlockingCollider.SetActive(false);

        
    }

    public void SubForCreepyHost()
    {

        StartCoroutine(SubForCreepyHostIE());
    }

    IEnumerator SubForCreepyHostIE()
    {
        // Two subtitles 5 seconds apart, the first 3 seconds after the call.
        yield return new WaitForSeconds(3);

        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NervousEnergy"), 5);

        yield return new WaitForSeconds(5);

        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "PresenceUncomfortable"), 5);
    }

    public void SubForCreepyMeter()
    {
        StartCoroutine(SubForCreepyMeterIE());
    }

    IEnumerator SubForCreepyMeterIE()
    {
        // Shows the creep-meter subtitle 2 seconds after the call.
        yield return new WaitForSeconds(2);
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "CreepMeter"), 5);
    }

    /// <summary>
    /// Only a running backyard light fade is stopped; the jumpscare, heartbeat, stairs-repeat and
    /// subtitle coroutines keep running. The
    /// activeSelf guard stops a second fade out once the light is already off.
    /// </summary>
    public void DisableBackyardLight()
    {
        if (backyardLight.transform.gameObject.activeSelf)
        {
            if (backyardLightFade != null) StopCoroutine(backyardLightFade);
            backyardLightFade = StartCoroutine(LowerLight());
        }

    }

    public void EnableBackyardLight()
    {
        // LowerLight deactivates the light only at its end, so a call made during a fade-out finds
        // the light still active and does nothing.
        if (!backyardLight.transform.gameObject.activeSelf)
        {
            if (backyardLightFade != null) StopCoroutine(backyardLightFade);
            backyardLightFade = StartCoroutine(IncerseLight());
        }
    }

    

    IEnumerator LowerLight()
    {
        // Timer runs from 0 to 1 over about one second, and Lerp clamps; e.g. a full intensity of
        // 2 gives 1.5 at timer 0.25.
        float timer = 0;

        

        while (timer < 1)
        {
            timer += Time.deltaTime;
            backyardLight.intensity = Mathf.Lerp(backyardLightIntensity, 0f, timer);
            yield return null;
        }

        // Deactivating here is what the activeSelf checks in EnableBackyardLight and
        // DisableBackyardLight read.
        backyardLight.transform.gameObject.gameObject.SetActive(false);
    }

    IEnumerator IncerseLight()
    {
        // The light is activated before the ramp, so a DisableBackyardLight call during the
        // fade-in finds it active and can stop this fade.
        backyardLight.transform.gameObject.SetActive(true);

        float timer = 0;



        while (timer < 1)
        {
            timer += Time.deltaTime;
            backyardLight.intensity = Mathf.Lerp(0, backyardLightIntensity, timer);
            yield return null;
        }
    }

    public void SetMikeBedroomTrigger(bool inside)
    {
        // Written by the bedroom trigger's enter and exit; MikeBedroomJumpscare's first phase
        // needs it true.
        insideMikeBedroomTrigger = inside;
    }

    public void FadeHostHammerAudio(bool increaseVolume)
    {
        // Acts only when the sink-fixing host exists and is active; increaseVolume picks 0.5 over
        // 0.1 as the last argument of the 0.2 fade on the hammer audio source.
        if (cabinGameManager.hostFixingSink != null)
        {
            if (cabinGameManager.hostFixingSink.gameObject.activeSelf)
            {
                if (increaseVolume)
                {
                    StartCoroutine(FadeAudioSource.StartFade(cabinGameManager.hostFixingSink.hammerHitAS, 0.2f, 0.5f));
                    
                }

                else
                {
                    StartCoroutine(FadeAudioSource.StartFade(cabinGameManager.hostFixingSink.hammerHitAS, 0.2f, 0.1f));
                }
            }
        }
    }

    public void EnableIceBoxAndCarps()
    {
        // Swaps the conversation trigger for the third carp and puts that carp on layer 0, Unity's
        // Default layer.
        iceBoxConvoTrigger.SetActive(false);
        carpIcebox3.SetActive(true);
        carpIcebox3.layer = 0;
    }

    #region TestingMode
    #region BasementTesting

    public void TestingModeStartInsideBeforeFridgeStocking()
    {
        // Jumps past the arrival: host away from the window, first entry done, player inside,
        // blinds on and outside lights off.
        host.WalkAwayFromWindow();
        hostHiddenFromWindow = true;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        EnableBlinds();
        outsideLights.DisableLights();
    }

    public void TestingModeStartInsideAfterFridgeStocking()
    {

        host.WalkAwayFromWindow();
        hostHiddenFromWindow = true;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        // Same as the start before stocking, plus the cooler items placed in the fridge and the
        // toilet flush from the fridge step.
        cabinFridge.SetMinicoolerItemsInfridge();
        cabinFridge.ToiletFlush();
        EnableBlinds();
        outsideLights.DisableLights();
    }

    public void TestingModeStartInsideBeforeHostScare()
    {
        // Sets up everything up to the host scare: tour on, host behind the door, peeing done, and
        // SetupJumpscare to open upstairs and arm the music stop.
        isMikeTouring = true;
        host.TestingStandbehindDoor();

        hostHiddenFromWindow = true;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        cabinFridge.SetMinicoolerItemsInfridge();
        toiletManager.TestingPeeingDone();
        EnableBlinds();

        SetupJumpscare();

        outsideLights.DisableLights();
    }

    public void TestingModeAfterHostTour()
    {
        isMikeTouring = true;
        // State after the host scare and tour: host removed, upstairs open, shower allowed, scare
        // trigger and bedroom blocker off, downstairs TV muted.
        host.gameObject.SetActive(false);

        hostHiddenFromWindow = false;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        cabinFridge.SetMinicoolerItemsInfridge();
        toiletManager.TestingPeeingDone();
        EnableBlinds();
        colliderBlockUpstairs.SetActive(false);
        toiletShower.canShower = true;
        jumpscareTrigger.SetActive(false);
        bedroomBlockingCollider.SetActive(false);
        downstairsTvVolumeControl.audioSource.volume = 0;
        outsideLights.DisableLights();
    }
    #endregion BasementTesting
    #region FishingTesting

    public void TestingModeStartFishing()
    {
        isMikeTouring = true;
        host.gameObject.SetActive(false);

        hostHiddenFromWindow = false;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        cabinFridge.SetMinicoolerItemsInfridge();
        toiletManager.TestingPeeingDone();
        EnableBlinds();
        colliderBlockUpstairs.SetActive(false);
        toiletShower.canShower = true;
        jumpscareTrigger.SetActive(false);
        bedroomBlockingCollider.SetActive(false);
        downstairsTvVolumeControl.audioSource.volume = 0;
        outsideLights.DisableLights();
        // Same as after the tour, plus the back door opened, fishing rods on layer 18, bait ready,
        // the cheese can moved to a fixed local position and the backyard light faded in.
        backDoor.OpenDoor(true);


        shedManager.SetFishingRodsLayer(18);
        shedManager.MakeBaitInteractable();
        shedManager.pickedUpBaitOnce = true;

        shedManager.cheeseCan.transform.localPosition = new Vector3(-7.5f, -7.6f, -40.11f);

        EnableBackyardLight();
    }

    public void TestingModeAfterFishing()
    {
        // Same as the fishing start but with the back door and cheese can left where they are.
        isMikeTouring = true;
        host.gameObject.SetActive(false);

        hostHiddenFromWindow = false;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        cabinFridge.SetMinicoolerItemsInfridge();
        toiletManager.TestingPeeingDone();
        EnableBlinds();
        colliderBlockUpstairs.SetActive(false);
        toiletShower.canShower = true;
        jumpscareTrigger.SetActive(false);
        bedroomBlockingCollider.SetActive(false);
        downstairsTvVolumeControl.audioSource.volume = 0;
        outsideLights.DisableLights();

        shedManager.SetFishingRodsLayer(18);
        shedManager.MakeBaitInteractable();
        shedManager.pickedUpBaitOnce = true;

        EnableBackyardLight();

    }


    public void TestingModeAfterShower()
    {
        isMikeTouring = true;
        host.gameObject.SetActive(false);

        hostHiddenFromWindow = false;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        cabinFridge.SetMinicoolerItemsInfridge();
        toiletManager.TestingPeeingDone();
        EnableBlinds();
        colliderBlockUpstairs.SetActive(false);
        toiletShower.canShower = true;
        jumpscareTrigger.SetActive(false);
        bedroomBlockingCollider.SetActive(false);
        // Same as after the tour, but the downstairs TV is at full volume.
        downstairsTvVolumeControl.audioSource.volume = 1;

        if (playerPositionCabin == CabinHouseManager.PositionCabin.Basement || playerPositionCabin == CabinHouseManager.PositionCabin.UpstairsBathroom)
        {
            downstairsTvVolumeControl.audioSource.volume = 0;
        }

        outsideLights.DisableLights();
    }

    #endregion FishingTesting
    #region BedroomTesting

    public void TestingModeInsideBedroom()
    {
        // Bedroom start: after-tour state plus the fishing setup, the cat scare armed through its
        // trigger, the player marked inside the upstairs bedroom and the upstairs TV at 0.1.
        isMikeTouring = true;
        host.gameObject.SetActive(false);

        hostHiddenFromWindow = false;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        cabinFridge.SetMinicoolerItemsInfridge();
        toiletManager.TestingPeeingDone();
        EnableBlinds();
        colliderBlockUpstairs.SetActive(false);
        toiletShower.canShower = true;
        jumpscareTrigger.SetActive(false);
        bedroomBlockingCollider.SetActive(false);
        outsideLights.DisableLights();

        SetupCatJumpscare();

        upstairsBedroomDoor.isPlayerInsideBedroom = true;
        usptairsTvVolumeControl.audioSource.volume = 0.1f;

        shedManager.SetFishingRodsLayer(18);
        shedManager.MakeBaitInteractable();
        shedManager.pickedUpBaitOnce = true;
    }


    public void TestingModeInsideBedroomCatJumpscare()
    {
        // Like the bedroom start, but it turns on the second hiding sequence with its subtitle and
        // plays the cat animation at once instead of arming the trigger.
        isMikeTouring = true;
        host.gameObject.SetActive(false);

        hostHiddenFromWindow = false;
        gettingInForTheFirstTime = false;
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        cabinFridge.SetMinicoolerItemsInfridge();
        toiletManager.TestingPeeingDone();
        EnableBlinds();
        colliderBlockUpstairs.SetActive(false);
        toiletShower.canShower = true;
        jumpscareTrigger.SetActive(false);
        bedroomBlockingCollider.SetActive(false);
        outsideLights.DisableLights();

        upstairsBedroomDoor.isPlayerInsideBedroom = true;
        usptairsTvVolumeControl.audioSource.volume = 0.1f;

        shedManager.SetFishingRodsLayer(18);
        shedManager.MakeBaitInteractable();
        shedManager.pickedUpBaitOnce = true;

        SetHidingTriggers2();
        SubForHiding2();
        SetupAndTriggerCatJumpscare();
    }
    #endregion
    public void TestingModeStartOnBed()
    {
        // Minimal start: player inside, blinds on, outside lights off, showering turned off.
        playerPositionCabin = CabinHouseManager.PositionCabin.Inside;
        EnableBlinds();
        toiletShower.canShower = false;
        outsideLights.DisableLights();
    }
    #endregion

    public void SetCanShower()
    {
        toiletShower.canShower = true;
    }

    public void BasementParentDisable()
    {
        // Turns the basement off only when the player controller's static location reads inside;
        // otherwise the call does nothing.
        if (CabinPlayerController.playerLocation == CabinPlayerController.PlayerLocation.PlayerInside)
        {
            basementParent.SetActive(false);
        }
        
    }

    public void BasementParentenable()
    {
        basementParent.SetActive(true);
    }

    public void SetTvVolumeIfDoorOpen()
    {
        // The upstairs TV volume is set only while the upstairs bedroom door is open.
        if (upstairsBedroomDoor.IsOpen)
        {
            usptairsTvVolumeControl.SetVolumeInRoom();
        }
    }

    public void SubForWashingHands()
    {
        // The reminder appears only while washedHands is false.
        if (!washedHands)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DidntWashHands"), 5);
        }
    }

    public void SubForRickInHouse()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "RickInHouse"), 3);
    }

    public void SubForShowerUpstairs()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ShowerUpstairs"), 3);
    }

    /// <summary>
    /// Order matters: SetPlayerPostion and SetMikePosition cast ints to these values by position,
    /// starting at 0.
    /// </summary>
    public enum PositionCabin
    {
        FarWay,
        Outside,
        InFront,
        OnPorch,
        Inside,
        LivingRoom,
        Kitchen,
        Backyard,
        ToolShed,
        Basement,
        Laundry,
        MikeBedroom,
        UpstairsBathroom,
        DownstairsBathroom,
        FishingArea,
    }
}
