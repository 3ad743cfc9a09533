/*
 * Drives a non-player character through a scripted cabin evening: walking between navigation
 * points, cooking, eating, a block-tower game at the dining table and a session at a basement
 * board table, with dialogue started at each step. Movement uses a NavMeshAgent. Update detects
 * arrival and then runs one stored callback, so most sequences are chains of SetDestination,
 * TurnToDirectionThenPerformAction and short coroutines. Every pose change goes through
 * ChangeState, which maps a State value to an Animator crossfade and keeps the sitting flag and
 * colliders in step. Conversations start in two ways: Clicked opens the conversation at
 * currentConvoIndex, and armed "barks" pair a condition with a function that Update fires once
 * when the condition turns true. Many steps end by setting currentConvoIndex so the next click
 * opens the right entry.
 */
using DG.Tweening;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;

/// <summary>
/// Reads cabinGameManager's current sequence and player position to decide barks and conversation
/// entries, and writes its sequence, playerTalking flag and player state around conversations.
/// </summary>
public class MikeCabinCookController : MonoBehaviour, Iinteractable
{
    #region SCRIPT REFERENCES
    [Header("Script References")]
    [SerializeField] private CabinGameManager cabinGameManager;
    [SerializeField] private CabinDoor fridgeDoor;
    [SerializeField] private CabinDoor miniFridgeDoor;
    /// <summary>
    /// Its action is set to StartConvoFishesComingRightUp in GameObjectRelatedSetup; the trigger
    /// object is shown in StartConvoMakeMarinade and hidden again in GoToFridge.
    /// </summary>
    [SerializeField] private TriggerActionOnInteract iceboxConvoTrigger;
    /// <summary>
    /// Raises OnMarinadeAdded and OnRecipeCompleted, which Start subscribes to; DropBucket turns on
    /// its cookingStarted flags.
    /// </summary>
    [SerializeField] private CasseroleDish casserole;
    [SerializeField] private InteractableTV interactableTV;
    #endregion

    #region GAMEOBJECTS REFERENCES
    [Header("GameObjects References")]
    [SerializeField] private GameObject[] plates;
    [SerializeField] private GameObject[] miniFridgeStuff;
    [SerializeField] private GameObject fishInHand;
    [SerializeField] private GameObject knife;
    [SerializeField] private GameObject casseroleInHand;
    [SerializeField] private GameObject bagsOnCounter;
    [SerializeField] private GameObject tomatoBagInHand;
    [SerializeField] private GameObject lemonBagInHand;
    [SerializeField] private GameObject choppingBoard;
    [SerializeField] private ParticleSystem waterSplashVFX;
    [SerializeField] private GameObject foodLight;
    [SerializeField] private GameObject jengaPieceInHand;
    [SerializeField] private GameObject mikePlateOnTable;
    #endregion

    #region COMPONENTS REFERENCES
    [Header("Component References")]
    [SerializeField] private CapsuleCollider capsuleCollider;
    [SerializeField] private BoxCollider sittingCollider;
    [SerializeField] private BoxCollider sittingGroundCollider;
    /// <summary>
    /// Enabled by SetDestination and the GoingToPlayer state, disabled by StopWalking,
    /// InConversation and turning, so direct transform snaps with SetPositionAndRotation are not
    /// fought by the agent.
    /// </summary>
    [SerializeField] private NavMeshAgent navMeshAgent;
    [SerializeField] private Animator animator;
    [SerializeField] private PlateGenerator plateGenerator;
    #endregion

    #region TRANSFORM REFERENCES
    [Header("Transform References")]
    #region OBJECT RELATED TRANSFORMS
    [Header("Object Related Transforms")]
    [SerializeField] private Transform playerTransform;
    [SerializeField] private Transform bucketTransform;
    [SerializeField] private Transform bucketHandle;
    [SerializeField] private Transform bucketDropPoint;
    [SerializeField] private Transform[] veggieTransforms;
    [SerializeField] private Transform[] veggieDropPoints;
    [SerializeField] private Transform casserolePlacePoint;
    [SerializeField] private Transform ouijaTable;
    #endregion
    #region NAVIGATION POINTS
    [Header("Navigation Points")]
    [SerializeField] private Transform bucketPickupPoint;
    [SerializeField] private Transform fishWashPoint;
    [SerializeField] private Transform fridgeOpenPoint;
    [SerializeField] private Transform veggieChopPoint;
    [SerializeField] private Transform startAtFishingAreaPoint;
    [SerializeField] private Transform takeOutCasserolePoint;
    [SerializeField] private Transform placeCasserolePoint;
    [SerializeField] private Transform platePickupPoint;
    [SerializeField] private Transform livingRoomSofaPoint;
    [SerializeField] private Transform sitOnSofaPoint;
    [SerializeField] private Transform getUpFromSofaPoint;
    /// <summary>
    /// Serves both as the spot the character walks to when bringing food to the player and, within
    /// 2 units, as the distance check for reacting to a carried board game.
    /// </summary>
    [SerializeField] private Transform playerFollowPoint;
    [SerializeField] private Transform waitOutsideKitchenPoint;
    [SerializeField] private Transform diningTablePoint;
    [SerializeField] private Transform sitOnDiningTablePoint;
    [SerializeField] private Transform basementDoorPoint;
    [SerializeField] private Transform basementConvoPoint;
    [SerializeField] private Transform basementTablePickupPoint;
    [SerializeField] private Transform basementTablePlacePoint;
    [SerializeField] private Transform sitOnGroundPoint;
    [SerializeField] private Transform sitOnGroundMoveCloserPoint;
    #endregion
    #region HAND HOLD POINTS
    [Header("Hand Hold Points")]
    [SerializeField] private Transform bucketHoldHandPoint;
    [SerializeField] private Transform veggieHoldHandPoint;
    /// <summary>
    /// SitOnSofa moves this point to doubleHandHoldSitPosition; its starting position is saved in
    /// doubleHandHoldOriginalPosition during setup.
    /// </summary>
    [SerializeField] private Transform doubleHandHoldPoint;
    [SerializeField] private Transform doubleHandHoldSitPosition;
    [SerializeField] private Transform ouijaTableHandHoldPoint;
    #endregion
    #region RIGS
    [Header("Rigs")]
    [SerializeField] private Rig headRig;
    [SerializeField] private Rig sittingHeadRigDiningTable;
    /// <summary>
    /// May be left unassigned: every use outside LookAtThudSoundCo checks it for null first.
    /// </summary>
    [SerializeField] private Rig sittingHeadRigBasementTable;
    [SerializeField] private Rig singleArmPickupRig;
    [SerializeField] private Rig standingPlateHoldRig;
    [SerializeField] private Rig tableHoldRig;
    [SerializeField] private Rig ouijaRig;
    [SerializeField] private Rig basementSoundRig;
    /// <summary>
    /// LookAtRandomOuijaPoint picks any entry, while LookAwayFromOuijaPoints touches indices 0 and
    /// 1, so it needs at least two.
    /// </summary>
    [SerializeField] private Rig[] ouijaLookAtRigs;
    #endregion
    #region PERLIN NOISE
    /// <summary>
    /// Bones the shake writes to while the Animator is off; the refAngle fields hold the pose
    /// captured when the shake starts, and noise is added on top of it each frame.
    /// </summary>
    [SerializeField] private Transform headTransform;
    [SerializeField] private Transform rightArmTransform;
    [SerializeField] private Transform leftArmTransform;
    [SerializeField] private Vector3 refAngleHead;
    [SerializeField] private Vector3 refAngleRightArm;
    [SerializeField] private Vector3 refAngleLeftArm;
    /// <summary>
    /// While true, HandleStateUpdate disables the Animator every frame and
    /// ApplyPerlinNoiseToAnimation drives the bones; SetDestination and SetPerlinShakeActive(false)
    /// clear it.
    /// </summary>
    [SerializeField] private bool applyingPerlinNoiseToAnimation;
    #endregion
    #endregion

    #region AUDIO RELATED
    #region HEADER
    [Header("Audio Related")]
    #endregion
    [SerializeField] private AudioSource waterTapAudioSource;
    /// <summary>
    /// PlayWaterPourSFX loops this clip on waterTapAudioSource; PlayWaterPourEndSFX stops it and
    /// plays the end clip once.
    /// </summary>
    [SerializeField] private AudioClip waterTapLoopSFX;
    [SerializeField] private AudioClip waterTapEndSFX;
    [SerializeField] private AudioSource bucketPickUp;
    /// <summary>
    /// Shared by the chopping loop, eating bites, table pickup and place sounds and realization
    /// sounds. Both the chopping setup and the eating loop overwrite its volume, so whichever ran
    /// last sets the base level for later one-shots.
    /// </summary>
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip eatingSound;
    [SerializeField] private AudioClip veggieChoppingSFX;
    [SerializeField] private AudioSource plateOnTable;
    [SerializeField] private AudioClip pickUpTableSFX;
    /// <summary>
    /// Passed to PlayOneShot as a volume scale, so it multiplies audioSource.volume rather than
    /// replacing it.
    /// </summary>
    [SerializeField] private float pickUpTableSFXVolume;
    [SerializeField] private AudioClip placeTableSFX;
    [SerializeField] private float placeTableSFXVolume;
    [SerializeField] private AudioClip[] mikeRealizationSounds;
    [SerializeField] private float mikeRealizeVolume;
    #endregion

    #region Animation Strings
    #region HEADER
    [Header("Animation Related Strings")]
    [Header("Animation Strings")]
    #endregion
    [SerializeField] private string idleAnimString = "";
    [SerializeField] private string pantingIdleAnimString = "";
    [SerializeField] private string runAnimString = "";
    [SerializeField] private string walkingAnimString = "";
    [SerializeField] private string sittingSofaIdleAnimString = "";
    [SerializeField] private string sittingChairIdleAnimString = "";
    [SerializeField] private string washingFishesString = "";
    [SerializeField] private string getBagFromFridgeAnimString = "";
    [SerializeField] private string placeBagsAnimString = "";
    [SerializeField] private string choppingVeggiesAnimString = "";
    [SerializeField] private string openOvenTakeCasseroleAnimString = "";
    [SerializeField] private string placeCasseroleAnimString = "";
    [SerializeField] private string sittingEatingAnimString = "";
    [SerializeField] private string sittingChairJengaLose1AnimString = "";
    [SerializeField] private string sittingChairJengaLose2AnimString = "";
    [SerializeField] private string sittingChairJengaWin1AnimString = "";
    [SerializeField] private string sittingChairJengaWin2AnimString = "";
    [SerializeField] private string sittingChairJengaWin3AnimString = "";
    [SerializeField] private string sittingChairJengaWin4AnimString = "";
    [SerializeField] private string sittingChairJengaPraise1AnimString = "";
    [SerializeField] private string sittingChairJengaPraise2AnimString = "";
    [SerializeField] private string sittingChairJengaPraise3AnimString = "";
    [SerializeField] private string sittingChairJengaPraise4AnimString = "";
    [SerializeField] private string sittingChairJengaPraise5AnimString = "";
    [SerializeField] private string sittingPlayingOuijaAnimString = "";
    [SerializeField] private string bendingForPickupAnimString = "";
    [SerializeField] private string sittingGroundIdleAnimString = "";
    [SerializeField] private string removeJengaBlockAnimString = "";
    #region HEADER
    [Header("Animation Layer Strings")]
    #endregion
    [SerializeField] private string veggiesUpperBodyMaskLayerString = "";
    [SerializeField] private string casseroleUpperBodyMaskLayerString = "";
    /// <summary>
    /// Clip replayed when a conversation starts while sitting; the sitting cases in ChangeState,
    /// including the tower-game reactions, overwrite it.
    /// </summary>
    private string currentSittingAnimString = "";

    #endregion

    #region Private Variables
    #region HEADER
    [Header("Movement Related")]
    #endregion
    [SerializeField] private float mikeNormalSpeed = 1f;
    /// <summary>
    /// Set for the basement escape in StartConvoHolyCrapAndRunAway; mikeNormalSpeed is restored on
    /// arrival.
    /// </summary>
    [SerializeField] private float mikeRunSpeed = 2f;
    private float rotationSpeed = 150f;
    [Header("Perlin Noise Movement")]
    [SerializeField] private float amplitudeHeadX = 1, frequencyHeadX = 1f;
    [SerializeField] private float amplitudeHeadY = 1f, frequencyHeadY = 1f;
    [SerializeField] private float amplitudeArmX = 1f, frequencyArmX = 1f;
    [SerializeField] private float amplitudeArmY = 1f, frequencyArmY = 1f;
    /// <summary>
    /// Bark pair: HandleConvoBark calls currentBarkFunction on the first frame
    /// convoBarkStartCondition is true while hasConvoStarted is false. Each method that arms a bark
    /// clears hasConvoStarted and replaces both. The default condition is always false, so nothing
    /// fires before a bark is armed.
    /// </summary>
    private Action currentBarkFunction;
    private Func<bool> convoBarkStartCondition = () => false;
    /// <summary>
    /// Invoked every frame in WaitingForPlayer once the player is within 3 units;
    /// StartConvoScaredAlready sets it to resume the basement walk.
    /// </summary>
    private Action currentContinueWalkingFunction;
    /// <summary>
    /// Fired when the player falls more than 6 units behind while isCheckingIfPlayerIsFollowing is
    /// set.
    /// </summary>
    private Action currentPlayerNotFollowingBarkFunction;
    [SerializeField] private float eatingSoundVolume = 0.7f;
    /// <summary>
    /// Seconds between eating sounds; the loop checks hasPlayerFinishedEating only after each wait.
    /// </summary>
    [SerializeField] private float eatingSoundsInterval = 14f;
    /// <summary>
    /// Entry index that Clicked writes into the dialogue variable; most steps set it ahead of time
    /// so the next click opens the right branch.
    /// </summary>
    private int currentConvoIndex = 1;
    [SerializeField] private float veggieChoppingSFXVolume = 0.5f;

    /// <summary>
    /// Conversation title and the dialogue variable name are set together by ChangeConvoType and
    /// always change as a pair.
    /// </summary>
    private string currentConvoKey;
    private string currentConvoVariable;
    /// <summary>
    /// Animator.GetLayerIndex returns -1 when a layer name is not found in the controller.
    /// </summary>
    private int veggiesUpperBodyMaskLayerInt, casseroleUpperBodyMaskLayerInt;
    private bool hasToldToMakeMarinade, hasToldToAddVeggies, areVeggiesAdded = false;
    /// <summary>
    /// Gate for the bark pair: once true, HandleConvoBark stops testing the condition until a
    /// method arms a new bark.
    /// </summary>
    private bool hasConvoStarted;
    private bool isTVOn = false, isPlayerSeated = false, playerHasFish, isSitting = false, hasPlayerFinishedEating = false;
    private bool hasToldToTurnOffBasementLights, areBasementLightsOn, hasOpenedBasementDoor, isCheckingIfPlayerIsFollowing;
    /// <summary>
    /// Affects Start only if set before Start runs; the testing methods set it to keep Start from
    /// resetting the conversation type and the sitting flag.
    /// </summary>
    private bool isComingFromTestingState = false, hasHadJengaConvo = false;
    #endregion

    #region State Strings
    private const string STATE = "State";
    #endregion

    #region Events
    public event Action OnStartConvo;
    public event Action OnEndConvo;
    public event Action OnMikePickupBucket;
    public event Action OnWashingFishesStarted;
    public event Action OnWashingFishesCompleted;
    public event Action OnReachingFridge;
    public event Action OnMikeSaysAddFishesInCasserole;
    public event Action OnMikeGoToOven;
    public event Action OnMikeTakeOutCasseroleAndPlaceItOnCounter;
    public event Action OnReachDestination;
    public event Action OnTakeCasseroleFishInPlate;
    public event Action OnJengaConvoComplete;
    public event Action OnWheneverReadyConvoStarted;
    public event Action OnOuijaStartConvoStarted;
    public event Action OnMikeSittingJengaConvoStarted;
    public event Action OnMikeSitOnSofaWhileEating;
    public event Action OnJengaGameEnded;
    public event Action OnMikeSaysFollowMe;
    public event Action OnMikeRunOutOfBasementAndStartPanting;
    public event Action OnPlaceBasementTable;
    public event Action OnMikeSaysHolyCrapAndRunsAway;
    public event Action OnTurnOffLightsConvoStarted;
    #endregion

    //ENUM
    #region Enum
    private enum State
    {
        /// <summary>
        /// Each member has a case in ChangeState that picks an animation; HandleStateUpdate also
        /// reads GoingToWaypoint, Run, GoingToPlayer, WaitingForPlayer, IsRotating and
        /// InConversation to drive movement and turning.
        /// </summary>
        Idle,
        PantingIdle,
        GoingToWaypoint,
        GoingToPlayer,
        WaitingForPlayer,
        WashingFishes,
        GettingVeggiesOutOfTheFridge,
        PlacingVeggiesOnTheCounter,
        ChoppingVeggies,
        OpenOvenTakeCasserole,
        PlaceCasserole,
        InConversation,
        IsRotating,
        SittingSofaIdle,
        SittingChairIdle,
        SittingChairJengaLose1,
        SittingChairJengaLose2,
        SittingChairJengaWin1,
        SittingChairJengaWin2,
        SittingChairJengaWin3,
        SittingChairJengaWin4,
        SittingChairJengaPraise1,
        SittingChairJengaPraise2,
        SittingChairJengaPraise3,
        SittingChairJengaPraise4,
        SittingChairJengaPraise5,
        SittingGroundIdle,
        SittingPlayingOuija,
        RemoveJengaBlock,
        Eating,
        Run,
        BendingForPickup
    }
    #endregion

    #region specifics
    /// <summary>
    /// currentSittingState is the seat to return to after a conversation; only the seat idle and
    /// board-play cases in ChangeState write it, so a tower-game reaction leaves it on
    /// SittingChairIdle.
    /// </summary>
    State currentState, currentSittingState;
    /// <summary>
    /// Chooses which head rig LookAtPlayer raises while the player is seated; it is ignored while
    /// the player stands.
    /// </summary>
    PlayerToLookAt sittingPlayerToLookAt;
    BoardGameType currentBoardGameWithPlayer;
    Vector3 lookDirection;
    Vector3 rotationTarget;
    Vector3 targetDirection;
    Vector3 doubleHandHoldOriginalPosition;
    /// <summary>
    /// HandleStateUpdate reads navTarget every frame in the walking states, which is why
    /// SetDestination assigns it before changing state.
    /// </summary>
    Transform navTarget, playerPosition;

    public Transform mikeHead;
    /// <summary>
    /// Mirrors the layer choice in SetInteractable; Clicked does nothing while it is false.
    /// </summary>
    bool isInteractable = true;
    /// <summary>
    /// When set, the next StartConvo turns to the player and starts the shake one second later;
    /// EndConvo and EndConvoSetMikeInteractable clear it.
    /// </summary>
    bool shouldEnablePerlinShakeOnStartConvo = false;
    /// <summary>
    /// Checked by the board-game bark condition, so no reaction fires once GoToDiningTable or the
    /// basement walk has begun.
    /// </summary>
    bool mikeHasRespondedToBoardGame = false;
    /// <summary>
    /// Part of the condition for the StartConvoWheneverYouAreReady bark; it is set from outside
    /// this class.
    /// </summary>
    public bool CanStartJengaConvo { get; set; }
    public bool CanStartOuijaConvo { get; internal set; }
    /// <summary>
    /// Once true, SetBasementLightOn stops changing currentConvoIndex.
    /// </summary>
    bool ouijaSequenceCompleted = false;

    /// <summary>
    /// Setting it picks the next click's entry from fish, TV and seat. With fish: TV off gives 9,
    /// TV on while standing gives 11, TV on while sitting gives 10. Without fish it is always 11.
    /// </summary>
    public bool PlayerHasFish
    {
        get => playerHasFish;
        set
        {
            playerHasFish = value;
            if (playerHasFish)
            {
                if (!isTVOn)
                    currentConvoIndex = 9;

                if (isTVOn && !isSitting)
                {
                    Debug.Log("Setting Convo to 11");
                    currentConvoIndex = 11;
                }

                if (isTVOn && isSitting)
                    currentConvoIndex = 10;
            }
            else
            {
                Debug.Log("Setting Convo to 11");
                currentConvoIndex = 11;
            }
        }
    }

    #endregion

    #region Unity Events
    /// <summary>
    /// Runs in this order: speed, optional reset, event subscriptions, object visibility, then
    /// layer lookup. The subscriptions need casserole and interactableTV to be assigned.
    /// </summary>
    private void Start()
    {
        navMeshAgent.speed = mikeNormalSpeed;
        if (!isComingFromTestingState)
        {
            ChangeConvoType(ConversationType.CookingAndEatingConvo);
            SetIsSitting(false);
        }
        HandleEventSubscription();
        GameObjectRelatedSetup();
        veggiesUpperBodyMaskLayerInt = animator.GetLayerIndex(veggiesUpperBodyMaskLayerString);
        casseroleUpperBodyMaskLayerInt = animator.GetLayerIndex(casseroleUpperBodyMaskLayerString);
    }

    /// <summary>
    /// State handling runs before the barks, so a bark that fires in the same frame sees the state
    /// already updated.
    /// </summary>
    private void Update()
    {
        HandleStateUpdate();
        HandleConvoBark();
        HandlePlayerNotFollowingBark();
    }

    /// <summary>
    /// Unlike HandleConvoBark, this is not gated by hasConvoStarted; it keeps firing until the
    /// called function clears isCheckingIfPlayerIsFollowing, as StartConvoScaredAlready does.
    /// </summary>
    private void HandlePlayerNotFollowingBark()
    {
        if (isCheckingIfPlayerIsFollowing)
        {
            TryStartConvo(() => playerTransform != null && Vector3.Distance(transform.position, playerTransform.position) > 6f, currentPlayerNotFollowingBarkFunction);
        }
    }

    /// <summary>
    /// The parameter is ignored. A click opens the current conversation at currentConvoIndex only
    /// while the character is interactable, and StartConvo makes it non-interactable for the talk.
    /// </summary>
    public void Clicked(Action removedFromHand = null)
    {
        if (isInteractable)
        {
            StartConvo(currentConvoKey, currentConvoVariable, currentConvoIndex);
        }
    }
    #endregion

    #region Event Handling
    private void HandleEventSubscription()
    {
        casserole.OnMarinadeAdded += Casserole_OnMarinadeAdded;
        casserole.OnRecipeCompleted += Casserole_OnRecipeCompleted;
        interactableTV.OnLivingRoomTVTurnedOn += InteractibleTV_OnTVTurnedOn;
    }
    #endregion

    #region EVENT METHODS
    /// <summary>
    /// Picks 10 and starts eating when the character already sits and the player has fish,
    /// otherwise 11. Ten seconds later it arms the living-room bark.
    /// </summary>
    private void InteractibleTV_OnTVTurnedOn()
    {
        LookAwayFromPlayer();
        isTVOn = true;
        Debug.Log("Has Turned On TV" + isTVOn);
        if (playerHasFish && isSitting)
        {
            currentConvoIndex = 10;
            PlayEatingSFX();
        }
        else
        {
            Debug.Log("Setting Convo to 11");
            currentConvoIndex = 11;
        }

        StartCoroutine(HaveASeatOrHurryUpAfter10SecondsCo());
    }

    /// <summary>
    /// areVeggiesAdded is set first, so the result depends only on hasToldToAddVeggies: 8 once the
    /// add-veggies talk has happened, otherwise 7.
    /// </summary>
    private void Casserole_OnRecipeCompleted()
    {
        areVeggiesAdded = true;
        int convoIndex = areVeggiesAdded && hasToldToAddVeggies ? 8 : 7;
        currentConvoIndex = convoIndex;
    }

    /// <summary>
    /// Ends chopping: hides the props, drops the carrying layer weight, closes the fridge, prepares
    /// entry 7 and, 3 seconds later, arms the add-veggies bark.
    /// </summary>
    private void Casserole_OnMarinadeAdded()
    {
        ChangeState(State.Idle);
        knife.SetActive(false);
        choppingBoard.SetActive(false);
        animator.SetLayerWeight(veggiesUpperBodyMaskLayerInt, 0);
        tomatoBagInHand.SetActive(false);
        lemonBagInHand.SetActive(false);
        bagsOnCounter.SetActive(false);
        fridgeDoor.CloseDoor();
        currentConvoIndex = 7;
        StartCoroutine(HurryUpAfterThreeSecondsCo());
    }
    #endregion

    #region MISC HELPER METHODS/FUNCTIONS


    /// <summary>
    /// Hides held props and records the hand-hold point's start position before SitOnSofa can move
    /// it.
    /// </summary>
    void GameObjectRelatedSetup()
    {
        DisableAllPlates();

        knife.SetActive(false);
        foodLight.SetActive(false);
        fishInHand.SetActive(false);
        lemonBagInHand.SetActive(false);
        casseroleInHand.SetActive(false);
        tomatoBagInHand.SetActive(false);

        fridgeDoor.SetInteractable(true);

        doubleHandHoldOriginalPosition = doubleHandHoldPoint.position;
        iceboxConvoTrigger.SetActionToTrigger(StartConvoFishesComingRightUp);
    }

    private void DisableAllPlates()
    {
        foreach (var plate in plates)
            plate.SetActive(false);
    }

    /// <summary>
    /// Worked example: SetPlateActive(1) leaves plates[0] and plates[1] on, and SetPlateActive(0)
    /// leaves only plates[0]. An index past the end of the array throws.
    /// </summary>
    private void SetPlateActive(int index)
    {
        DisableAllPlates();

        plates[0].SetActive(true);

        plates[index].SetActive(true);
    }

    /// <summary>
    /// Tests the armed condition each frame until it fires once.
    /// </summary>
    private void HandleConvoBark()
    {
        if (!hasConvoStarted)
            TryStartConvo(convoBarkStartCondition, currentBarkFunction);
    }

    /// <summary>
    /// Per-frame driver for everything state-based: shake, arrival, follow checks and turning.
    /// </summary>
    private void HandleStateUpdate()
    {
        #region Apply Animation of movement

        // Turning the Animator off each frame keeps it from overwriting the bone rotations written
        // just after.
        if (applyingPerlinNoiseToAnimation)
        {
            animator.speed = 0;
            animator.enabled = false;
            ApplyPerlinNoiseToAnimation();
        }

        // Arrival threshold is 0.1 units for waypoints and runs; StopWalking switches to Idle, so
        // this fires once per trip.
        if (currentState == State.GoingToWaypoint || currentState == State.Run)
            if (Vector3.Distance(navTarget.position, transform.position) <= .1)
                StopWalking();

        // Second path to the not-following bark, limited to waypoint walking, with the same 6-unit
        // distance as HandlePlayerNotFollowingBark.
        if (isCheckingIfPlayerIsFollowing &&
            currentState == State.GoingToWaypoint &&
            playerTransform != null &&
            Vector3.Distance(transform.position, playerTransform.position) > 6f)
        {
            currentPlayerNotFollowingBarkFunction?.Invoke();
        }

        // Resumes once the player is closer than 3 units; the resume function changes the state,
        // which stops these calls.
        if (currentState == State.WaitingForPlayer)
            if (playerTransform != null &&
                Vector3.Distance(transform.position, playerTransform.position) < 3f)
            {
                currentContinueWalkingFunction?.Invoke();
            }

        // The target moves with the player, so the destination is refreshed every frame and
        // arrival uses a wider 1.5-unit radius.
        if (currentState == State.GoingToPlayer)
        {
            if (Vector3.Distance(navTarget.position, transform.position) <= 1.5)
                StopWalking();
            else
                navMeshAgent.SetDestination(navTarget.position);
        }

        #endregion
        #region in conversation update 

        // Turning only happens while standing; a sitting character keeps its seat rotation even
        // during a conversation.
        if (!isSitting && currentState == State.IsRotating)
        {
            UpdateRotationTowardsTarget(targetDirection);
        }
        else if (!isSitting && (currentState == State.InConversation || currentState == State.WaitingForPlayer))
        {
            // Faces the player for the whole conversation or wait, easing in a little each frame.
            UpdateRotationTowardsTarget(playerTransform.position);
        }
        #endregion
    }

    /// <summary>
    /// Switches between the two conversations; any other ConversationType leaves the key and
    /// variable unchanged.
    /// </summary>
    public void ChangeConvoType(ConversationType convoType)
    {
        switch (convoType)
        {
            case ConversationType.CookingAndEatingConvo:
                currentConvoKey = "Mike Cooking";
                currentConvoVariable = "MikeCookingConvoIndex";
                break;
            case ConversationType.BoardGameConvo:
                currentConvoKey = "Board Game Seq";
                currentConvoVariable = "BoardGameConvoIndex";
                break;
        }
    }

    /// <summary>
    /// Marks the bark as started only when it fires; a null function still counts as fired.
    /// </summary>
    private void TryStartConvo(System.Func<bool> condition, Action convoFunction)
    {
        if (condition.Invoke())
        {
            convoFunction?.Invoke();
            hasConvoStarted = true;
        }
    }

    /// <summary>
    /// Order matters: the Animator is re-enabled in case the shake froze it,
    /// ChangeState(InConversation) disables the agent, and the Lua variable is set before
    /// StartConversation so the conversation begins at the chosen index. interactable defaults to
    /// false so a click cannot restart the talk, and lookAtPlayer false leaves the head rigs as
    /// they are.
    /// </summary>
    private void StartConvo(string conversation, string variable, int convoIndex, bool interactable = false, bool lookAtPlayer = true)
    {
        animator.enabled = true;
        ChangeState(State.InConversation);
        SetInteractable(interactable);
        OnStartConvo?.Invoke();
        DialogueLua.SetVariable(variable, convoIndex);
        DialogueManager.StartConversation(conversation);
        hasConvoStarted = true;
        cabinGameManager.playerTalking = true;
        // The shake starts only after the one-second look-at, so SetPerlinShakeActive captures the
        // turned head as its reference pose.
        if (shouldEnablePerlinShakeOnStartConvo)
        {
            LookAtPlayer(() =>
            {
                SetPerlinShakeActive(true);
            }
            );
        }
        else if (lookAtPlayer)
            LookAtPlayer();
    }

    public void StartConvoCarpsCaught()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 1);
    }

    /// <summary>
    /// Runs as the bark armed in DropBucket: shows the icebox trigger, stops the splash, opens
    /// entry 2 and prepares 3 for the next click.
    /// </summary>
    public void StartConvoMakeMarinade()
    {
        cabinGameManager.CurrentSequence = SequenceType.Cooking;
        iceboxConvoTrigger.gameObject.SetActive(true);

        waterSplashVFX.Stop();

        StartConvo(currentConvoKey, currentConvoVariable, 2);
        hasToldToMakeMarinade = true;

        currentConvoIndex = 3;
        hasConvoStarted = true;
    }

    /// <summary>
    /// Subscribes StopAudioSource so this and later conversation starts stop the shared source,
    /// until EndConvoCutVeggies removes it. The index is incremented from its current value rather
    /// than set outright.
    /// </summary>
    public void StartConvoAddFishToCasseroleThenChopVeggies()
    {
        OnStartConvo += StopAudioSource;
        transform.SetPositionAndRotation(veggieChopPoint.position, veggieChopPoint.rotation);
        transform.DORotate(veggieChopPoint.eulerAngles, .5f);
        ChangeState(State.ChoppingVeggies);
        StartConvo(currentConvoKey, currentConvoVariable, 4);
        OnMikeSaysAddFishesInCasserole?.Invoke();
        currentConvoIndex = currentConvoIndex + 1;
        SetInteractable(true);
        fridgeDoor.SetInteractable(true);
        hasConvoStarted = true;
    }

    /// <summary>
    /// The first call gives 7, because hasToldToAddVeggies is still false when the index is chosen;
    /// once the recipe is complete and the flag is set, it gives 8.
    /// </summary>
    void StartConvoAddVeggies()
    {
        audioSource.Stop();
        int convoIndex = areVeggiesAdded && hasToldToAddVeggies ? 8 : 7;

        StartConvo(currentConvoKey, currentConvoVariable, convoIndex);
        hasToldToAddVeggies = true;
        currentConvoIndex = convoIndex;
        hasConvoStarted = true;
    }

    public void StartConvoFishesComingRightUp()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 5);
    }

    /// <summary>
    /// Armed when the plate is filled while the player is in the kitchen; it fires as soon as they
    /// are there.
    /// </summary>
    public void SetBarkTVandEat()
    {
        hasConvoStarted = false;
        convoBarkStartCondition =
            () => cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InKitchen;
        currentBarkFunction = StartConvoTVWhileEat;
    }

    public void StartConvoTVWhileEat()
    {
        cabinGameManager.CurrentSequence = SequenceType.Eating;
        ChangeConvoType(ConversationType.CookingAndEatingConvo);
        StartConvo(currentConvoKey, currentConvoVariable, 6);
        hasConvoStarted = true;
    }

    /// <summary>
    /// Skipped when the player is already seated; the bark is then spent without a talk, since
    /// TryStartConvo marks it started anyway.
    /// </summary>
    void StartConvoHaveASeatOrHurryUp()
    {
        if (!isPlayerSeated)
        {
            int convoIndex = playerHasFish ? 10 : 11;
            StartConvo(currentConvoKey, currentConvoVariable, convoIndex);
            SetInteractable(true);
            hasConvoStarted = true;
            currentConvoIndex = convoIndex;
        }
    }

    /// <summary>
    /// Only schedules the bark when the character is already sitting; otherwise nothing is armed.
    /// </summary>
    public void SetBarkWannaTurnOnTVAfterTime()
    {
        if (isSitting)
            StartCoroutine(WannaTurnOnTVAfter10SecondsCo());
    }

    public void SetBarkHurryUpAfterTime()
    {
        if (isSitting)
            StartCoroutine(HurryUpAfter10SecondsCo());
    }

    /// <summary>
    /// Runs in the living room only if the TV is off and the player is standing; it opens entry 9
    /// and leaves 10 for the next click.
    /// </summary>
    void StartConvoWannaTurnOnTV()
    {
        if (cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InLivingRoom
            && !isTVOn && !isPlayerSeated)
        {
            StartConvo(currentConvoKey, currentConvoVariable, 9);
            SetInteractable(true);
            hasConvoStarted = true;
            currentConvoIndex = 10;
        }
    }

    /// <summary>
    /// Outside the living room it re-arms itself with a living-room condition, so it retries when
    /// the player walks in. Inside, a talk starts only if the player has no fish and is not seated;
    /// with fish it just updates the index, to 10 if the TV is on and the character sits, or to 9
    /// if the TV is off.
    /// </summary>
    void StartConvoHurryUp()
    {
        hasConvoStarted = true;

        if (cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InLivingRoom)
        {
            if (!playerHasFish && !isPlayerSeated)
            {
                StartConvo(currentConvoKey, currentConvoVariable, 11);
                SetInteractable(true);
                Debug.Log("Setting Convo to 11");
                currentConvoIndex = 11;
            }

            if (playerHasFish)
            {
                if (isTVOn && isSitting)
                    currentConvoIndex = 10;

                if (!isTVOn)
                    currentConvoIndex = 9;
            }
        }
        else
        {
            hasConvoStarted = false;
            convoBarkStartCondition =
                () => cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InLivingRoom;
            currentBarkFunction = StartConvoHurryUp;
        }
    }

    /// <summary>
    /// Arrival callback from GoToKitchenWaitPoint: stores 1 under the BOARD_GAME preference key,
    /// switches to the board-game conversation, opens entry 1 and leaves 2 for the next click.
    /// </summary>
    void StartConvoGetBoardGamesFirstTime()
    {
        cabinGameManager.CurrentSequence = SequenceType.PickingBoardGame;
        PlayerPrefs.SetInt(PlayerPrefKeys.BOARD_GAME, 1);
        ChangeConvoType(ConversationType.BoardGameConvo);
        StartConvo(currentConvoKey, currentConvoVariable, 1);
        currentConvoIndex = 2;
    }

    /// <summary>
    /// Passes interactable true, so the player can still click during this talk; the next click
    /// reopens entry 9.
    /// </summary>
    void StartConvoWheneverYouAreReady()
    {
        sittingPlayerToLookAt = PlayerToLookAt.SittingDiningTablePlayer;
        OnWheneverReadyConvoStarted?.Invoke();
        LookAtPlayer();
        StartConvo(currentConvoKey, currentConvoVariable, 9, true);
        currentConvoIndex = 9;
    }

    /// <summary>
    /// Random.Range with integer bounds excludes the maximum, so this picks an entry from 21 to 30;
    /// the tower-fall version picks 11 to 20.
    /// </summary>
    void StartConvoPlayerWinMinigame()
    {
        OnMikeSittingJengaConvoStarted?.Invoke();
        StartConvo(currentConvoKey, currentConvoVariable,
            UnityEngine.Random.Range(21, 31));
        hasConvoStarted = true;
    }

    void StartConvoJengaTowerFall()
    {
        OnMikeSittingJengaConvoStarted?.Invoke();
        StartConvo(currentConvoKey, currentConvoVariable,
            UnityEngine.Random.Range(11, 21));
        hasConvoStarted = true;
    }

    /// <summary>
    /// End hook for conversations. A running or player-chasing character keeps moving; otherwise it
    /// returns to its seat state or Idle. With the shake active, the look-away runs first and the
    /// shake stops one second later.
    /// </summary>
    public void EndConvo()
    {
        if (currentState != State.Run && currentState != State.GoingToPlayer)
        {
            State stateToMoveTo = isSitting ? currentSittingState : State.Idle;
            ChangeState(stateToMoveTo);
        }

        CursorModeUtility.HideCursor();
        OnEndConvo?.Invoke();
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, 1));
        SetInteractable(true);
        cabinGameManager.playerTalking = false;
        if (isPlayerSeated)
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.SittingAtSittablePlace);
        else
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Normal);

        shouldEnablePerlinShakeOnStartConvo = false;
        if (applyingPerlinNoiseToAnimation)
        {
            LookAwayFromPlayerThenPerformAction(() => SetPerlinShakeActive(false));
        }
        else
            LookAwayFromPlayer();
    }

    public void ExitConversation()
    {
        DialogueManager.StopConversation();
    }

    /// <summary>
    /// Like EndConvo, but it always changes state, leaves the cursor alone, looks away in 0.4 s and
    /// finishes with the given interactability, which overrides the true set earlier.
    /// </summary>
    public void EndConvoSetMikeInteractable(bool isInteractable)
    {
        State stateToMoveTo = isSitting ? currentSittingState : State.Idle;
        ChangeState(stateToMoveTo);
        OnEndConvo?.Invoke();
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, 1));
        SetInteractable(true);
        cabinGameManager.playerTalking = false;
        if (isPlayerSeated)
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.SittingAtSittablePlace);
        else
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Normal);

        shouldEnablePerlinShakeOnStartConvo = false;
        if (applyingPerlinNoiseToAnimation)
        {
            LookAwayFromPlayerThenPerformAction(() => SetPerlinShakeActive(false));
        }
        else
            LookAwayFromPlayer(.4f);
        SetInteractable(isInteractable);
    }

    public void EndConvoLookAtPlayer()
    {
        EndConvo();
        LookAtPlayer();
    }

    /// <summary>
    /// Overrides the state EndConvo chose with Eating, which keeps the sitting flag on.
    /// </summary>
    public void EndConvoContinueEating()
    {
        EndConvo();
        ChangeState(State.Eating);
    }

    public void EndConvoGoToBucket()
    {
        EndConvo();
        SetDestination(bucketPickupPoint, PickupBucketGoToKitchen);
    }

    /// <summary>
    /// Fades the fishing music out and starts the walk; the bucket is picked up on arrival.
    /// </summary>
    public void GoToBucket()
    {
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.fishingMusic, 20f, 1f));
        GenericAudioReferences.instance.IncreaseCabinAmbienceToNormalAfter20Seconds();
        SetDestination(bucketPickupPoint, PickupBucketGoToKitchen);
    }

    /// <summary>
    /// hasConvoStarted is forced true after EndConvo so no stale bark fires during washing. The
    /// mini fridge is opened and locked only if it is closed.
    /// </summary>
    public void EndConvoWashFishes()
    {
        EndConvo();
        hasConvoStarted = true;
        SnapRotateTowardsTarget(fishWashPoint.transform.forward);
        ChangeState(State.WashingFishes);
        OnWashingFishesStarted?.Invoke();
        if (!miniFridgeDoor.IsOpen)
        {
            miniFridgeDoor.OpenDoor(true);
            miniFridgeDoor.SetInteractable(false);
        }
        SetInteractable(true);

        hasToldToMakeMarinade = true;

        currentConvoIndex = 3;
    }

    /// <summary>
    /// Removes the StopAudioSource handler added in StartConvoAddFishToCasseroleThenChopVeggies,
    /// then starts the looping chopping sound.
    /// </summary>
    public void EndConvoCutVeggies()
    {
        EndConvo();
        OnStartConvo -= StopAudioSource;
        ChangeState(State.ChoppingVeggies);
        SnapRotateTowardsTarget(veggieChopPoint.forward);
        PlayVeggieChoppingSFX();
        SetInteractable(true);
    }

    /// <summary>
    /// Only while standing: sets the next entry (9 with fish and the TV off, otherwise 11), then
    /// turns and walks to the sofa.
    /// </summary>
    public void EndConvoTryTurnTowardsLivingRoomSofa()
    {
        EndConvo();
        if (!isSitting)
        {
            if (PlayerHasFish && !isTVOn)
                currentConvoIndex = 9;

            if (PlayerHasFish && isTVOn || !PlayerHasFish)
            {
                Debug.Log("Setting Convo to 11");
                currentConvoIndex = 11;
            }

            SetInteractable(true);
            TurnToDirectionThenPerformAction(livingRoomSofaPoint, GoToLivingRoomSofa);
        }
    }

    public void EndConvoTurnTowardsDiningTable()
    {
        EndConvoSetMikeInteractable(false);
        TurnToDirectionThenPerformAction(diningTablePoint, GoToDiningTable);
    }

    /// <summary>
    /// Raises the oven event, turns and walks to the oven, and hides the held tower piece.
    /// </summary>
    public void EndConvoGoToOven()
    {
        OnMikeGoToOven?.Invoke();
        EndConvoSetMikeInteractable(false);
        SetInteractable(false);
        TurnToOvenThenGoToOven();
        jengaPieceInHand.SetActive(false);
    }

    /// <summary>
    /// Order matters: navTarget and the walking state are set before the agent is enabled and given
    /// its destination, because HandleStateUpdate reads both. The callback replaces any earlier
    /// one, so only the latest destination's arrival action runs. moveMode Run or GoingToPlayer
    /// selects the animation and the arrival rule.
    /// </summary>
    void SetDestination(Transform target, Action onComplete = null, bool interactable = false,
        State moveMode = State.GoingToWaypoint)
    {
        navTarget = target;
        ChangeState(moveMode);
        navMeshAgent.enabled = true;
        lookDirection = target.position + target.forward;
        navMeshAgent.SetDestination(navTarget.position);

        OnReachDestination = onComplete;

        SetInteractable(interactable);
        applyingPerlinNoiseToAnimation = false;
    }

    /// <summary>
    /// Idle is set first so the arrival callback can choose its own state; disabling the agent lets
    /// the callback snap the transform.
    /// </summary>
    void StopWalking()
    {
        ChangeState(State.Idle);
        navMeshAgent.enabled = false;
        OnReachDestination?.Invoke();
    }

    /// <summary>
    /// The argument is a world position, not a direction, and the height is dropped so only yaw
    /// changes. Slerp by 3*deltaTime covers a fixed share of the remaining angle each frame: at 60
    /// fps that is 5 percent, so after 0.5 s about 78 percent of the turn is done.
    /// </summary>
    void UpdateRotationTowardsTarget(Vector3 targetDirection)
    {
        Vector3 direction = targetDirection - transform.position;
        direction.y = 0;
        Quaternion targetRotation = Quaternion.LookRotation(direction);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 3 * Time.deltaTime);
    }

    /// <summary>
    /// Takes a direction, such as a point's forward vector, and applies the rotation immediately.
    /// </summary>
    void SnapRotateTowardsTarget(Vector3 targetDirection)
    {
        Vector3 direction = targetDirection;
        direction.y = 0;
        Quaternion targetRotation = Quaternion.LookRotation(direction, Vector3.up);
        transform.rotation = targetRotation;
    }

    /// <summary>
    /// Rotates in IsRotating for a fixed 0.5 s, then goes Idle, runs the callback and restores the
    /// interactability saved at the start. The restore comes after the callback, so it overrides
    /// any change the callback made.
    /// </summary>
    void TurnToDirectionThenPerformAction(Transform direction, Action onComplete = null)
    {
        bool previouslyInteractable = isInteractable;
        SetInteractable(false);
        ChangeState(State.IsRotating);
        navMeshAgent.enabled = false;

        targetDirection = direction.position;
        StartCoroutine(TurnMikeCo());

        IEnumerator TurnMikeCo()
        {
            yield return new WaitForSeconds(.5f);
            ChangeState(State.Idle);
            onComplete?.Invoke();
            SetInteractable(previouslyInteractable);
        }
    }
    #endregion

    #region Actions

    /// <summary>
    /// Parents the bucket to the hand point with a fixed local pose and full single-arm rig weight,
    /// then walks to the wash point half a second later.
    /// </summary>
    private void PickupBucketGoToKitchen()
    {
        OnMikePickupBucket?.Invoke();
        bucketTransform.parent = bucketHoldHandPoint;
        bucketPickUp.Play();
        bucketTransform.localPosition = new Vector3(-.296f, -.674f, -.002f);
        bucketTransform.localEulerAngles = new Vector3(-92.32f, -54.048f, -47.228f);
        bucketHandle.localEulerAngles = new Vector3(135.483f, .07800293f, -.3609924f);
        singleArmPickupRig.weight = 1;
        StartCoroutine(PickupBucketGoToKitchenCo());
    }

    /// <summary>
    /// Arrival at the wash point: sets the bucket down at its drop point, faces the sink direction,
    /// increments the index and arms the marinade bark for when the player is in the kitchen.
    /// </summary>
    void DropBucket()
    {
        bucketTransform.SetParent(bucketDropPoint);
        bucketTransform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
        singleArmPickupRig.weight = 0;
        SnapRotateTowardsTarget(fishWashPoint.forward);
        SetInteractable(true);
        currentConvoIndex++;
        hasConvoStarted = false;
        convoBarkStartCondition = () => cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InKitchen;
        currentBarkFunction = StartConvoMakeMarinade;
        bucketPickUp.Play();
        bucketHandle.localEulerAngles = new Vector3(0f, 0f, 0f);
        // Both flags open the cooking interactions on the casserole and its marinade. The casserole
        // took the Ignore Raycast layer at Start, before the cooking began, so it is made clickable.
        casserole.cookingStarted = true;
        casserole.marinade.cookingStarted = true;
        casserole.SetInteractable(true);
    }

    /// <summary>
    /// Stops the washing splash and tap sound, hides the fish, then turns and walks to the fridge.
    /// </summary>
    public void TurnToFridge()
    {
        SetInteractable(false);
        ChangeState(State.Idle);
        waterSplashVFX.Stop();
        PlayWaterPourEndSFX();
        fishInHand.SetActive(false);
        TurnToDirectionThenPerformAction(fridgeOpenPoint, GoToFridge);
        casserole.SetUITransparency(false);
    }

    /// <summary>
    /// Needs a MikeKitchenAnimationEvents component on the same object. Hides the icebox trigger
    /// and makes the fridge door non-interactive while the character uses it.
    /// </summary>
    public void GoToFridge()
    {
        OnWashingFishesCompleted?.Invoke();
        GetComponent<MikeKitchenAnimationEvents>().OnTapClose?.Invoke();
        fridgeDoor.SetInteractable(false);
        iceboxConvoTrigger.gameObject.SetActive(false);
        fishInHand.SetActive(false);
        SetDestination(fridgeOpenPoint, TakeVeggiesFromFridge);
        SetInteractable(false);
    }

    /// <summary>
    /// Arrival at the fridge only changes the animation.
    /// </summary>
    void TakeVeggiesFromFridge()
    {
        ChangeState(State.GettingVeggiesOutOfTheFridge);
    }

    /// <summary>
    /// Raises the carrying layer so the upper body holds the bags while walking;
    /// PlaceVeggiesOnCounter lowers it on arrival.
    /// </summary>
    public void GoToChoppingTable()
    {
        animator.SetLayerWeight(veggiesUpperBodyMaskLayerInt, 1);
        SetDestination(veggieChopPoint, PlaceVeggiesOnCounter);
    }

    void PlaceVeggiesOnCounter()
    {
        transform.SetPositionAndRotation(veggieChopPoint.position, veggieChopPoint.rotation);
        animator.SetLayerWeight(veggiesUpperBodyMaskLayerInt, 0);
        ChangeState(State.PlacingVeggiesOnTheCounter);
    }

    /// <summary>
    /// The condition is always true, so the bark fires on the next Update.
    /// </summary>
    public void StartChoppingVeggies()
    {
        hasConvoStarted = false;
        convoBarkStartCondition = () => true;
        currentBarkFunction = StartConvoAddFishToCasseroleThenChopVeggies;
    }

    public void TurnToKitchenWaitPointThenGoToKitchenWaitPoint()
    {
        SetInteractable(false);
        knife.SetActive(false);
        TurnToDirectionThenPerformAction(waitOutsideKitchenPoint, GoToKitchenWaitPoint);
    }

    /// <summary>
    /// Sets the board-game sequence and opens the first board-game talk on arrival.
    /// </summary>
    private void GoToKitchenWaitPoint()
    {
        cabinGameManager.CurrentSequence = SequenceType.PickingBoardGame;
        SetDestination(waitOutsideKitchenPoint, StartConvoGetBoardGamesFirstTime);
    }

    /// <summary>
    /// While a game is being picked, a throw resets the next entry to 2; in any other sequence the
    /// handler removes itself from the throw event.
    /// </summary>
    public void OnBoardGameThrown()
    {
        if (cabinGameManager.CurrentSequence == SequenceType.PickingBoardGame)
        {
            currentConvoIndex = 2;
        }
        else
        {
            cabinGameManager.inputManager.OnThrow -= OnBoardGameThrown;
        }
    }

    /// <summary>
    /// Games other than the two table games keep the character clickable. The bark waits until the
    /// player carries a game and their follow point is within 2 units, and only until the character
    /// has responded. For other games while standing, the next click gets a random entry from 3 to
    /// 6.
    /// </summary>
    public void SetBarkRespondToBoardGame(bool playerHasBoardGame, BoardGameType boardGameType)
    {
        currentBoardGameWithPlayer = boardGameType;
        if (boardGameType == BoardGameType.Ouija || boardGameType == BoardGameType.Jenga)
            SetInteractable(false);
        else
            SetInteractable(true);

        hasConvoStarted = false;
        convoBarkStartCondition = () =>
        {
            return !mikeHasRespondedToBoardGame & playerHasBoardGame &&
                   Vector3.Distance(playerFollowPoint.position, transform.position) <= 2f;
        };
        currentBarkFunction = RespondToBoardGame;

        if (currentBoardGameWithPlayer != BoardGameType.Empty &&
            !isSitting &&
            currentBoardGameWithPlayer != BoardGameType.Jenga &&
            currentBoardGameWithPlayer != BoardGameType.Ouija)
        {
            currentConvoIndex = UnityEngine.Random.Range(3, 7);
        }
    }

    /// <summary>
    /// Runs only while standing in the picking sequence with a game, and the branches are
    /// exclusive. GoingToPlayOuija opens 10; PlayingJenga opens 8 and raises OnJengaConvoComplete;
    /// any other game opens a random entry from 3 to 6.
    /// </summary>
    private void RespondToBoardGame()
    {
        if (currentBoardGameWithPlayer != BoardGameType.Empty && !isSitting && cabinGameManager.CurrentSequence == SequenceType.PickingBoardGame)
        {
            if (currentBoardGameWithPlayer == BoardGameType.Ouija)
            {
                cabinGameManager.CurrentSequence = SequenceType.GoingToPlayOuija;
                StartConvo(currentConvoKey, currentConvoVariable, 10);
            }

            if (currentBoardGameWithPlayer == BoardGameType.Jenga)
            {
                cabinGameManager.CurrentSequence = SequenceType.PlayingJenga;
                StartConvo(currentConvoKey, currentConvoVariable, 8);
                hasHadJengaConvo = true;
                OnJengaConvoComplete?.Invoke();
            }
            else if (currentBoardGameWithPlayer != BoardGameType.Jenga && currentBoardGameWithPlayer != BoardGameType.Ouija)
            {
                cabinGameManager.CurrentSequence = SequenceType.PickingBoardGame;
                StartConvo(currentConvoKey, currentConvoVariable, UnityEngine.Random.Range(3, 7));
            }

            hasConvoStarted = true;
        }
    }

    /// <summary>
    /// Starts the game music, stops the board-game bark from firing again and walks to the table.
    /// </summary>
    private void GoToDiningTable()
    {
        GenericAudioReferences.instance.jengaMusic.Play();
        StartCoroutine(FadeAudioSource.StartFade(GenericAudioReferences.instance.jengaMusic, 10f, 1f));
        GenericAudioReferences.instance.ReduceCabinAmbienceWhilePlayingJengaMusic();
        mikeHasRespondedToBoardGame = true;
        SetDestination(diningTablePoint, SitOnDiningTable);
    }

    /// <summary>
    /// Snaps into the chair, prepares entry 9 and waits 3 seconds before arming the ready bark.
    /// </summary>
    private void SitOnDiningTable()
    {
        sittingPlayerToLookAt = PlayerToLookAt.SittingDiningTablePlayer;
        ChangeState(State.SittingChairIdle);
        transform.SetPositionAndRotation(sitOnDiningTablePoint.position, sitOnDiningTablePoint.rotation);
        LookAtPlayer();
        currentConvoIndex = 9;
        SetInteractable(false);
        StartCoroutine(WheneverYouAreReadyAfterThreeSecondsCo());
    }

    public void TakeOutJengaBlock()
    {
        ChangeState(State.RemoveJengaBlock);
    }

    /// <summary>
    /// Stable tower: a praise animation and an entry from 31 to 38 at once. Fallen tower: a lose
    /// animation, then an entry from 39 to 43 after 1.5 s.
    /// </summary>
    public void RespondToTurnEnd(bool isTowerStable)
    {
        if (isTowerStable)
        {
            ReactToPlayerWinJengaMiniGame();
            StartConvo(currentConvoKey, currentConvoVariable, UnityEngine.Random.Range(31, 39));
        }
        else
        {
            ReactToLosingAndMakingTowerFall();
            StartCoroutine(StartConvoTowerFallBarkCo());
        }
    }

    /// <summary>
    /// Reactions only update the sitting clip, so a conversation started now keeps that clip, and
    /// EndConvo returns to the chair idle.
    /// </summary>
    private void ReactToLosingAndMakingTowerFall()
    {
        State[] jengaLoseStates = new State[]
        {
            State.SittingChairJengaLose1,
            State.SittingChairJengaLose2,
        };

        int randomIndex = UnityEngine.Random.Range(0, jengaLoseStates.Length);
        ChangeState(jengaLoseStates[randomIndex]);
    }

    /// <summary>
    /// Random.Range(0, 4) yields an index from 0 to 3, one of the four reactions.
    /// </summary>
    public void ReactToPlayerLoseJenga()
    {
        State[] jengaWinStates = new State[]
        {
            State.SittingChairJengaWin1,
            State.SittingChairJengaWin2,
            State.SittingChairJengaWin3,
            State.SittingChairJengaWin4,
        };

        int randomIndex = UnityEngine.Random.Range(0, jengaWinStates.Length);

        ChangeState(jengaWinStates[randomIndex]);
    }

    public void ReactToPlayerWinJengaMiniGame()
    {
        LookAwayFromPlayer();

        State[] jengaPraiseStates = new State[]
        {
            State.SittingChairJengaPraise1,
            State.SittingChairJengaPraise2,
            State.SittingChairJengaPraise3,
            State.SittingChairJengaPraise4,
            State.SittingChairJengaPraise5
        };

        int randomIndex = UnityEngine.Random.Range(0, jengaPraiseStates.Length);
        ChangeState(jengaPraiseStates[randomIndex]);
    }

    /// <summary>
    /// Fires once the player is seated again.
    /// </summary>
    public void SetBarkOnPlayerLoseJenga()
    {
        hasConvoStarted = false;
        convoBarkStartCondition = () => isPlayerSeated;
        currentBarkFunction = StartConvoJengaTowerFall;
    }

    public void SetBarkOnPlayerWinJengaMinigame()
    {
        hasConvoStarted = false;
        convoBarkStartCondition = () => isPlayerSeated;
        currentBarkFunction = StartConvoPlayerWinMinigame;
    }

    /// <summary>
    /// Ends the game music and, one second later, stands the character at the table point in Idle,
    /// which clears sitting.
    /// </summary>
    public void StandUpAfterBoardGameEnd()
    {
        OnJengaGameEnded?.Invoke();
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.jengaMusic, 10f, 0f));
        GenericAudioReferences.instance.IncreaseCabinAmbienceToNormal();
        StartCoroutine(SetBarkOnPlayerGetUpAfterPlayingJengaCo());
    }

    /// <summary>
    /// Two seconds later, arms the fun-game bark for when the player is no longer seated.
    /// </summary>
    public void SetBarkOnPlayerGetUpAfterPlayingJengaAfterTime()
    {
        StartCoroutine(SetBarkOnPlayerGetUpAfterPlayingJengaAfterTwoSecondsCo());
    }

    public void StartConvoFunGameJenga()
    {
        ChangeConvoType(ConversationType.BoardGameConvo);
        StartConvo(currentConvoKey, currentConvoVariable, 44);
        hasConvoStarted = true;
    }

    /// <summary>
    /// Also the resume function for the follow walk. Each call prepares entry 46, walks to the
    /// basement talk point and restarts the 2 s delay before follow checks.
    /// </summary>
    public void EndConvoGoToBasementConvoPoint()
    {
        mikeHasRespondedToBoardGame = true;
        EndConvo();
        OnMikeSaysFollowMe?.Invoke();
        currentConvoIndex = 46;
        GoToBasementConvoPoint();

        StartCoroutine(SetBarkBasementStartBarkAfterTime());
    }

    /// <summary>
    /// Faces the player and waits; movement resumes through currentContinueWalkingFunction once the
    /// player is within 3 units.
    /// </summary>
    public void EndConvoWaitForPlayer()
    {
        EndConvo();
        LookAtPlayer();
        ChangeState(State.WaitingForPlayer);
    }

    void GoToBasementConvoPoint()
    {
        SetDestination(basementConvoPoint, StartConvoBasementSpiders);
    }

    /// <summary>
    /// Not-following bark: opens 46, stops further checks and waits. When the player comes within 3
    /// units, EndConvoGoToBasementConvoPoint resumes the walk and re-enables the checks after 2 s.
    /// </summary>
    void StartConvoScaredAlready()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 46);
        isCheckingIfPlayerIsFollowing = false;
        currentContinueWalkingFunction = EndConvoGoToBasementConvoPoint;
        ChangeState(State.WaitingForPlayer);
        currentConvoIndex = 46;
    }

    /// <summary>
    /// The condition is the player being closer than 0.5 units.
    /// </summary>
    void SetBarkBasementSpiders()
    {
        hasConvoStarted = false;
        convoBarkStartCondition = () => Vector3.Distance(transform.position, playerTransform.position) < .5f;
        currentBarkFunction = StartConvoBasementSpiders;
    }

    public void StartConvoBasementSpiders()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 45);
    }

    /// <summary>
    /// Follow checks stop here. The table chain runs pickup, turn, walk to the ground seat, turn,
    /// place and sit, each step triggered by the previous step's arrival or timer.
    /// </summary>
    public void EndConvoGoToPickupTablePoint()
    {
        EndConvo();
        isCheckingIfPlayerIsFollowing = false;
        SetDestination(basementTablePickupPoint, PickUpTableAndTurnToPlaceTablePoint);
    }

    /// <summary>
    /// The bend animation plays now; the lift happens one second later in
    /// PlayPickUpSoundAfterKneelingAnim.
    /// </summary>
    void PickUpTableAndTurnToPlaceTablePoint()
    {
        ChangeState(State.BendingForPickup);
        StartCoroutine(PlayPickUpSoundAfterKneelingAnim());
    }

    private void GoToGroundSitPoint()
    {
        SetDestination(sitOnGroundPoint, TurnToTablePlacePoint);
    }

    void TurnToTablePlacePoint()
    {
        TurnToDirectionThenPerformAction(basementTablePlacePoint, PlaceTableAndSitDown);
    }

    /// <summary>
    /// Keeps its position but takes the seat's rotation, lowers the carry rig over 0.8 s and tweens
    /// the table into place (1.5 s to move, 0.2 s to rotate); the sit-down follows one second
    /// later.
    /// </summary>
    void PlaceTableAndSitDown()
    {
        transform.SetPositionAndRotation(transform.position, sitOnGroundPoint.rotation);
        sittingPlayerToLookAt = PlayerToLookAt.SittingBasementTablePlayer;
        StartCoroutine(RigUtility.UpdateHeadRig(tableHoldRig, 0, .8f));
        ouijaTable.SetParent(basementTablePlacePoint);
        ChangeState(State.BendingForPickup);

        ouijaTable.DOLocalMove(Vector3.zero, 1.5f);
        ouijaTable.DOLocalRotate(Vector3.zero, .2f);
        StartCoroutine(PlaceTableAndSitDownCo());
    }

    /// <summary>
    /// Direct sit, called only by TestingModeStartOnBasementTable; the normal chain sits in
    /// PlaceTableAndSitDownCo.
    /// </summary>
    void SitDownOnBasementTable()
    {
        ChangeState(State.SittingGroundIdle);
        transform.SetPositionAndRotation(sitOnGroundPoint.position, sitOnGroundPoint.rotation);
        LookAtPlayer();
    }

    /// <summary>
    /// The condition is just the lights being on, so it fires on the next frame if they already
    /// are.
    /// </summary>
    void SetBarkBasementTurnOffLights()
    {
        hasConvoStarted = false;
        convoBarkStartCondition = () => areBasementLightsOn;
        currentBarkFunction = StartConvoBasementTurnOffLights;
    }

    /// <summary>
    /// The next click gets 48, the second part of this talk.
    /// </summary>
    public void StartConvoBasementTurnOffLights()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 47);
        hasToldToTurnOffBasementLights = true;
        OnTurnOffLightsConvoStarted?.Invoke();
        currentConvoIndex = 48;
        hasConvoStarted = true;
    }

    public void StartConvoBasementTurnOffLightsNode2()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 48);
        hasToldToTurnOffBasementLights = true;
        currentConvoIndex = 48;
        OnTurnOffLightsConvoStarted?.Invoke();
    }

    /// <summary>
    /// Fires only when the player is seated, no talk is running and CanStartOuijaConvo has been set
    /// from outside.
    /// </summary>
    public void SetBarkDoYouKnowHowToOuija()
    {
        sittingPlayerToLookAt = PlayerToLookAt.SittingBasementTablePlayer;
        hasConvoStarted = false;
        convoBarkStartCondition = () => isPlayerSeated && currentState != State.InConversation && CanStartOuijaConvo;
        currentBarkFunction = StartConvoDoYouKnowHowToOuija;
    }

    public void StartConvoDoYouKnowHowToOuija()
    {
        Debug.Log("Starting ouija convo");
        SetInteractable(false);
        OnOuijaStartConvoStarted?.Invoke();
        StartConvo(currentConvoKey, currentConvoVariable, 49);
    }

    /// <summary>
    /// The flag makes the talk started 2 s later (entry 50) turn to the player and then begin the
    /// shake.
    /// </summary>
    public void StartConvoDontTakeHandsOffBoardAfterTime()
    {
        shouldEnablePerlinShakeOnStartConvo = true;
        SetInteractable(false);
        StartCoroutine(DontTakeHandsOffBoardAfterTwoSecondsCo());
    }

    /// <summary>
    /// Opens entry 51 two seconds later.
    /// </summary>
    public void StartConvoOuijaYouGoFirst()
    {
        SetInteractable(false);
        StartCoroutine(StartConvoOuijaWhoMoveItFirstCo());
        SetInteractable(false);
    }

    public void StartConvoOuijaAreYouMovingIt()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 52);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingBasementTable);
    }

    /// <summary>
    /// Two and a half seconds later, glances at a board point and opens 53 without turning to the
    /// player.
    /// </summary>
    public void StartConvoOuijaHowsLifeTreatingYou()
    {
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.SittingAtSittablePlace);
        StartCoroutine(StartConvoOuijaHowsLifeTreatingYouCo());
    }

    public void StartConvoOuijaPlayerAskQuestion()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 54);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingBasementTable);
    }

    public void StartConvoOuijaMyTurn()
    {
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.SittingAtSittablePlace);
        StartConvo(currentConvoKey, currentConvoVariable, 55);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingBasementTable);
    }

    public void StartConvoOuijaGiveUsSign()
    {
        StartCoroutine(StartConvoOuijaGiveUsSignCo());
    }

    /// <summary>
    /// After 0.2 s, the basement head rig and board rig fall to 0 and the sound rig rises to 1,
    /// each over 0.1 s, and the animator speed is set back to 1.
    /// </summary>
    public void LookAtThudSound()
    {
        ChangeState(State.SittingGroundIdle);
        StartCoroutine(LookAtThudSoundCo());
    }

    /// <summary>
    /// Order matters: StartConvo switches to InConversation and disables the agent, then Run and
    /// SetDestination re-enable it at run speed. EndConvo leaves Run alone, so the talk can end
    /// mid-escape. On arrival, normal speed returns, the character pants and becomes clickable for
    /// entry 58. The static local coroutine shows two localized subtitles, 4 s and 9 s after the
    /// start.
    /// </summary>
    public void StartConvoHolyCrapAndRunAway()
    {
        OnMikeSaysHolyCrapAndRunsAway?.Invoke();
        ouijaSequenceCompleted = true;
        SetIsSitting(false);
        ouijaRig.weight = 0;
        basementSoundRig.weight = 0;
        StartConvo(currentConvoKey, currentConvoVariable, 57);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingBasementTable);
        navMeshAgent.speed = mikeRunSpeed;
        ChangeState(State.Run);
        currentConvoIndex = 58;
        SetDestination(basementDoorPoint, () =>
        {
            navMeshAgent.speed = mikeNormalSpeed;
            Debug.Log("Current COnvo Index is " + currentConvoIndex);
            ChangeState(State.PantingIdle);
            OnMikeRunOutOfBasementAndStartPanting?.Invoke();
            SetInteractable(true);
        }, false, State.Run);

        StartCoroutine(AfterConvoHaveFun2BoardGame());

        static IEnumerator AfterConvoHaveFun2BoardGame()
        {
            yield return new WaitForSeconds(4f);
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "Ghosts"), 5f);
            yield return new WaitForSeconds(5f);
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "Uneasy"), 5f);
        }
    }

    /// <summary>
    /// Picks any clip from the array; an empty array throws, because Range(0, 0) returns 0.
    /// </summary>
    public void MakeRealizationSound()
    {
        audioSource.PlayOneShot(mikeRealizationSounds[UnityEngine.Random.Range(0, mikeRealizationSounds.Length)],
            mikeRealizeVolume);
    }

    #endregion

    #region Food Making/Cooking Related

    /// <summary>
    /// Sets the eating sequence and the cooking conversation before the oven chain: turn, walk,
    /// take out, carry to the place point, set down, fetch a plate, return and fill it.
    /// </summary>
    void TurnToOvenThenGoToOven()
    {
        cabinGameManager.CurrentSequence = SequenceType.Eating;
        ChangeConvoType(ConversationType.CookingAndEatingConvo);
        SetInteractable(false);
        TurnToDirectionThenPerformAction(takeOutCasserolePoint, GoToOvenThenTakeCasseroleOut);
    }

    void GoToOvenThenTakeCasseroleOut()
    {
        SetInteractable(false);
        SetDestination(takeOutCasserolePoint, TakeCasseroleOut);
    }

    void TakeCasseroleOut()
    {
        transform.SetPositionAndRotation(takeOutCasserolePoint.position, takeOutCasserolePoint.rotation);
        ChangeState(State.OpenOvenTakeCasserole);
    }

    /// <summary>
    /// Raises the carrying layer for the walk with the casserole.
    /// </summary>
    public void GoToCasserolePlacePoint()
    {
        animator.SetLayerWeight(casseroleUpperBodyMaskLayerInt, 1);
        SetDestination(placeCasserolePoint, TurnTowardsCasserolePlacePoint);
    }

    void TurnTowardsCasserolePlacePoint()
    {
        transform.SetPositionAndRotation(placeCasserolePoint.position, placeCasserolePoint.rotation);
        ChangeState(State.PlaceCasserole);
    }

    /// <summary>
    /// Lowers the carrying layer, puts the casserole on the counter and walks over for a plate.
    /// </summary>
    public void PlaceCasseroleAndPickupPlate()
    {
        OnMikeTakeOutCasseroleAndPlaceItOnCounter?.Invoke();
        animator.SetLayerWeight(casseroleUpperBodyMaskLayerInt, 0);
        casserole.PlaceCasseroleAtPlacePoint(casserolePlacePoint);
        // Activated after being positioned so it appears directly at the place point; on the counter
        // it can be served from again.
        casserole.gameObject.SetActive(true);
        casserole.PlayCasserolePlacedOnCounterSFX();
        SetDestination(platePickupPoint, PickupPlateThenRotateTowardsCasserole);
    }

    /// <summary>
    /// Rig weight 1 holds the plate, and SetPlateActive(0) shows only the first plate.
    /// </summary>
    void PickupPlateThenRotateTowardsCasserole()
    {
        standingPlateHoldRig.weight = 1;
        plateGenerator.PlayGetPlateSFX();
        SetPlateActive(0);
        TurnToDirectionThenPerformAction(takeOutCasserolePoint, GoToOvenThenTakePartOfCasserole);
    }

    void GoToOvenThenTakePartOfCasserole()
    {
        SetDestination(placeCasserolePoint, TakePartOfCasseroleInPlate);
    }

    /// <summary>
    /// Removes one fish from the dish and shows plate 1 with plate 0. If the player is in the
    /// kitchen, the eat bark waits for them there; otherwise the character turns, chases the follow
    /// point and opens entry 6 on reaching it.
    /// </summary>
    void TakePartOfCasseroleInPlate()
    {
        transform.SetPositionAndRotation(placeCasserolePoint.position, placeCasserolePoint.rotation);
        casserole.DisableIngredient(CasseroleRecipie.Fish2);
        SetPlateActive(1);
        OnTakeCasseroleFishInPlate?.Invoke();
        if (cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InKitchen)
            SetBarkTVandEat();
        else
        {
            SetInteractable(false);
            TurnToDirectionThenPerformAction(playerFollowPoint, GoToPlayerThenStartTVWhileEatConvo);
        }
    }

    void GoToPlayerThenStartTVWhileEatConvo()
    {
        SetInteractable(false);
        SetDestination(playerFollowPoint, StartConvoTVWhileEat, false, State.GoingToPlayer);
    }

    /// <summary>
    /// Passes interactable true so the player can click while the character walks to the sofa.
    /// </summary>
    public void GoToLivingRoomSofa()
    {
        SetDestination(livingRoomSofaPoint, SitOnSofa, true);
    }

    /// <summary>
    /// Parents the character to the sofa point so it follows that transform, and moves the two-hand
    /// hold point to its sitting position. Eating starts only if the player has fish and the TV is
    /// on; otherwise it waits for the TV event.
    /// </summary>
    void SitOnSofa()
    {
        if (!isTVOn)
        {
            sittingPlayerToLookAt = PlayerToLookAt.StandingPlayer;
            LookAtPlayer();
        }

        standingPlateHoldRig.weight = 0;
        ChangeState(State.SittingSofaIdle);
        doubleHandHoldPoint.SetPositionAndRotation(doubleHandHoldSitPosition.position,
            doubleHandHoldSitPosition.rotation);
        transform.parent = sitOnSofaPoint;
        transform.SetPositionAndRotation(sitOnSofaPoint.position, sitOnSofaPoint.rotation);
        sittingHeadRigDiningTable.weight = 0;
        interactableTV.SetCanBeTurnedOff(false, true);
        OnMikeSitOnSofaWhileEating?.Invoke();
        if (playerHasFish && isTVOn)
            PlayEatingSFX();
    }

    /// <summary>
    /// One second later, swaps the held plates for the plate on the table; after another second it
    /// calls SetMikePostEating.
    /// </summary>
    public void GetUpFromSofa()
    {
        StartCoroutine(PlateOnTableCo());
    }
    #endregion

    #region Animation/State Methods
    /// <summary>
    /// The single place where the animation changes. It re-enables the Animator at speed 1, which
    /// undoes a shake freeze (HandleStateUpdate freezes it again while the shake flag stays set),
    /// and crossfades with a transition of 5 percent of the target state's length.
    /// </summary>
    void ChangeState(State stateName)
    {
        animator.enabled = true;
        animator.speed = 1;
        currentState = stateName;
        float normalizedTime = .05f;
        switch (currentState)
        {
            // Standing and moving states clear sitting, which restores the capsule collider.
            case State.Idle:
            case State.WaitingForPlayer:
            case State.IsRotating:
                SetIsSitting(false);
                animator.CrossFade(idleAnimString, normalizedTime);
                break;
            case State.PantingIdle:
                SetIsSitting(false);
                animator.CrossFade(pantingIdleAnimString, normalizedTime);
                break;
            case State.GoingToWaypoint:
                SetIsSitting(false);
                animator.CrossFade(walkingAnimString, normalizedTime);
                break;
            case State.GoingToPlayer:
                SetIsSitting(false);
                navMeshAgent.enabled = true;
                animator.CrossFade(walkingAnimString, normalizedTime);
                break;
            case State.Run:
                SetIsSitting(false);
                animator.CrossFade(runAnimString, normalizedTime);
                break;
            // Kitchen task states leave the sitting flag as it was.
            case State.WashingFishes:
                animator.CrossFade(washingFishesString, normalizedTime);
                break;
            case State.GettingVeggiesOutOfTheFridge:
                animator.CrossFade(getBagFromFridgeAnimString, normalizedTime);
                break;
            case State.PlacingVeggiesOnTheCounter:
                animator.CrossFade(placeBagsAnimString, normalizedTime);
                break;
            case State.ChoppingVeggies:
                animator.CrossFade(choppingVeggiesAnimString, normalizedTime);
                break;
            case State.OpenOvenTakeCasserole:
                SetIsSitting(false);
                animator.CrossFade(openOvenTakeCasseroleAnimString, normalizedTime);
                break;
            case State.PlaceCasserole:
                SetIsSitting(false);
                animator.CrossFade(placeCasseroleAnimString, normalizedTime);
                break;
            // Replays the seat clip when sitting so a talk does not stand the character up; the
            // agent is disabled for the talk.
            case State.InConversation:
                String animationToPlay = isSitting ? currentSittingAnimString : idleAnimString;
                animator.CrossFade(animationToPlay, normalizedTime);
                navMeshAgent.enabled = false;
                break;
            case State.SittingSofaIdle:
                // The seat state is stored before SetIsSitting, because SetIsSitting picks the
                // collider from currentSittingState.
                currentSittingAnimString = sittingSofaIdleAnimString;
                currentSittingState = State.SittingSofaIdle;
                SetIsSitting(true);
                animator.CrossFade(sittingSofaIdleAnimString, normalizedTime);
                break;
            case State.SittingChairIdle:
                currentSittingAnimString = sittingChairIdleAnimString;
                currentSittingState = State.SittingChairIdle;
                SetIsSitting(true);
                animator.CrossFade(sittingChairIdleAnimString, normalizedTime);
                break;
            // Reaction states change the clip a talk would replay, but not currentSittingState.
            case State.SittingChairJengaLose1:
                currentSittingAnimString = sittingChairJengaLose1AnimString;
                animator.CrossFade(sittingChairJengaLose1AnimString, normalizedTime);
                break;
            case State.SittingChairJengaLose2:
                currentSittingAnimString = sittingChairJengaLose2AnimString;
                animator.CrossFade(sittingChairJengaLose2AnimString, normalizedTime);
                break;
            case State.SittingChairJengaWin1:
                currentSittingAnimString = sittingChairJengaWin1AnimString;
                animator.CrossFade(sittingChairJengaWin1AnimString, normalizedTime);
                break;
            case State.SittingChairJengaWin2:
                currentSittingAnimString = sittingChairJengaWin2AnimString;
                animator.CrossFade(sittingChairJengaWin2AnimString, normalizedTime);
                break;
            case State.SittingChairJengaWin3:
                currentSittingAnimString = sittingChairJengaWin3AnimString;
                animator.CrossFade(sittingChairJengaWin3AnimString, normalizedTime);
                break;
            case State.SittingChairJengaWin4:
                currentSittingAnimString = sittingChairJengaWin4AnimString;
                animator.CrossFade(sittingChairJengaWin4AnimString, normalizedTime);
                break;
            case State.RemoveJengaBlock:
                animator.CrossFade(removeJengaBlockAnimString, normalizedTime);
                break;
            // Sets sitting without recording a seat state, so a later EndConvo returns to the last
            // recorded seat.
            case State.Eating:
                SetIsSitting(true);
                animator.CrossFade(sittingEatingAnimString, normalizedTime);
                break;
            case State.SittingChairJengaPraise1:
                currentSittingAnimString = sittingChairJengaPraise1AnimString;
                animator.CrossFade(sittingChairJengaPraise1AnimString, normalizedTime);
                break;
            case State.SittingChairJengaPraise2:
                currentSittingAnimString = sittingChairJengaPraise2AnimString;
                animator.CrossFade(sittingChairJengaPraise2AnimString, normalizedTime);
                break;
            case State.SittingChairJengaPraise3:
                currentSittingAnimString = sittingChairJengaPraise3AnimString;
                animator.CrossFade(sittingChairJengaPraise3AnimString, normalizedTime);
                break;
            case State.SittingChairJengaPraise4:
                currentSittingAnimString = sittingChairJengaPraise4AnimString;
                animator.CrossFade(sittingChairJengaPraise4AnimString, normalizedTime);
                break;
            case State.SittingChairJengaPraise5:
                currentSittingAnimString = sittingChairJengaPraise5AnimString;
                animator.CrossFade(sittingChairJengaPraise5AnimString, normalizedTime);
                break;
            case State.SittingGroundIdle:
                SetIsSitting(true);
                currentSittingAnimString = sittingGroundIdleAnimString;
                currentSittingState = State.SittingGroundIdle;
                animator.CrossFade(sittingGroundIdleAnimString, normalizedTime);
                break;
            case State.SittingPlayingOuija:
                SetIsSitting(true);
                currentSittingAnimString = sittingPlayingOuijaAnimString;
                currentSittingState = State.SittingPlayingOuija;
                animator.CrossFade(sittingPlayingOuijaAnimString, normalizedTime);
                break;
            case State.BendingForPickup:
                animator.CrossFade(bendingForPickupAnimString, normalizedTime);
                break;
            // Every State member has a case, so this only catches values cast from outside the
            // enum.
            default:
                Debug.Log("Mike Change State Called with Wrong state " + stateName);
                break;
        }
    }

    void SetPerlinShakeActive(bool value)
    {
        // With the shake on, HandleStateUpdate turns the Animator off each frame; turning the
        // shake off turns the Animator back on at normal speed.
        animator.speed = value ? 0 : 1;
        applyingPerlinNoiseToAnimation = value;
        // Reference angles are taken from the bones' current pose, so the shake wobbles around
        // wherever the head and arms were when it was switched on or off.
        refAngleHead = headTransform.localEulerAngles;
        refAngleRightArm = rightArmTransform.localEulerAngles;
        refAngleLeftArm = leftArmTransform.localEulerAngles;
        if (!value)
        {
            animator.enabled = true;
            LookAwayFromPlayer();
        }
    }

    /// <summary>
    /// Each offset is an amplitude times a Perlin sample centred on zero: with amplitude 2 and a
    /// sample of 0.8, the bone turns 0.6 degrees past its reference. Time times frequency walks
    /// along one axis of the noise while the other coordinate stays at 1, so a higher frequency
    /// gives a faster wobble.
    /// </summary>
    private void ApplyPerlinNoiseToAnimation()
    {
        float noiseHeadX = amplitudeHeadX * (Mathf.PerlinNoise(Time.time * frequencyHeadX, 1) - .5f);
        float noiseHeadY = amplitudeHeadY * (Mathf.PerlinNoise(1, Time.time * frequencyHeadY) - .5f);
        float noiseHeadZ = amplitudeHeadY * (Mathf.PerlinNoise(1, Time.time * frequencyHeadY) - .5f);
        
        
        Vector3 resultantAngles = new Vector3(refAngleHead.x + noiseHeadX,
                                                       refAngleHead.y + noiseHeadY,
                                                       refAngleHead.z + noiseHeadZ);
        
        headTransform.localRotation = Quaternion.Euler(resultantAngles.x, resultantAngles.y, resultantAngles.z);


        float noiseArmX = amplitudeArmX * (Mathf.PerlinNoise(Time.time * frequencyArmX, 1) - .5f);
        float noiserightArmY = amplitudeArmY * (Mathf.PerlinNoise(1, Time.time * frequencyArmY) - .5f);
        float noiserightArmZ = amplitudeArmY * (Mathf.PerlinNoise(1, Time.time * frequencyArmY) - .5f);
        
        resultantAngles = new Vector3(refAngleRightArm.x + noiseArmX,
                                                       refAngleRightArm.y + noiserightArmY,
                                                       refAngleRightArm.z + noiserightArmZ);
        rightArmTransform.localRotation = Quaternion.Euler(resultantAngles.x, resultantAngles.y, resultantAngles.z);
        
        
        float noiseleftArmY = amplitudeArmY * (Mathf.PerlinNoise(1, Time.time * frequencyArmY) - .5f);
        float noiseleftArmZ = amplitudeArmY * (Mathf.PerlinNoise(1, Time.time * frequencyArmY) - .5f);
        
        resultantAngles = new Vector3(refAngleLeftArm.x + noiseArmX,
                                                       refAngleLeftArm.y + noiseleftArmY,
                                                       refAngleLeftArm.z + noiseleftArmZ);
        leftArmTransform.localRotation = Quaternion.Euler(resultantAngles.x, resultantAngles.y, resultantAngles.z);
    }

    #endregion

    #region Testing Methods
    /// <summary>
    /// Test start: places the character at the fishing area in Idle.
    /// </summary>
    public void TestingModeStartNearFishingArea()
    {
        ChangeState(State.Idle);
        transform.SetPositionAndRotation(startAtFishingAreaPoint.position, startAtFishingAreaPoint.localRotation);
    }

    /// <summary>
    /// Test start for washing: sets the bucket down in place and runs the wash end hook directly,
    /// then enables cooking and the icebox trigger.
    /// </summary>
    public void TestingModeStartInKitchen()
    {
        ChangeState(State.WashingFishes);
        transform.SetPositionAndRotation(fishWashPoint.position, fishWashPoint.localRotation);
        bucketTransform.SetParent(bucketDropPoint);
        bucketTransform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));

        EndConvoWashFishes();
        casserole.cookingStarted = true;
        casserole.marinade.cookingStarted = true;
        iceboxConvoTrigger.gameObject.SetActive(true);
    }

    /// <summary>
    /// Test start after the oven: switches to the board-game talk and sends the character to the
    /// kitchen wait point.
    /// </summary>
    public void TestingModeStartInKitchenAfterOvenStart()
    {
        ChangeState(State.Idle);
        ChangeConvoType(ConversationType.BoardGameConvo);
        transform.SetPositionAndRotation(veggieChopPoint.position, veggieChopPoint.localRotation);
        bucketTransform.SetParent(bucketDropPoint);
        bucketTransform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
        iceboxConvoTrigger.gameObject.SetActive(false);

        EndConvo();
        TurnToKitchenWaitPointThenGoToKitchenWaitPoint();
    }

    /// <summary>
    /// Calls TurnToOvenThenGoToOven after 6 s by name through MonoBehaviour.Invoke.
    /// </summary>
    public void TestingModeStartInKitchenAfterOvenComplete()
    {
        ChangeState(State.Idle);
        transform.SetPositionAndRotation(veggieChopPoint.position, veggieChopPoint.localRotation);
        bucketTransform.SetParent(bucketDropPoint);
        bucketTransform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
        iceboxConvoTrigger.gameObject.SetActive(false);

        EndConvo();
        SetInteractable(false);
        Invoke(nameof(TurnToOvenThenGoToOven), 6f);
        ChangeConvoType(ConversationType.CookingAndEatingConvo);
        SetIsSitting(true);
    }

    /// <summary>
    /// Sets the testing flag so a later Start keeps this setup, then sits at the dining table.
    /// </summary>
    public void TestingModeStartOnDiningTableAfterOvenStart()
    {
        isComingFromTestingState = true;
        ChangeConvoType(ConversationType.BoardGameConvo);
        transform.SetPositionAndRotation(sitOnDiningTablePoint.position, sitOnDiningTablePoint.rotation);

        EndConvo();
        SitOnDiningTable();
    }

    /// <summary>
    /// Seats both sides at the basement table, prepares entry 49 with the shake flag on and moves
    /// to the closer seat point.
    /// </summary>
    public void TestingModeStartOnBasementTable()
    {
        isComingFromTestingState = true;
        SetIsSitting(true);
        SetPlayerIsSeated(true);
        LookAtPlayer();
        ouijaTable.SetPositionAndRotation(basementTablePlacePoint.position, basementTablePlacePoint.rotation);
        SitDownOnBasementTable();
        sittingPlayerToLookAt = PlayerToLookAt.SittingBasementTablePlayer;
        currentConvoIndex = 49;
        shouldEnablePerlinShakeOnStartConvo = true;
        SetMikeTransformToCloserSitPoint();
    }
    #endregion

    #region Setters
    /// <summary>
    /// Moves the root object between Default and Ignore Raycast; default physics raycasts skip
    /// Ignore Raycast, and child objects keep their own layers.
    /// </summary>
    public void SetInteractable(bool value)
    {
        isInteractable = value;
        gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }

    /// <summary>
    /// Standing turns both seat colliders off and the capsule on. Sitting picks the collider from
    /// currentSittingState; any other seat state, such as SittingPlayingOuija, leaves the colliders
    /// as they were. On the sofa during eating with the TV on and fish, it also prepares entry 10.
    /// </summary>
    private void SetIsSitting(bool value)
    {
        isSitting = value;
        if (isSitting)
        {
            switch (currentSittingState)
            {
                case State.SittingSofaIdle:
                    sittingCollider.enabled = value;
                    capsuleCollider.enabled = !value;
                    if (cabinGameManager.CurrentSequence == SequenceType.Eating && isTVOn && playerHasFish)
                        currentConvoIndex = 10;

                    break;
                case State.SittingChairIdle:
                    sittingCollider.enabled = value;
                    capsuleCollider.enabled = !value;
                    break;
                case State.SittingGroundIdle:
                    sittingGroundCollider.enabled = value;
                    capsuleCollider.enabled = !value;
                    break;
            }
        }
        else
        {
            sittingCollider.enabled = false;
            sittingGroundCollider.enabled = false;
            capsuleCollider.enabled = true;
        }
    }

    /// <summary>
    /// Board-play state, with the hands rig at full weight.
    /// </summary>
    public void SetOuijaRigActive()
    {
        ChangeState(State.SittingPlayingOuija);
        ouijaRig.weight = 1;
    }

    public void SetMikeTransformToCloserSitPoint()
    {
        transform.SetPositionAndRotation(sitOnGroundMoveCloserPoint.position, sitOnGroundMoveCloserPoint.rotation);
    }

    /// <summary>
    /// Until the run-away starts: lights on gives 49; lights off gives 47 and makes the character
    /// unclickable.
    /// </summary>
    public void SetBasementLightOn(bool value)
    {
        areBasementLightsOn = value;
        if (!ouijaSequenceCompleted)
        {
            currentConvoIndex = areBasementLightsOn ? 49 : 47;
            if (!areBasementLightsOn)
                SetInteractable(false);
        }
    }

    /// <summary>
    /// The food light and clickability follow the seat flag, with two overrides: on the dining
    /// chair during eating the character is always clickable with entry 10, and on the ground seat
    /// the flag is applied again. Standing up waits 2 s before LookAtPlayer, which then picks the
    /// standing head rig.
    /// </summary>
    public void SetPlayerIsSeated(bool value)
    {
        isPlayerSeated = value;
        foodLight.SetActive(value);
        SetInteractable(value);
        if (currentState == State.SittingChairIdle && cabinGameManager.CurrentSequence == SequenceType.Eating)
        {
            SetInteractable(true);
            ChangeConvoType(ConversationType.CookingAndEatingConvo);
            currentConvoIndex = 10;
        }

        if (currentState == State.SittingGroundIdle)
            SetInteractable(value);

        if (!value)
        {
            StartCoroutine(SetLookAwayFromTableCo());
        }
        else
            LookAtPlayer();
    }

    public void SetPlayerHasFinishedEating(bool value)
    {
        hasPlayerFinishedEating = value;
    }

    public void SetPlayerTransform(Transform playerTransform)
    {
        this.playerTransform = playerTransform;
    }

    public void SetConvoIndexToJengaConvo()
    {
        currentConvoIndex = 9;
    }

    /// <summary>
    /// Also sets the shake flag, so the next talk begins with the shake.
    /// </summary>
    public void SetConvoIndexToOuijaConvo()
    {
        currentConvoIndex = 49;
        shouldEnablePerlinShakeOnStartConvo = true;
    }
    #endregion

    #region Event Subscribers
    public void OnCasserolePlacedInOven()
    {
        SetInteractable(false);
        ChangeConvoType(ConversationType.BoardGameConvo);
    }
    #endregion

    #region Look At Stuff
    /// <summary>
    /// The target depends on whether the player is seated: a standing player uses headRig, a seated
    /// one uses the rig for sittingPlayerToLookAt, and the other head rigs go to 0. A plain
    /// LookAtPlayer() call binds to this overload, because C# prefers the candidate without
    /// optional parameters.
    /// </summary>
    public void LookAtPlayer()
    {
        switch (isPlayerSeated ? sittingPlayerToLookAt : PlayerToLookAt.StandingPlayer)
        {
            case PlayerToLookAt.StandingPlayer:
                StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1, 1));
                StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigDiningTable, 0, 1));
                if (sittingHeadRigBasementTable != null)
                    StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigBasementTable, 0, 1));
                break;
            case PlayerToLookAt.SittingDiningTablePlayer:
                Debug.Log("Look At Player Called with sitting Dining Table");
                StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, 1));
                if (sittingHeadRigBasementTable != null)
                    StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigBasementTable, 0, 1));
                StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigDiningTable, 1, 1));
                break;
            case PlayerToLookAt.SittingBasementTablePlayer:
                StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, 1));
                StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigDiningTable, 0, 1));
                if (sittingHeadRigBasementTable != null)
                    StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigBasementTable, 1, 1));
                break;
        }
    }

    /// <summary>
    /// Runs the look-at, then calls onComplete after a fixed 1 s.
    /// </summary>
    public void LookAtPlayer(Action onComplete = null)
    {
        LookAtPlayer();
        StartCoroutine(LookAtPlayerCo());

        IEnumerator LookAtPlayerCo()
        {
            yield return new WaitForSeconds(1f);
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// LookAwayFromPlayer() binds to the parameterless overload below; this one takes a custom
    /// duration, such as the 0.4 s in EndConvoSetMikeInteractable.
    /// </summary>
    public void LookAwayFromPlayer(float turnDuration = 1f)
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, turnDuration));
        StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigDiningTable, 0, turnDuration));
        if (sittingHeadRigBasementTable != null)
            StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigBasementTable, 0, turnDuration));
    }

    public void LookAwayFromPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, 1));
        StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigDiningTable, 0, 1));
        if (sittingHeadRigBasementTable != null)
            StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigBasementTable, 0, 1));
    }

    /// <summary>
    /// Needs at least two entries in ouijaLookAtRigs.
    /// </summary>
    public void LookAwayFromOuijaPoints()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(ouijaLookAtRigs[0], 0, 0.3f));
        StartCoroutine(RigUtility.UpdateHeadRig(ouijaLookAtRigs[1], 0, 0.3f));
    }

    public void LookAwayFromPlayerThenPerformAction(Action onComplete = null)
    {
        LookAwayFromPlayer();
        StartCoroutine(LookAwayFromPlayerThenPerformActionCo());

        IEnumerator LookAwayFromPlayerThenPerformActionCo()
        {
            yield return new WaitForSeconds(1f);
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// The head rigs drop over half the duration while a random board rig rises over the full
    /// duration; with 0.4 that is 0.2 s and 0.4 s. The callback always waits a fixed 1 s.
    /// </summary>
    private void LookAtRandomOuijaPoint(float turnDuration, Action onComplete = null)
    {
        LookAwayFromPlayer(turnDuration / 2f);
        int ouijaRigIndex = UnityEngine.Random.Range(0, ouijaLookAtRigs.Length);
        StartCoroutine(RigUtility.UpdateHeadRig(ouijaLookAtRigs[ouijaRigIndex], 1f, turnDuration));
        StartCoroutine(LookAtRandomOuijaPointCo());

        IEnumerator LookAtRandomOuijaPointCo()
        {
            yield return new WaitForSeconds(1f);
            onComplete?.Invoke();
        }
    }
    #endregion

    #region Sound Methods
    /// <summary>
    /// Switches to the eating pose and starts the bite loop, which ends on its own once the player
    /// has finished.
    /// </summary>
    public void PlayEatingSFX()
    {
        ChangeState(State.Eating);
        StartCoroutine(PlayEatingSoundForSecondsCo());
    }

    /// <summary>
    /// Loops the tap clip until PlayWaterPourEndSFX stops it.
    /// </summary>
    public void PlayWaterPourSFX()
    {
        waterTapAudioSource.clip = waterTapLoopSFX;
        waterTapAudioSource.loop = true;
        waterTapAudioSource.Play();
    }

    public void PlayWaterPourEndSFX()
    {
        waterTapAudioSource.Stop();
        waterTapAudioSource.loop = false;
        waterTapAudioSource.PlayOneShot(waterTapEndSFX);
    }

    /// <summary>
    /// Sets the shared source's volume, which also scales later one-shots played on it.
    /// </summary>
    void PlayVeggieChoppingSFX()
    {
        audioSource.loop = true;
        audioSource.clip = veggieChoppingSFX;
        audioSource.volume = veggieChoppingSFXVolume;
        audioSource.Play();
    }

    public void StopAudioSource()
    {
        audioSource.Stop();
    }
    #endregion

    #region Coroutine Methods
    /// <summary>
    /// Half-second delay after the bucket is in hand before walking.
    /// </summary>
    IEnumerator PickupBucketGoToKitchenCo()
    {
        yield return new WaitForSeconds(.5f);

        SetDestination(fishWashPoint, DropBucket);
    }

    /// <summary>
    /// Ten seconds after the TV comes on, arms the seat-or-hurry bark for the living room.
    /// </summary>
    IEnumerator HaveASeatOrHurryUpAfter10SecondsCo()
    {
        yield return new WaitForSeconds(10f);
        hasConvoStarted = false;
        convoBarkStartCondition =
            () => cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InLivingRoom;
        currentBarkFunction = StartConvoHaveASeatOrHurryUp;
    }

    IEnumerator HurryUpAfterThreeSecondsCo()
    {
        yield return new WaitForSeconds(3f);

        hasConvoStarted = false;
        convoBarkStartCondition =
            () => cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InKitchen;
        currentBarkFunction = StartConvoAddVeggies;
    }

    IEnumerator WannaTurnOnTVAfter10SecondsCo()
    {
        yield return new WaitForSeconds(10f);

        hasConvoStarted = false;
        convoBarkStartCondition =
            () => cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InLivingRoom;
        currentBarkFunction = StartConvoWannaTurnOnTV;
    }

    IEnumerator HurryUpAfter10SecondsCo()
    {
        yield return new WaitForSeconds(10f);
        hasConvoStarted = false;
        convoBarkStartCondition =
            () => cabinGameManager.CurrentPlayerPositionInHouse == PlayerPositionInHouse.InLivingRoom;
        currentBarkFunction = StartConvoHurryUp;
    }

    IEnumerator WheneverYouAreReadyAfterThreeSecondsCo()
    {
        yield return new WaitForSeconds(3f);
        hasConvoStarted = false;
        convoBarkStartCondition =
            () => isPlayerSeated && currentState != State.InConversation && CanStartJengaConvo;
        currentBarkFunction = StartConvoWheneverYouAreReady;
    }

    /// <summary>
    /// Random.Range(39, 44) gives 39 to 43; the next click gets 41 regardless.
    /// </summary>
    IEnumerator StartConvoTowerFallBarkCo()
    {
        yield return new WaitForSeconds(1.5f);
        StartConvo(currentConvoKey, currentConvoVariable,
            UnityEngine.Random.Range(39, 44));
        currentConvoIndex = 41;
    }

    IEnumerator SetBarkOnPlayerGetUpAfterPlayingJengaCo()
    {
        yield return new WaitForSeconds(1f);
        transform.SetPositionAndRotation(diningTablePoint.position, diningTablePoint.rotation);
        ChangeState(State.Idle);
    }

    IEnumerator SetBarkOnPlayerGetUpAfterPlayingJengaAfterTwoSecondsCo()
    {
        yield return new WaitForSeconds(2f);
        hasConvoStarted = false;
        convoBarkStartCondition = () => !isPlayerSeated;
        currentBarkFunction = StartConvoFunGameJenga;
    }

    /// <summary>
    /// Follow checks start after 2 s, and the ambient piano plays 2 s after that; each resume of
    /// the walk runs this again.
    /// </summary>
    IEnumerator SetBarkBasementStartBarkAfterTime()
    {
        yield return new WaitForSeconds(2f);
        isCheckingIfPlayerIsFollowing = true;
        currentPlayerNotFollowingBarkFunction = StartConvoScaredAlready;
        yield return new WaitForSeconds(2f);
        GenericAudioReferences.instance.ouijaAmbientPiano.Play();
    }

    /// <summary>
    /// One second in, the table rig rises, the lift sound plays, and the table is reparented to the
    /// hand point and tweened onto it over 0.8 s. After one more second, the turn toward the place
    /// point begins.
    /// </summary>
    IEnumerator PlayPickUpSoundAfterKneelingAnim()
    {
        yield return new WaitForSeconds(1);
        StartCoroutine(RigUtility.UpdateHeadRig(tableHoldRig, 1, 1));
        audioSource.PlayOneShot(pickUpTableSFX, pickUpTableSFXVolume);
        ouijaTable.SetParent(ouijaTableHandHoldPoint);
            
        ouijaTable.DOLocalMove(Vector3.zero, .8f);
        ouijaTable.DOLocalRotate(Vector3.zero, .8f);
        yield return new WaitForSeconds(1);
        TurnToDirectionThenPerformAction(basementTablePlacePoint, GoToGroundSitPoint);
    }

    /// <summary>
    /// One second after the place tween starts: sound, event, and the character sits on the ground.
    /// With the lights on, the turn-off bark is armed and fires on the next frame.
    /// </summary>
    IEnumerator PlaceTableAndSitDownCo()
    {
        yield return new WaitForSeconds(1);
        audioSource.PlayOneShot(placeTableSFX, placeTableSFXVolume);
        OnPlaceBasementTable?.Invoke();
        ChangeState(State.SittingGroundIdle);
        transform.SetPositionAndRotation(sitOnGroundPoint.position, sitOnGroundPoint.rotation);
        if (areBasementLightsOn)
        {
            SetBarkBasementTurnOffLights();
            SetInteractable(true);
        }
        else
        {
            SetInteractable(false);
        }

        isCheckingIfPlayerIsFollowing = false;
        LookAtPlayer();
    }

    /// <summary>
    /// Opens entry 50; the flag set by the caller makes StartConvo add the look-at and the shake.
    /// </summary>
    IEnumerator DontTakeHandsOffBoardAfterTwoSecondsCo()
    {
        yield return new WaitForSeconds(2f);
        StartConvo(currentConvoKey, currentConvoVariable, 50);
        SetInteractable(false);
    }

    IEnumerator StartConvoOuijaWhoMoveItFirstCo()
    {
        yield return new WaitForSeconds(2f);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.SittingAtSittablePlace);
        StartConvo(currentConvoKey, currentConvoVariable, 51);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingBasementTable);
    }

    IEnumerator StartConvoOuijaHowsLifeTreatingYouCo()
    {
        yield return new WaitForSeconds(2.5f);
        LookAtRandomOuijaPoint(.4f);
        StartConvo(currentConvoKey, currentConvoVariable, 53, false, false);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingBasementTable);
    }

    IEnumerator StartConvoOuijaGiveUsSignCo()
    {
        yield return new WaitForSeconds(2.5f);
        LookAtRandomOuijaPoint(.4f);
        StartConvo(currentConvoKey, currentConvoVariable, 56, false, false);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingBasementTable);
    }

    IEnumerator LookAtThudSoundCo()
    {
        yield return new WaitForSeconds(.2f);
        StartCoroutine(RigUtility.UpdateHeadRig(sittingHeadRigBasementTable, 0, .1f));
        StartCoroutine(RigUtility.UpdateHeadRig(ouijaRig, 0, .1f));
        StartCoroutine(RigUtility.UpdateHeadRig(basementSoundRig, 1, .1f));
        animator.speed = 1;
    }

    IEnumerator PlateOnTableCo()
    {
        yield return new WaitForSeconds(1);
        DisableAllPlates();
        mikePlateOnTable.SetActive(true);
        plateOnTable.Play();
        yield return new WaitForSeconds(1);
        cabinGameManager.SetMikePostEating();
    }

    IEnumerator SetLookAwayFromTableCo()
    {
        yield return new WaitForSeconds(2f);
        LookAtPlayer();
    }

    /// <summary>
    /// Plays a bite every eatingSoundsInterval seconds unless the EATING_SOUNDS preference holds a
    /// value other than 1 (it defaults to 1). Finishing is only noticed after a wait: with a 14 s
    /// interval and the player finishing at 20 s, bites play at 0 s and 14 s and the loop ends at
    /// 28 s. It then sits idle on the sofa and shows the last plate.
    /// </summary>
    IEnumerator PlayEatingSoundForSecondsCo()
    {
        while (!hasPlayerFinishedEating)
        {
            if (PlayerPrefs.GetInt(PlayerPrefKeys.EATING_SOUNDS, 1) == 1)
            {
                audioSource.PlayOneShot(eatingSound, eatingSoundVolume);
                audioSource.volume = eatingSoundVolume;
            }

            yield return new WaitForSeconds(eatingSoundsInterval);
        }

        ChangeState(State.SittingSofaIdle);
        SetPlateActive(plates.Length - 1);
        audioSource.Stop();
    }
    #endregion
}
