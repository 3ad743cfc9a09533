/*
 * Drives the companion character Mike through a scripted cabin story as a per-frame state machine.
 * Update calls HandleStateUpdate, which branches on the State field to steer a NavMeshAgent toward
 * waypoints, the player or the host, and switches to a new state on arrival. Public methods called
 * by other game objects set a state and a destination through SetDestination or
 * SetDestinationFishing, which store navTarget and lookPos for the arrival checks to read. Talks
 * are requested through CabinGameManager, and PlayerTalkToMike picks a Dialogue System
 * conversation and index from the current state and a set of one-shot flags. EndConvo resumes any
 * errand a talk interrupted. Head, hand and carry poses are blended through Animation Rigging
 * weights, carried objects are reparented under hand holders, and the Testing coroutines jump to
 * later story points by setting the same flags.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using PixelCrushers.DialogueSystem;
using Random = UnityEngine.Random;

/// <summary>
/// Lives on the character object next to an Animator and a NavMeshAgent, which Awake fetches with
/// GetComponent. Iinteractable lets a player click reach Clicked.
/// </summary>
public class MikeCabin : MonoBehaviour, Iinteractable
{
    /// <summary>
    /// The glance loop started here runs immediately up to its first wait. That part touches only
    /// headRig and cabinGameManager, not the animator or agent fetched on the next lines, so
    /// starting it first does not read unset references.
    /// </summary>
    private void Awake()
    {
        sittingPos = transform.position;
        LookAtPlayerPeriodicallyWhileInTruck();
        animator  = GetComponent<Animator>();
        navAgent = GetComponent<NavMeshAgent>();
    }

    private void Start()
    {
        // Point the head aim at the first-person face target when one is assigned.
        var objectArray = aimConstraint.data.sourceObjects;;
        if (fpsFaceObject != null)
        {
            objectArray.SetTransform(0, fpsFaceObject.transform);
            // sourceObjects hands back a copy of the weighted source array, so the edited array
            // has to be assigned back before the constraint sees the new target.
            aimConstraint.data.sourceObjects = objectArray;
        }

        path = new NavMeshPath();
    }

    /// <summary>
    /// All per-frame behaviour lives in HandleStateUpdate. Coroutines started elsewhere run
    /// alongside it and may change state between frames.
    /// </summary>
    private void Update()
    {
        HandleStateUpdate();
    }

    /// <summary>
    /// States of the story machine. HandleStateUpdate and PlayerTalkToMike branch on the current
    /// value. None is the empty value of previousState, meaning no interrupted errand is waiting to
    /// be resumed.
    /// </summary>
    public enum State
    {
        None,
        IdleStanding,
        SittingInTruck,
        GotToPlayer,
        GotToPlayerCabin,
        WaitForPlayer,
        WaitForPlayerCabin,
        GettingCooler,
        GoToMainDoor,
        PutDownCooler,
        GoToToiler,
        GoToSuitcase,
        PickingUpSuitcase,
        TakeSuitcaseUpstairs,
        GotToHost,
        WaitForPlayerTour,
        WaitForHost,
        GoToWindow,
        GoToWindowWait,
        GoToBalcony,
        GoToBalconyWait,
        GoToBasement,
        GoToBasementWait,
        GoToTv,
        TurningOnTv,
        GoToCouch,
        SittingOnCouch,
        GoToAfterShowerPoint,
        AtAfterShowerPoint,
        FishingGoingToNextPoint,
        FishingWaitForPlayer,
        FishingTalking,
        FishingReachedNextPoint,
        LookingInLight,
        PickingUpBucket,
        PuttingDownBucket,
        SittingInFishingChair,
        GoToPlayerAfterShowerPoint
    }

    /// <summary>
    /// Starts in the truck, so the first frames run the parked-idle check in the SittingInTruck
    /// branch until HarperGotOut changes the state.
    /// </summary>
    public State state = State.SittingInTruck;


    [SerializeField] private float defaultStepInterval = .5f;
    /// <summary>
    /// Footstep interval set every frame while walking a fishing leg. At .35 against the default
    /// .5, steps come more often on those legs.
    /// </summary>
    [SerializeField] private float fishingWalkStepInterval = .35f;
    private int maxAnimations = 2;
    /// <summary>
    /// Delay in seconds before Mike follows again once the player steps away. The follow branches
    /// reload currentWalkTimer with this value on every frame the player stays close, so the
    /// countdown only starts once the player leaves the stop radius.
    /// </summary>
    public float intervalBeforeWalk = 1f;

    
    #region Componenent References

    [Header("Component References")]
    [SerializeField] private Animator animator;
    /// <summary>
    /// Hub for the player's position, the talk flags, the UI and the house and truck managers.
    /// Nearly every branch of HandleStateUpdate and PlayerTalkToMike reads through it, so it must
    /// be assigned before the first Update.
    /// </summary>
    [SerializeField] private CabinGameManager cabinGameManager;

    /// <summary>
    /// Aim target the head constraint uses once the player is on foot. It is written into source
    /// slot 0 in Start, in both paths of HarperGotOut and in the Testing routines.
    /// </summary>
    [SerializeField] private GameObject fpsFaceObject;
    [SerializeField] private GameObject carFaceObject;

    public enum MikeConvoState
    {
        FirstConvo,
    }

    /// <summary>
    /// Errand saved when a talk interrupts GoToMainDoor, GettingCooler or PutDownCooler. EndConvo
    /// restarts that errand and then resets this field to None, so the errand is restarted only
    /// once.
    /// </summary>
    public State previousState;
    public MikeConvoState currentConvo;
    #endregion
    
    #region Core
    [Header("Core")]
    [SerializeField] private Rig headRig;

    /// <summary>
    /// Talk colliders are swapped as the scene changes. On exiting the truck the truck collider
    /// gives way to the walking one, seating on the couch swaps walking for couch, and the fishing
    /// setup swaps back to walking.
    /// </summary>
    [SerializeField] private BoxCollider truckTalkCollider;
    [SerializeField] private BoxCollider couchTalkCollider;
    [SerializeField] private CapsuleCollider walkingTalkCollider;

    public FootstepSystem footstepSystem;
    private NavMeshAgent navAgent;
    private bool go = false;
    private bool moving = false;
    /// <summary>
    /// Point the IdleStanding branch and some fishing branches turn toward each frame.
    /// SetDestination sets it one unit ahead of the waypoint, and most talk branches overwrite it
    /// with the player's position.
    /// </summary>
    private Vector3 lookPos;
    /// <summary>
    /// World position of the last waypoint handed to the agent. Every arrival test compares Mike's
    /// position with this value, not with the agent's own remaining distance, so it must be set
    /// before a state that tests arrival starts.
    /// </summary>
    private Vector3 navTarget;
    /// <summary>
    /// True while Mike stands beside whoever he follows. It gates the self-started talks, and
    /// clearing it on leaving switches him back to a walking state exactly once.
    /// </summary>
    [HideInInspector] public bool reachedPos = false;

    /// <summary>
    /// Offset and rotation of the cooler relative to coolerholdingParent. They only make sense
    /// after the cooler has been reparented to that holder.
    /// </summary>
    private Vector3 coolerHoldingPosition = new Vector3(-0.039008442f, 0.084896915f, 0.15898494f);
    private Vector3 coolerHoldingRotation = new Vector3(0f, -90f, 0f);
    
    /// <summary>
    /// Ends the MikeNaturalLookAtPlayer loop once it is set false. The loop tests it only at the
    /// top of each cycle, so a cycle already under way still runs to its end.
    /// </summary>
    [HideInInspector] public bool canLookAtPlayerPeriodically = true;
    #endregion

    #region Driving Things
    [Header("Driving Things")]
    [SerializeField] private GameObject exitObject;
    /// <summary>
    /// Latch for self-started talks in the follow modes. It is set when HandleStateUpdate calls
    /// MikeTalks, so the same talk does not repeat while he keeps standing there. It is cleared by
    /// most PlayerTalkToMike branches and on each arrival in the cabin and host follows.
    /// </summary>
    [HideInInspector] public bool mikeLostTruck = false;
    /// <summary>
    /// Set by the truck, standing and errand branches of PlayerTalkToMike and cleared in EndConvo.
    /// While it is set, errand walks keep turning toward the player and Clicked does not start
    /// another talk.
    /// </summary>
    private bool talkingToMike = false;
    [SerializeField] private MultiAimConstraint aimConstraint;
    [SerializeField] private RigBuilder rigBuilder;
    /// <summary>
    /// Turn flag shared by the three follow branches. It keeps Mike rotating across frames between
    /// the start and stop dot thresholds.
    /// </summary>
    [HideInInspector] private bool rotateToPlayer = false;
    /// <summary>
    /// Seat transform Mike is snapped to in HarperGotIn.
    /// </summary>
    [SerializeField] Transform sittingPlayer;
    /// <summary>
    /// Countdown shared by all three follow modes. Following resumes when it is zero or below, and
    /// the cabin mode reloads it to 2 after each re-path.
    /// </summary>
    public float currentWalkTimer = 0f;

    private Vector3 sittingPos;

    //Dialogue
    private const string mikeCabinConvoDatabase = "Mike Cabin Conversations";
    private const string mikeCabinVariableIndex = "MikeCabinConvoIndex";
    private const string mikeOneLinerConvoDatabase = "Mike Tour One Liners";
    private const string mikeOneLinerVariableIndex = "MikeTourIndex";
    /// <summary>
    /// With Random.Range(4, 5 + 1), the exclusive integer upper bound means the truck talks pick
    /// index 4 or 5.
    /// </summary>
    private const int mikeFirstRandomConvoIndexInTruck = 4;
    private const int mikeSecondRandomConvoIndexInTruck = 5;
    /// <summary>
    /// Index used in a Mike-started truck talk when the player tried to cross the map edge.
    /// </summary>
    private const int mikeWorriesAboutGettingLost = 6;

    /// <summary>
    /// Seconds spent parked and stopped without a driving talk under way. It is reset to 0 each
    /// time Mike starts one, so idle talks come every 8 seconds.
    /// </summary>
    private float waitingAtParkingTimer = 0f;
    private bool waitingInTruck = false;
    #endregion

    #region Walking To Cabin

    [Header("Walking To Cabin")]
    [SerializeField] private Transform waypointTrunk;
    
    private bool coolderInHand = false;
    [SerializeField] private Transform cooler;
    [SerializeField] private Rig leftRigCooler;
    [SerializeField] private Rig rightRigCooler;
    [SerializeField] private Transform coolerholdingParent;
    /// <summary>
    /// Cooler component that receives the Rigidbody added at pickup. It is told to PutDown on
    /// release and only enabled after Mike has walked off.
    /// </summary>
    [SerializeField] private MiniCooler minicooler;
    /// <summary>
    /// True from pickup until put-down. It drives the porch check in the cabin follow and selects
    /// the cooler lines in the IdleStanding talk branch.
    /// </summary>
    [SerializeField] private bool isHoldingCooler = false;
    [SerializeField] private Transform waypointOutsideMainDoor;
    [SerializeField] private Transform lookAtOutsideMainDoor;
    [SerializeField] private Transform waypointPutDownCooler;
    [SerializeField] private Transform lookAtPutDownCooler;
    /// <summary>
    /// Holder in the house the cooler is reparented to at zero local offset and rotation.
    /// </summary>
    [SerializeField] private Transform coolerHouseParent;
    /// <summary>
    /// Set half a second after the cooler is in Mike's hands, just before he heads for the door.
    /// </summary>
    [HideInInspector] public bool pickedUpCooler = false;
    /// <summary>
    /// Set on arrival outside the main door. The second lost-truck talk and the porch suitcase
    /// prompt both wait for it.
    /// </summary>
    [HideInInspector] public bool reachedMaindoor = false;
    /// <summary>
    /// Set on every frame of the GettingCooler state.
    /// </summary>
    [HideInInspector] public bool leftTruck = false;
    [HideInInspector] private bool stockFridgeConversationDone = false;
    /// <summary>
    /// Set in HarperGotOut. The first arrival beside the player afterwards clears it and re-arms
    /// the lost-truck latch.
    /// </summary>
    [HideInInspector] private bool gotOutOfTruck = false;
    /// <summary>
    /// Set when Mike walks in to put the cooler down. It stops the porch suitcase prompt in the
    /// IdleStanding branch.
    /// </summary>
    [HideInInspector] private bool enteredHouse = false;
    /// <summary>
    /// Set when a suitcase line plays, or when the player is already holding the suitcase at the
    /// porch.
    /// </summary>
    [HideInInspector] public bool suitcaseDialogueDone = false;
    [HideInInspector] private bool postWashroomDialogueDone = false;

    #endregion
    #region Toilet

    [Header("Toilet")]
    [SerializeField] private Transform waypointInsideToilet;
    /// <summary>
    /// Turned on in GotToMainDoor and off again once Mike reaches the toilet waypoint.
    /// </summary>
    [SerializeField] public GameObject colliderToilet;


    #endregion
    #region Walking Upstairs

    [Header("Walking Upstairs")]
    float timerSuitcase = 0;
    [SerializeField] private Rig rightRigSuitcase;
    [SerializeField] private Transform suitcaseholdingParent;
    /// <summary>
    /// Offset and rotation of the suitcase under suitcaseholdingParent, applied after reparenting.
    /// </summary>
    private Vector3 suitcaseHoldingPosition = new Vector3(0.343f, -0.31f, 0.04f);
    private Vector3 suitcaseHoldingRotation = new Vector3(-92.153f, -26.01801f, -61.56799f);
    /// <summary>
    /// True while the suitcase is in hand. TeleportToPostPeeingPoint checks it before hiding the
    /// suitcase.
    /// </summary>
    [SerializeField] private bool isHoldingSuitcase = false;
    [SerializeField] private Transform waypointUpstairs;

    #endregion
    

    private NavMeshPath path;

    #region Mike Tour
    [Header("Mike Tour")]
    [SerializeField] private Transform waypointPostPee;
    /// <summary>
    /// Extra aim rigs blended by LookAtHost, LookAtBasementDoor and LookReset. Each blend coroutine
    /// drives only the rig passed to it.
    /// </summary>
    public Rig headRigHost;
    public Rig headRigBasement;
    /// <summary>
    /// When true, the IdleStanding branch stops turning toward lookPos. PauseTurning sets it, and
    /// reaching the main door or StopMoving clears it.
    /// </summary>
    [SerializeField] private bool pauseTurning;
    [HideInInspector] public bool doDialogueAfterPeeing = false;

    #endregion

    #region Host Tour
    [Header("Host Tour")]
    [SerializeField] private Transform waypointCloseToBedroom;
    [SerializeField] private Transform waypointWindow;
    [SerializeField] private Transform lookOutsideWindow;
    [SerializeField] private Transform waypointBalcony;
    [SerializeField] private Transform lookOutsideBalcony;
    [SerializeField] private Transform waypointJumpscarepoint;
    [SerializeField] private Transform waypointBasementHost;
    [SerializeField] private Transform lookAtBasementHost;

    #endregion

    #region Post Tour Tv

    [Header("Post Tour Tv")]
    [SerializeField] private Transform waypointTv;
    [SerializeField] private Transform lookInTv;
    /// <summary>
    /// Counts up in TurningOnTv. It is serialized, so the inspector value is the starting count.
    /// </summary>
    [SerializeField] private float lookInTvFloat = 0f;
    [SerializeField] private InteractableTV livingRoomTv;
    [SerializeField] private Transform waypointCouch;

    [SerializeField] private Transform couchSittingPoint;

    /// <summary>
    /// Raised at the end of SitOnCouch, including when the test shortcut seats Mike.
    /// </summary>
    public event Action OnMikeSitOnCouchAfterHostLeaves;
    /// <summary>
    /// Makes the proximity talk at the post-shower point fire once.
    /// </summary>
    private bool postShowerConvoDone;

    #endregion

    #region Fishing

    /// <summary>
    /// Seconds since the last re-aim in GoToPlayerAfterShowerPoint. It only advances in that state.
    /// </summary>
    private float timer = 0f;
    [Header("Fishing")]
    public Transform waypointOutsideBackDoor;
    public GameObject fishingRod;
    public Transform waypointShedLight;
    public Transform waypointShed;
    public Transform waypointShedLookPosition;
    public Transform waypointBucket;
    public Transform waypointBucketPutdown;

    public Transform waypointFishing;
    public Transform fishingSitDown;
    /// <summary>
    /// Target of the current fishing leg. ResetAfterPreFishingConvo compares it with waypointBucket
    /// to tell the bucket pickup leg apart from the seat leg.
    /// </summary>
    public Transform nextFishingDestination;
    /// <summary>
    /// 0 before fishing, 1 for the shed leg and 2 for the bucket and seat leg. The arrival branch,
    /// the wait branch and ResetAfterPreFishingConvo read it to choose the next action.
    /// </summary>
    public int fishingDestinationIndex = 0;
    private bool waitingForPlayer = false;
    [HideInInspector] public bool reachedConvo = false;
    public event Action OnMikeGoesToPostShowerPointWithFishingRod;
    private bool afterShowerConvoDone = false;
    private bool preFishingConversation = false;
    /// <summary>
    /// Set when Mike arrives at the shed light. This moves the shed leg from the light step to the
    /// rods step.
    /// </summary>
    private bool shedLightTurnedOn = false;
    [HideInInspector] public bool rodPickedUp = false;
    private bool rodPickedUpConvo = false;
    /// <summary>
    /// Times the pause at the shed light. LookingInLight is only entered while the light flag is
    /// still false, and that flag is set in the same frame, so this timer counts a single pause.
    /// </summary>
    private float lookInShedLightTimer = 0f;

    public GameObject bucket;
    public Transform bucketHandle;
    public AudioSource bucketAS;
    [SerializeField] private Rig rightRigBucket;
    [SerializeField] private Transform bucketholdingParent;
    /// <summary>
    /// True between the bucket pickup and the put-down. It selects pickup or put-down on arrival at
    /// fishing index 2.
    /// </summary>
    [SerializeField] private bool isHoldingBucket = false;
    public Transform bucketPutDownParent;
    /// <summary>
    /// Tells an index-2 arrival without the bucket to sit down and fish instead of picking the
    /// bucket up. SetFishingNextPoint sets it on reaching index 2.
    /// </summary>
    public bool goSitDown = false;
    [SerializeField] private Transform waypointPostShower;
    public Rig headRigFishingBoard;

    #endregion

    #region PreFishingConversation

    /// <summary>
    /// Set by MikeFishingHit. The hit branch of PlayerTalkToMike clears it when the hit line plays.
    /// </summary>
    private bool isHit = false;

    #endregion
    #region Buttons

    /// <summary>
    /// Offset and rotation of the bucket under bucketholdingParent. They are applied one frame
    /// after reparenting.
    /// </summary>
    private Vector3 bucketHoldingPosition = new Vector3(-0.296f, -0.674f, -0.002f);
    private Vector3 bucketHoldingRotation = new Vector3(-92.32f, -54.048f, -47.228f);

    /// <summary>
    /// Each public Testing method only starts the matching _Testing coroutine, so the half-second
    /// waits inside them can run.
    /// </summary>
    public void TestingSetAtPuttingDownCooler()
    {
        StartCoroutine(_TestingSetAtPuttingDownCooler());
    }

    public void TestingStartInToilet()
    {
        StartCoroutine(_TestingStartInToilet());
    }

    public void TestingBeforeHostScare()
    {
        StartCoroutine(_TestingBeforeHostScare());
    }

    public void TestingAfterHostTour()
    {
        StartCoroutine(_TestingAfterHostTour());
    }

    public void TestingAfterShower()
    {
        StartCoroutine(_TestingAfterShower());
    }

    public void TestingFishing()
    {
        StartCoroutine(_TestingFishing());
    }

    public void TestingAfterFishing()
    {
        StartCoroutine(_TestingAfterFishing());
    }
    #endregion

    /// <summary>
    /// Explicit interface member that gives Iinteractable callers this component's GameObject.
    /// </summary>
    GameObject Iinteractable.gameObject => gameObject;

    /// <summary>
    /// Clicking during a fishing walk halts him and marks the talk as the pre-fishing one. The talk
    /// starts only if neither side is already talking.
    /// </summary>
    void Iinteractable.Clicked(Action removedFromHand)
    {
        if (state == State.FishingGoingToNextPoint)
        {
            preFishingConversation = true;
            StopMovingPreFishing();
        }

        // Both flags block a second start, so repeated clicks during a talk open nothing new. The
        // fishing halt above still applies even when the talk is refused.
        if (!talkingToMike && !cabinGameManager.playerTalking)
        {
            cabinGameManager.TalkToMike();
        }
    }

    /// <summary>
    /// The loop runs while canLookAtPlayerPeriodically is true. It glances every 5 to 9 seconds and
    /// holds for 2 to 4 seconds, since integer Range excludes the upper bound. The head is left
    /// alone while the player is talking.
    /// </summary>
    private IEnumerator MikeNaturalLookAtPlayer()
    {
        while (canLookAtPlayerPeriodically)
        {
            if (!cabinGameManager.playerTalking)
                ResetHead();
            yield return new WaitForSeconds(Random.Range(5, 10));
            MikeLookAtPlayer();
            yield return new WaitForSeconds(Random.Range(2, 5));
            if (!cabinGameManager.playerTalking)
                ResetHead();
        }
    }

    /// <summary>
    /// skipWait equal to true or null skips the one-second pause before walking.
    /// </summary>
    private IEnumerator FollowHost(bool? skipWait = false)
    {
        navAgent.enabled = true;
        if (skipWait == false)
        {
            yield return new WaitForSeconds(1f);
        }

        // In this class Animator State 0 goes with starting a walk and 1 with stopping. 3 is set
        // when seated on the couch, 4 on fishing walks and 5 at fishing stops.
        animator.SetInteger("State", 0);
        // The host position is read once here. The GotToHost branch of HandleStateUpdate re-aims
        // at the host whenever the walk timer runs out.
        navAgent.destination = cabinGameManager.HostPosition();
        
    }
    /// <summary>
    /// Same as FollowHost, but toward the player. The agent is enabled only after the optional
    /// one-second wait, so Mike stays put during it.
    /// </summary>
    private IEnumerator FollowHarper(bool? skipWait = false)
    {
       
        
        if (skipWait == false)
        {
            yield return new WaitForSeconds(1f);
        }

        animator.SetInteger("State", 0);
        navAgent.enabled = true;
        navAgent.destination = cabinGameManager.PlayerPosition();
        
    }
    /// <summary>
    /// Runs in one step, so GoToHarper starts the walk on the same frame it switches state.
    /// </summary>
    private void FollowHarperNoDelay()
    {
        animator.SetInteger("State", 0);
        navAgent.enabled = true;
        navAgent.destination = cabinGameManager.PlayerPosition();
    }
    /// <summary>
    /// Half-second blend of headRig to full aim. ResetHead below blends it back to 0, and both go
    /// through _UpdateHeadRig.
    /// </summary>
    public void MikeLookAtPlayer()
    {
        StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
    }

    public void ResetHead()
    {
        StartCoroutine(_UpdateHeadRig(headRig, 0f, .5f));
    }

    /// <summary>
    /// Runs every frame. The truck-area follow, the cabin follow and the host follow are separate
    /// ifs, and the host follow returns early. All other states form one else-if chain, so only one
    /// of them runs. Because the checks run in sequence, a state set by an earlier block can be
    /// handled by a later block in the same frame.
    /// </summary>
    void HandleStateUpdate()
    {
        // Follow mode entered from HarperGotOut when Mike leaves the truck before it is parked.
        if (state == State.GotToPlayer || state == State.WaitForPlayer)
        {
            // While waiting, the head is snapped to full aim instead of blended.
            if (state == State.WaitForPlayer && headRig.weight != 1f)
            {
                headRig.weight = 1f;
            }

            // Mike stops only when both he and the player are more than 10 units from the RV.
            // reachedPos is set so the lost-truck talk below can fire once they return within
            // range.
            if (Vector3.Distance(transform.position, cabinGameManager.GetRVPosition()) > 10f && Vector3.Distance(cabinGameManager.PlayerPosition(), cabinGameManager.GetRVPosition()) > 10f)
            {
                animator.SetInteger("State", 1);
                // Setting the destination to his own position halts the agent without disabling
                // it.
                navAgent.destination = transform.position;
                reachedPos = true;
            }
            else
            {
                // mikeLostTruck makes each of these talks fire once. It is cleared again only when
                // Mike reaches the player after getting out of the truck.
                if (reachedPos && !mikeLostTruck && !cabinGameManager.carIsInParkingLot)
                {
                    Debug.Log("Mike talk");
                    state = State.WaitForPlayer;
                    cabinGameManager.MikeTalks();
                    mikeLostTruck = true;
                }

                // Second once-only talk, for after the main door is reached and before the fridge
                // talk. If both this and the talk above qualify, the first one sets mikeLostTruck
                // and this one is skipped in the same frame.
                if (reachedPos && !mikeLostTruck && !stockFridgeConversationDone && reachedMaindoor)
                {
                    Debug.Log("Mike talk");
                    state = State.IdleStanding;
                    cabinGameManager.MikeTalks();
                    mikeLostTruck = true;
                }

                // Within 2 units of the player Mike stops, whichever of the two states he was in,
                // and waits facing the player.
                if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 2f)
                {
                    state = State.WaitForPlayer;
                    animator.SetInteger("State", 1);
                    navAgent.destination = transform.position;
                    
                    // The dot compares the direction from the player to Mike with Mike's forward.
                    // It is -1 when he faces the player squarely and +1 when his back is turned.
                    float dot = Vector3.Dot(Vector3.Normalize(transform.position - cabinGameManager.PlayerPosition()) , transform.TransformDirection(Vector3.forward));

                    // Turning starts once the dot rises above -0.2, roughly 78 degrees or more off
                    // facing. It stops only when the dot drops below -0.7, within about 45
                    // degrees. The gap between the two stops him from toggling every frame at one
                    // angle.
                    if (dot > -.2f)
                    {
                        FaceTarget(cabinGameManager.PlayerPosition());
                        animator.SetInteger("State", 1);
                        rotateToPlayer = true;
                    }

                    if (rotateToPlayer)
                    {
                        FaceTarget(cabinGameManager.PlayerPosition());
                    }

                    
                    // Because the stop threshold is stricter than the start threshold,
                    // rotateToPlayer stays set across frames until he has turned well toward the
                    // player.
                    if (rotateToPlayer && dot < -.7f)
                    {
                        animator.SetInteger("State", 1);
                        rotateToPlayer = false;
                    }
                    
                    reachedPos = true;
                    // gotOutOfTruck is set by HarperGotOut. The first time Mike reaches the player
                    // after leaving the truck, this re-arms the lost-truck talk.
                    if (gotOutOfTruck)
                    {
                        gotOutOfTruck = false;
                        mikeLostTruck = false;
                    }

                    // The timer is held at intervalBeforeWalk while the player is close. Once the
                    // player steps away, Mike only follows after that delay, e.g. 1 second with
                    // the default.
                    currentWalkTimer = intervalBeforeWalk;
                    
                }
                else if (currentWalkTimer <= 0)
                {
                    if (reachedPos)
                    {
                        state = State.GotToPlayer;
                        animator.SetInteger("State", 0);
                        reachedPos = false;
                    }

                    // Re-enabled here because a talk or a stop may have disabled the agent, and a
                    // disabled agent cannot take a destination.
                    navAgent.enabled = true;
                    navAgent.destination = cabinGameManager.PlayerPosition();
                }

                // The timer runs down to just below zero and then stays there, so the "walk again"
                // branch fires every frame until the player is close again.
                if (currentWalkTimer >= 0)
                {
                    currentWalkTimer -= Time.deltaTime;
                }
            }
        }

        if (state == State.GotToPlayerCabin || state == State.WaitForPlayerCabin)
        {
            if (state == State.WaitForPlayerCabin && headRig.weight != 1f)
            {
                headRig.weight = 1f;
            }

            // The cabin follow uses a tighter 1.5-unit stop radius. Unlike the truck-area follow,
            // it clears mikeLostTruck on every arrival, so each new stop beside the player can
            // start a pending talk.
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 1.5f)
            {
                Debug.Log("1");
                state = State.WaitForPlayerCabin;
                animator.SetInteger("State", 1);
                navAgent.destination = transform.position;
                
                float dot = Vector3.Dot(Vector3.Normalize(transform.position - cabinGameManager.PlayerPosition()) , transform.TransformDirection(Vector3.forward));

                if (dot > -.2f)
                {
                    FaceTarget(cabinGameManager.PlayerPosition());
                    animator.SetInteger("State", 1);
                    rotateToPlayer = true;
                }

                if (rotateToPlayer)
                {
                    FaceTarget(cabinGameManager.PlayerPosition());
                }

                if (rotateToPlayer && dot < -.7f)
                {
                    animator.SetInteger("State", 1);
                    rotateToPlayer = false;
                }

                reachedPos = true;
                mikeLostTruck = false;
                currentWalkTimer = intervalBeforeWalk;
            }
            else if (currentWalkTimer <= 0)
            {
                Debug.Log("2");
                // While following in the cabin, the path is refreshed at most every 2 seconds. It
                // is refreshed only when the player has moved more than 1.5 units from the current
                // destination, so the agent is not re-pathed every frame.
                currentWalkTimer = 2f;
                if (reachedPos)
                {
                    state = State.GotToPlayerCabin;
                    animator.SetInteger("State", 0);
                    reachedPos = false;
                }

                Debug.Log("set position");
                // With the 1.5-unit threshold, a player who drifts 1 unit from the current
                // destination keeps the old path, while one 2 units away gets a fresh one.
                if (Vector3.Distance(navAgent.destination , cabinGameManager.playerController.firstPersonController.transform.position) > 1.5f)
                    navAgent.destination = cabinGameManager.playerController.firstPersonController.transform.position;
            }

            if (currentWalkTimer >= 0)
            {
                currentWalkTimer -= Time.deltaTime;
            }

            // While carrying the cooler, Mike stops following and heads for the main door as soon
            // as the player is on the porch.
            if (cabinGameManager.carIsInParkingLot && isHoldingCooler)
            {
                if (cabinGameManager.cabinHouseManager.playerPositionCabin == CabinHouseManager.PositionCabin.OnPorch)
                {
                    // GotToMainDoor switches the state away from the cabin follow, so this check
                    // fires once.
                    GotToMainDoor();
                }
            }
            // Mike starts a talk on his own only when a cabin or tour dialogue is pending and no
            // conversation is already open. Setting IdleStanding first routes PlayerTalkToMike to
            // the IdleStanding branch that picks the pending line.
            if (reachedPos && !mikeLostTruck)
            {
                // && binds tighter than ||, so the room one-liners are checked only while Mike is
                // touring. The first three flags trigger a talk in any case.
                if (!stockFridgeConversationDone || !postWashroomDialogueDone || doDialogueAfterPeeing || cabinGameManager.cabinHouseManager.isMikeTouring && (cabinGameManager.cabinHouseManager.doLivingRoomDialogue || cabinGameManager.cabinHouseManager.doKitchenDialogue || cabinGameManager.cabinHouseManager.dobackyardDialogue || cabinGameManager.cabinHouseManager.doshedDialogue || cabinGameManager.cabinHouseManager.dobasementDialogue || cabinGameManager.cabinHouseManager.dolaundryDialogue || cabinGameManager.cabinHouseManager.doMikeBedroomDialogue || cabinGameManager.cabinHouseManager.doUpstairdBathroomDialogue || cabinGameManager.cabinHouseManager.doDownstairsBathroomDialogue || cabinGameManager.cabinHouseManager.dofishingAreaDialogue || cabinGameManager.cabinHouseManager.doBasementDoorDialogue))
                {
                    // Both talk guards are checked so a conversation already open is not
                    // interrupted. mikeLostTruck then blocks a repeat until Mike next arrives
                    // beside the player.
                    if (!cabinGameManager.playerTalking && !cabinGameManager.uiManager.inCoversation)
                    {
                        Debug.Log("Mike talk");
                        state = State.IdleStanding;
                        cabinGameManager.MikeTalks();
                        mikeLostTruck = true;
                    }
                }
            }
        }

        if (state == State.GotToHost || state == State.WaitForPlayerTour)
        {
            // The head rig blends in only from exactly 0 and out only from exactly 1. Intermediate
            // weights during a blend do not restart it each frame.
            if (state == State.WaitForPlayerTour && headRig.weight == 0f)
            {
                StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
                FaceTarget(cabinGameManager.PlayerPosition());
            }
            else if (state == State.GotToHost && headRig.weight == 1f)
            {
                StartCoroutine(_UpdateHeadRig(headRig, 0f, .5f));
            }
            // Arrival is measured against the host, with the same 1.5-unit radius and the same
            // turn thresholds as the cabin follow.
            if (Vector3.Distance(transform.position, cabinGameManager.HostPosition()) < 1.5f)
            {
                state = State.WaitForPlayerTour;
                animator.SetInteger("State", 1);
                navAgent.destination = transform.position;
                
                // The dot here is measured against the host's position, but the turn itself still
                // aims at the player.
                float dot = Vector3.Dot(Vector3.Normalize(transform.position - cabinGameManager.HostPosition()) , transform.TransformDirection(Vector3.forward));

                if (dot > -.2f)
                {
                    FaceTarget(cabinGameManager.PlayerPosition());
                    animator.SetInteger("State", 1);
                    rotateToPlayer = true;
                }

                if (rotateToPlayer)
                {
                    FaceTarget(cabinGameManager.PlayerPosition());
                }

                if (rotateToPlayer && dot < -.7f)
                {
                    animator.SetInteger("State", 1);
                    rotateToPlayer = false;
                }

                reachedPos = true;
                mikeLostTruck = false;
                currentWalkTimer = intervalBeforeWalk;
            }
            else if (currentWalkTimer <= 0)
            {
                if (reachedPos)
                {
                    state = State.GotToHost;
                    animator.SetInteger("State", 0);
                    reachedPos = false;
                }

                navAgent.destination = cabinGameManager.HostPosition();
            }

            if (currentWalkTimer >= 0)
            {
                currentWalkTimer -= Time.deltaTime;
            }

            // The host-follow states return here, so none of the later per-state handling runs for
            // them.
            return;
        }
        else
        if (state == State.SittingInTruck)
        {
            // While parked and stopped, Mike counts up idle time. Every 8 seconds without a
            // driving conversation he starts one himself.
            if (cabinGameManager.carIsInParkingLot && cabinGameManager.truckController.rvState == TruckController.RVState.StoppedRV && cabinGameManager.currentPlayerState != CabinGameManager.PlayerState.TalkingDriving)
            {
                Debug.Log("TalkingDriving");
                waitingAtParkingTimer += Time.deltaTime;

                if (waitingAtParkingTimer > 8f)
                {
                    // waitingInTruck is true only around the MikeTalks call. That way a talk
                    // started from it picks the parked-waiting lines 8 or 9 in PlayerTalkToMike.
                    waitingInTruck = true;
                    waitingAtParkingTimer = 0;
                    cabinGameManager.MikeTalks();
                    waitingInTruck = false;
                }
            }

            return;
        }
        else
        if (state == State.GettingCooler)
        {
            leftTruck = true;
            if (talkingToMike)
            {
                FaceTarget(cabinGameManager.PlayerPosition());
            }
            // Arrival checks use distance to the stored navTarget. The tolerance is 0.3 at the
            // trunk, 0.1 at most waypoints, and 2 for the suitcase and stairs, where the target
            // sits on or near an obstacle.
            if (Vector3.Distance(navTarget, transform.position) <= .3f)
            {
                // The agent is turned off on arrival, so it no longer steers while the pickup
                // coroutine turns Mike toward the cooler.
                animator.SetInteger("State", 1);
                navAgent.enabled = false;
                FaceTarget(cooler.position);
                moving = false;
                go = false;
                state = State.IdleStanding;
                PickUpCooler();
           }
        }
        else
        if (state == State.GoToMainDoor)
        {
            if (talkingToMike)
            {
                FaceTarget(cabinGameManager.PlayerPosition());
            }
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                // He turns toward the cooler this frame. With the state now IdleStanding and
                // lookPos set to the player, the following frames turn him to face the player.
                FaceTarget(cooler.position);
                moving = false;
                go = false;
                state = State.IdleStanding;
                lookPos = cabinGameManager.PlayerPosition();
                
                animator.SetInteger("State", 1);
                reachedMaindoor = true;
                navAgent.enabled = false;
                // The head blends toward the player, and pauseTurning is cleared so the
                // IdleStanding branch can rotate him.
                StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
                pauseTurning = false;
            }
        }
        else
        if (state == State.PutDownCooler)
        {
            if (talkingToMike)
            {
                FaceTarget(cabinGameManager.PlayerPosition());
            }
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                animator.SetInteger("State", 1);
                
                moving = false;
                go = false;
                state = State.IdleStanding;
                navAgent.enabled = false;
                // PutDownCooler starts the coroutine that turns him toward lookAtPutDownCooler for
                // a second before releasing the cooler.
                PutDownCooler();
           }
        }
        else
        if (state == State.GoToToiler)
        {
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                animator.SetInteger("State", 1);
                moving = false;
                go = false;
                state = State.IdleStanding;
                navAgent.enabled = false;
                // Reaching the toilet hides colliderToilet, which GotToMainDoor turned on.
                colliderToilet.gameObject.SetActive(false);
           }
        }
        else
        if (state == State.GoToSuitcase)
        {
           
            // If the agent cannot get within 2 units of the suitcase within 15 seconds, he picks
            // it up from wherever he stands so the sequence cannot stall.
            timerSuitcase += Time.deltaTime;
            if (timerSuitcase > 15f)
            {
           
                timerSuitcase = 0f;
                moving = false;
                go = false;
                lookPos = cabinGameManager.cabinHouseManager.cabinSuitcase.transform.position;
                animator.SetInteger("State", 1);
                PickUpSuitcase();
                state = State.PickingUpSuitcase;
                navAgent.enabled = false;
            }
            if (Vector3.Distance(navTarget, transform.position) <= 2f)
            {
                moving = false;
                go = false;
                lookPos = cabinGameManager.cabinHouseManager.cabinSuitcase.transform.position;
                animator.SetInteger("State", 1);
                PickUpSuitcase();
                state = State.PickingUpSuitcase;
                navAgent.enabled = false;
            }
        }
        else
        if (state == State.PickingUpSuitcase)
        {
            // Keeps turning toward the suitcase until _PickUpSuitcase calls GoUpstairs, which
            // changes the state.
            FaceTarget(cabinGameManager.cabinHouseManager.cabinSuitcase.transform.position);
        }
        else
        if (state == State.TakeSuitcaseUpstairs)
        {
            if (Vector3.Distance(navTarget, transform.position) <= 2f)
            {
                moving = false;
                go = false;
                state = State.IdleStanding;
                // On reaching the stairs target the suitcase is hidden where it hangs in Mike's
                // hand, not set down.
                HideSuitcase();
                animator.SetInteger("State", 1);
            }
        }
        else
        if (state == State.IdleStanding)
        {
            if (!pauseTurning)
            {
                // lookPos holds whatever the last caller stored, so the idle facing depends on
                // which method stopped Mike.
                FaceTarget(lookPos);
            }

            // On the porch, before going in and without the suitcase talk done, Mike prompts the
            // player. If the player already holds the suitcase, the talk is marked done instead.
            if (!enteredHouse && cabinGameManager.cabinHouseManager.playerPositionCabin == CabinHouseManager.PositionCabin.OnPorch && !suitcaseDialogueDone && reachedMaindoor && cabinGameManager.currentPlayerState != CabinGameManager.PlayerState.LockBox)
            {
                if (cabinGameManager.playerController.currentHoldingObject != cabinGameManager.cabinHouseManager.cabinSuitcase)
                {
                    // TalkToMike is requested on each frame these conditions hold, until
                    // suitcaseDialogueDone or enteredHouse is set. The cooler branch of
                    // PlayerTalkToMike sets suitcaseDialogueDone when the line plays.
                    cabinGameManager.TalkToMike();
                }
                else
                {
                    suitcaseDialogueDone = true;
                }
            }
        }
        else
        if (state == State.GoToWindow)
        {
            // Window and balcony each take two steps: walk to the waypoint, then wait facing
            // outside until the player comes near, which triggers the host's talk.
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                moving = false;
                go = false;
                state = State.GoToWindowWait;
                animator.SetInteger("State", 1);
            }
        }
        else
        if (state == State.GoToWindowWait)
        {
            FaceTarget(lookOutsideWindow.position);
            // The window wait starts the talk within 2.5 units, the balcony wait within 1.5.
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 2.5f)
            {
                state = State.IdleStanding;
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                animator.SetInteger("State", 1);
                cabinGameManager.cabinHouseManager.host.TriggerHostTalk();
                navAgent.enabled = false;

            }
        }
        else
        if (state == State.GoToBalcony)
        {
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                moving = false;
                go = false;
                state = State.GoToBalconyWait;
                animator.SetInteger("State", 1);
                navAgent.enabled = false;
            }
        }
        else
        if (state == State.GoToBalconyWait)
        {
            FaceTarget(lookOutsideBalcony.position);
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 1.5f)
            {
                state = State.IdleStanding;
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                animator.SetInteger("State", 1);
                cabinGameManager.cabinHouseManager.host.TriggerHostTalk();
            }
        }
        else
        if (state == State.GoToBasement)
        {
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                moving = false;
                go = false;
                state = State.GoToBasementWait;
                animator.SetInteger("State", 1);
                navAgent.enabled = false;
            }


        }
        else
        if (state == State.GoToBasementWait)
        {
            // Mike stays facing the basement look target. This state has no exit condition of its
            // own, so another call has to change it.
            FaceTarget(lookAtBasementHost.position);

        }
        else
        if (state == State.GoToCouch)
        {
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                moving = false;
                go = false;
                state = State.SittingOnCouch;
                // SitOnCouch then snaps position and rotation to couchSittingPoint, so the walk
                // only has to get close.
                SitOnCouch();
            }
        }
        else
        if (state == State.GoToTv)
        {
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                moving = false;
                go = false;
                state = State.TurningOnTv;
                animator.SetInteger("State", 1);
            }
        }
        else
        if (state == State.TurningOnTv)
        {
            // Seconds spent at the TV before it is turned on.
            lookInTvFloat += Time.deltaTime;

            // One second after reaching the TV he turns it on and heads for the couch.
            // lookInTvFloat is not reset, so reaching this state again turns the TV on at once.
            if (lookInTvFloat > 1f)
            {
                livingRoomTv.TurnOn(true);
                GoToCouch();

            }
        }
        else
        if (state == State.GoToAfterShowerPoint)
        {
            // The head is forced to full aim every frame of this walk, so a blend started
            // elsewhere cannot lower it.
            headRig.weight = 1f;
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                moving = false;
                go = false;
                state = State.AtAfterShowerPoint;
                animator.SetInteger("State", 5);
                navAgent.enabled = false;
                StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
            }
        }

        else
        if (state == State.GoToPlayerAfterShowerPoint)
        {
            // The player keeps moving, so the destination is re-aimed at the player's current
            // position every 0.5 seconds rather than every frame.
            if (timer > .5f)
            {
                SetDestinationFishing(cabinGameManager.playerController.firstPersonController.transform);
                timer = 0f;
            }

            timer += Time.deltaTime;
            
            headRig.weight = 1f;
            // The tolerance is 1.5 here because navTarget follows a moving player and an exact
            // match is unlikely.
            if (Vector3.Distance(navTarget, transform.position) <= 1.5f)
            {
                moving = false;
                go = false;
                state = State.AtAfterShowerPoint;
                animator.SetInteger("State", 5);
                navAgent.enabled = false;
                StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
            }
        }
        else
        if (state == State.AtAfterShowerPoint)
        {
            // postShowerConvoDone makes this proximity talk fire once per playthrough.
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 1.5f && !talkingToMike && !postShowerConvoDone)
            {
                postShowerConvoDone = true;
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.MikeTalks();
            }
        }
        else
        if (state == State.FishingGoingToNextPoint)
        {
            // Set every frame, so the fishing step pace holds for the whole leg.
            footstepSystem.SetStepIntervalSpeed(fishingWalkStepInterval);
            if (Vector3.Distance(navTarget, transform.position) <= .1f)
            {
                FaceTarget(lookPos);
                moving = false;
                animator.SetInteger("State", 5);
                navAgent.enabled = false;
                go = false;
                // Index 1 is the shed leg and index 2 the bucket and fishing-spot leg. Which
                // action runs on arrival depends on the index and on the light and bucket flags.
                if (fishingDestinationIndex == 1 && !shedLightTurnedOn)
                {
                    // The state ends as LookingInLight within this frame. That state waits one
                    // second, turns on the light and re-sends him to the shed with the index kept
                    // at 1.
                    state = State.FishingReachedNextPoint;
                    shedLightTurnedOn = true;
                    state = State.LookingInLight;
                    animator.SetInteger("State", 5);
                }
                else
                    if (fishingDestinationIndex == 1 && shedLightTurnedOn)
                {
                    state = State.FishingReachedNextPoint;
                    StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
                    // Once Mike stands at the shed, the shed's fishing rods are moved to layer 18
                    // and his head turns to the player.
                    cabinGameManager.cabinHouseManager.shedManager.SetFishingRodsLayer(18);
                    animator.SetInteger("State", 5);
                }
                else
                    if (fishingDestinationIndex == 2 && !isHoldingBucket)
                {
                    // At index 2 without the bucket, goSitDown decides between picking up the
                    // bucket and sitting down to fish. SetFishingNextPoint sets goSitDown when it
                    // reaches index 2.
                    if(!goSitDown)
                        PickUpBucket();
                    else
                        SitDownFishing();
                }
                else
                    if (fishingDestinationIndex == 2 && isHoldingBucket)
                {
                    PutdownBucket();
                }
            }

            // If the player falls more than 6 units behind, Mike stops, waits and calls out.
            // FishingWaitForPlayer resumes the leg once the player is within 3 units.
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) > 6f)
            {
                navAgent.enabled = false;
                animator.SetInteger("State", 5);
                state = State.FishingWaitForPlayer;
                waitingForPlayer = true;
                cabinGameManager.MikeTalks();
            }
        }
        else
        if (state == State.FishingWaitForPlayer)
        {
            // Turns at speed 1 instead of the default 3, about 1 × 0.016 ≈ 0.016 of the remaining
            // angle per frame at 60 fps, so he turns slowly.
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 1f);
            if (headRig.weight == 0)
            {
                StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
            }
            // Resuming at 3 units while halting at 6 leaves a gap, so a player hovering near one
            // distance does not make him stop and start each frame.
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 3f)
            {
                // The resume target is chosen from the same index and flags as the arrival logic,
                // so the leg he was on is restarted.
                if (fishingDestinationIndex == 1 && !shedLightTurnedOn)
                {
                    GoToShedLight();
                }
                else
                    if (fishingDestinationIndex == 1 && shedLightTurnedOn)
                {
                    SetFishingNextPoint(false);
                }
                else
                    if (fishingDestinationIndex == 2 && !isHoldingBucket)
                {
                    GoToBucketPickUp();
                }
                else

                    if (fishingDestinationIndex == 2 && isHoldingBucket)
                {
                    GoToBucketPutDown();
                }
            }
        }
        else
        if (state == State.FishingTalking)
        {
            // The talk leaves this state only through ResetAfterPreFishingConvo when it was a
            // pre-fishing talk, or through a later call such as SetFishingNextPoint.
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 1f);
            if (headRig.weight == 0)
            {
                StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
               
            }
        }
        else 
        if (state == State.FishingReachedNextPoint)
        {
            FaceTarget(lookPos);
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 2f)
            {
                animator.SetInteger("State", 5);
                state = State.FishingTalking;
                reachedConvo = true;
                cabinGameManager.MikeTalks();
            }
        }
        else
        if (state == State.LookingInLight)
        {
            // Mike faces the shed light for one second before it is switched on.
            lookInShedLightTimer += Time.deltaTime;

            if (lookInShedLightTimer > 1)
            {
                cabinGameManager.cabinHouseManager.shedManager.lightSwitch.TurnOn(true);
                SetFishingNextPoint(false);
            }
        }

    }
    /// <summary>
    /// Seats Mike in the truck. He is snapped to sittingPlayer with root motion off so the sitting
    /// animation cannot move him, the head aim is zeroed, and the truck talk collider replaces the
    /// walking one.
    /// </summary>
    public void HarperGotIn()
    {
        state = State.SittingInTruck;
        navAgent.enabled = false;
        transform.position = sittingPlayer.transform.position;
        headRig.weight = 0;
        animator.applyRootMotion = false;
        animator.SetBool("Sitting", true);
        transform.localRotation = Quaternion.identity;
        truckTalkCollider.enabled = true;
        walkingTalkCollider.enabled = false;

    }
    public void HarperGotOut()
    {
        transform.position = exitObject.transform.position;
        // Local position is set after world position so he lands on the parent's ground plane,
        // with y at 0, at the exit point's x and z.
        transform.localPosition = new Vector3(exitObject.transform.localPosition.x, 0, exitObject.transform.localPosition.z);
        animator.SetInteger("State", 1);
        animator.SetBool("Sitting", false);
        gotOutOfTruck = true;
        truckTalkCollider.enabled = false;
        walkingTalkCollider.enabled = true;


        // Getting out before the truck is parked makes Mike follow the player. Getting out in the
        // lot detaches him from the truck and sends him to the trunk for the cooler.
        if (!cabinGameManager.carIsInParkingLot)
        {
            state = State.GotToPlayer;
            StartCoroutine(FollowHarper(false));
            var objectArray = aimConstraint.data.sourceObjects;
            objectArray.SetTransform(0, fpsFaceObject.transform);
            aimConstraint.data.sourceObjects = objectArray;
            // The rig is rebuilt after swapping the aim source so the head constraint uses the
            // first-person face target.
            rigBuilder.Build();
            MikeLookAtPlayer();
        }
        else
        {
            Debug.Log("Go To trunk");
            // Unparenting stops him following the truck's transform before he walks to the trunk.
            transform.parent = null;
            transform.position = exitObject.transform.position;
            cabinGameManager.cabinHouseManager.SubTruckExit();
            GotToTrunk();
            var objectArray = aimConstraint.data.sourceObjects;;
            objectArray.SetTransform(0, fpsFaceObject.transform);
            aimConstraint.data.sourceObjects = objectArray;
            rigBuilder.Build();

            // Mike is put on layer 1 for the trunk walk, and GotToMainDoor sets him back to 0.
            gameObject.layer = 1;
        }
    }

    public void LookAtPlayerPeriodicallyWhileInTruck()
    {
        StartCoroutine(MikeNaturalLookAtPlayer());
    }

    /// <summary>
    /// Switches to the cabin follow. The GotToPlayerCabin branch of HandleStateUpdate takes over
    /// from the next frame.
    /// </summary>
    public void GoToHarper()
    {
        state = State.GotToPlayerCabin;
        FollowHarperNoDelay();
        MikeLookAtPlayer();

    }

    /// <summary>
    /// headRig snaps to 0 first. The GotToHost branch blends out only from exactly 1, so no blend
    /// starts at once.
    /// </summary>
    public void GoToHost()
    {
        headRig.weight = 0f;
        state = State.GotToHost;
        StartCoroutine(FollowHost(true));
    }


    /// <summary>
    /// lookPos is set one unit in front of the waypoint, so on arrival an idle Mike turns to face
    /// along the waypoint's forward direction.
    /// </summary>
    private void SetDestination(Transform target)
    {
        // The agent is enabled and un-stopped first, because a disabled agent cannot take a
        // destination.
        navAgent.enabled = true;
        navAgent.isStopped = false;
            
        lookPos = target.transform.position + target.transform.forward;
        animator.SetInteger("State", 0);
        navTarget = target.transform.position;
        navAgent.SetDestination(navTarget);
    }
    private void SetDestinationFishing(Transform target, bool lookatPlayer = false)
    {
        navAgent.enabled = true;
        navAgent.isStopped = false;
        // With lookatPlayer false, he faces along the waypoint's forward on arrival, as
        // SetDestination does.
        if (lookatPlayer)
        {
            lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
            MikeLookAtPlayer();
        }
        else
            lookPos = target.transform.position + target.transform.forward;
        // State 4 is the fishing walk, in contrast to the 0 used by SetDestination.
        animator.SetInteger("State", 4);
        navTarget = target.transform.position;
        navAgent.SetDestination(navTarget);
    }

    private void GotToTrunk()
    {
        state = State.GettingCooler;
        SetDestination(waypointTrunk);
    }
    public void PickUpCooler()
    {
        StartCoroutine(_PickUpCooler());
        
    }
    /// <summary>
    /// He turns toward the cooler for one second, opens the truck's rear door if it is shut, then
    /// waits half a second before lifting it.
    /// </summary>
    private IEnumerator _PickUpCooler()
    {
        var timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            FaceTarget(cooler.position);
            yield return null;
        }

        var rearDoorOpenDone = false;
        if (!cabinGameManager.truckController.truckBackDoor.doorOpen)
        {
            if(!rearDoorOpenDone)
            {
                rearDoorOpenDone = true;
                cabinGameManager.truckController.truckBackDoor.InteractDoor();
            }
            yield return new WaitForSeconds(.5f);
        }
        leftRigCooler.weight = 1f;
        rightRigCooler.weight = 1f;
        // Parenting to the hand holder before setting local position and rotation places the
        // cooler in hand space.
        cooler.parent = coolerholdingParent;
        cooler.localPosition = coolerHoldingPosition;
        cooler.localEulerAngles = coolerHoldingRotation;
        isHoldingCooler = true;
        // The cooler gets a kinematic Rigidbody so it rides with the hand bone without being
        // pushed by physics while carried.
        cooler.gameObject.AddComponent<Rigidbody>();
        minicooler.rBody = cooler.GetComponent<Rigidbody>();
        cooler.GetComponent<Rigidbody>().isKinematic = true;
        yield return new WaitForSeconds(.5f);
        // The cooler is now in hand, so Mike heads for the main door.
        pickedUpCooler = true;
        GotToMainDoor();
        
    }

    /// <summary>
    /// Called at the end of _PickUpCooler, by EndConvo to resume the errand, and from the cabin
    /// follow once the player reaches the porch while Mike holds the cooler.
    /// </summary>
    public void GotToMainDoor()
    {
        state = State.GoToMainDoor;
        SetDestination(waypointOutsideMainDoor);
        colliderToilet.gameObject.SetActive(true);
        gameObject.layer = 0;
    }

    /// <summary>
    /// Layer 2 while carrying the cooler inside. The head blend over one second releases the player
    /// look that started at the door.
    /// </summary>
    public void GoInsidePutDownCooler()
    {
        gameObject.layer = 2;
        state = State.PutDownCooler;
        enteredHouse = true;
        StartCoroutine(_UpdateHeadRig(headRig, 0, 1));

        SetDestination(waypointPutDownCooler);
    }
    public void PutDownCooler()
    {
        StartCoroutine(_PutDownCooler());
    }

    /// <summary>
    /// Flags the toilet door as occupied before Mike walks in.
    /// </summary>
    public void GotToToilet()
    {
        state = State.GoToToiler;
        cabinGameManager.cabinHouseManager.toiletDoor.mikeIsInside = true;

        SetDestination(waypointInsideToilet);
    }

    public void GotToSuitcase()
    {
        state = State.GoToSuitcase;
        cabinGameManager.cabinHouseManager.toiletManager.canPee = true;
        // The target is the suitcase's own transform, so the tolerance of 2 in GoToSuitcase lets
        // him stop short of it.
        SetDestination(cabinGameManager.cabinHouseManager.cabinSuitcase.transform);
    }
    public void PickUpSuitcase()
    {
        StartCoroutine(_PickUpSuitcase());
    }



    public void GoUpstairs()
    {
        state = State.TakeSuitcaseUpstairs;
        SetDestination(waypointUpstairs);
    }

    /// <summary>
    /// Releases the hand rig and deactivates the suitcase object. It stays parented under the hand
    /// holder.
    /// </summary>
    public void HideSuitcase()
    {
        rightRigSuitcase.weight = 0;
        isHoldingSuitcase = false;
        cabinGameManager.cabinHouseManager.cabinSuitcase.gameObject.SetActive(false);
    }
    /// <summary>
    /// Skips Mike past the upstairs leg. The suitcase is hidden if still held, all carry rigs are
    /// zeroed, and he idles facing the player with the agent off.
    /// </summary>
    public void TeleportToPostPeeingPoint()
    {
        if (isHoldingSuitcase)
        {
            HideSuitcase();
        }
        rightRigSuitcase.weight = 0f;
        state = State.IdleStanding;

        transform.position = waypointPostPee.position;
        transform.localEulerAngles = waypointPostPee.localEulerAngles;
        lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
        animator.SetInteger("State", 1);
        animator.SetBool("Sitting", false);
        moving = false;
        go = false;
        navAgent.enabled = false;
        leftRigCooler.weight = 0;
        rightRigCooler.weight = 0;
    }

    public void PlayLookAroundAnimation()
    {
        // headRig is zeroed at once so the head aim does not override the gesture clip. The same
        // applies to the arm gesture below.
        headRig.weight = 0f;
        animator.SetTrigger("LookAround");
    }

    public void PlayArmGestureAnimation()
    {
        headRig.weight = 0f;
        animator.SetTrigger("ArmGesture");
    }

    /// <summary>
    /// Returns to idle only when one of the named gesture clips is playing on layer 0.
    /// GetCurrentAnimatorClipInfo must return at least one clip.
    /// </summary>
    public void GoToIdle()
    {
        var currentAnimation = animator.GetCurrentAnimatorClipInfo(0);
        if (currentAnimation[0].clip.name == "Looking Around" || currentAnimation[0].clip.name == "Mike_lookaround_neck" || currentAnimation[0].clip.name == "Arm Gesture")
        {
            animator.SetTrigger("GoToIdle");
        }

    }

    /// <summary>
    /// Halts Mike where he stands and leaves him idling toward the host, with turning allowed.
    /// </summary>
    public void StopMoving()
    {
        state = State.IdleStanding;
        lookPos = cabinGameManager.cabinHouseManager.host.transform.position;
        navAgent.enabled = false;
        animator.SetInteger("State", 1);
        pauseTurning = false;
    }

    /// <summary>
    /// Unlike StopMoving, this keeps the current state. During a fishing leg the branch keeps
    /// running with the agent off, so Mike stands until ResetAfterPreFishingConvo re-sends him or
    /// the player falls behind.
    /// </summary>
    public void StopMovingPreFishing()
    {
        lookPos = cabinGameManager.cabinHouseManager.host.transform.position;
        navAgent.enabled = false;
        animator.SetInteger("State", 5);
    }


    public void GoToBedroomWindow()
    {
        state = State.GoToWindow;
        SetDestination(waypointWindow);
    }

    public void GoToBalcony()
    {
        state = State.GoToBalcony;
        SetDestination(waypointBalcony);
    }

    public void GoToBasement()
    {
        state = State.GoToBasement;
        SetDestination(waypointBasementHost);
    }

    public void LookAtBasementDoor()
    {
        StartCoroutine(_UpdateHeadRig(headRigBasement, 1f, .5f));
    }
    /// <summary>
    /// Blends the basement rig out and the host rig in over the same half second. LookReset below
    /// blends both out.
    /// </summary>
    public void LookAtHost()
    {
        StartCoroutine(_UpdateHeadRig(headRigBasement, 0f, .5f));
        StartCoroutine(_UpdateHeadRig(headRigHost, 1f, .5f));
    }

    public void LookReset()
    {
        StartCoroutine(_UpdateHeadRig(headRigBasement, 0f, .5f));
        StartCoroutine(_UpdateHeadRig(headRigHost, 0f, .5f));
    }

    /// <summary>
    /// TurningOnTv then turns the TV on after one second and sends Mike to the couch.
    /// </summary>
    public void GoToTv()
    {
        state = State.GoToTv;
        SetDestination(waypointTv);
    }

    public void GoToCouch()
    {
        state = State.GoToCouch;
        SetDestination(waypointCouch);
    }
    

    /// <summary>
    /// Swaps the walking talk collider for the couch one and raises the event others use to know
    /// Mike has sat down after the host left.
    /// </summary>
    public void SitOnCouch()
    {
        
        navAgent.enabled = false;
        state = State.SittingOnCouch;
        navAgent.enabled = false;
        walkingTalkCollider.enabled = false;
        couchTalkCollider.enabled = true;
        transform.position = couchSittingPoint.position;
        transform.rotation = couchSittingPoint.rotation;
        animator.SetInteger("State", 3);
        gameObject.layer = 0;
        OnMikeSitOnCouchAfterHostLeaves?.Invoke();


    }

    public void PauseTurning(bool pause) { pauseTurning = pause; }

    /// <summary>
    /// The conversation starts after the given delay in seconds, regardless of what happened
    /// meanwhile.
    /// </summary>
    public void TriggerConversationDelay(float delay)
    {
        StartCoroutine(_DelayConvo());
        IEnumerator _DelayConvo()
        {
            yield return new WaitForSeconds(delay);
            cabinGameManager.TalkToMike();
        }
    }

    /// <summary>
    /// Snaps Mike to the jumpscare point facing the host. The GoToAfterShowerPoint state holds his
    /// head aimed every frame while the agent is off.
    /// </summary>
    public void TeleportToJumpscarePoint()
    {
        state = State.GoToAfterShowerPoint;
        transform.position = waypointJumpscarepoint.position;
        transform.localEulerAngles = waypointJumpscarepoint.localEulerAngles;
        lookPos = cabinGameManager.cabinHouseManager.host.transform.position;
        animator.SetInteger("State", 1);
        animator.SetBool("Sitting", false);
        moving = false;
        go = false;
        navAgent.enabled = false;
    }

    /// <summary>
    /// The Testing routines put Mike and the cooler into the state a story point expects, with the
    /// flags for earlier talks set, then start that point.
    /// </summary>
    private IEnumerator _TestingAfterShower()
    {
        suitcaseDialogueDone = true;
        var objectArray = aimConstraint.data.sourceObjects;
        objectArray.SetTransform(0, fpsFaceObject.transform);
        aimConstraint.data.sourceObjects = objectArray;
        rigBuilder.Build();
        
        transform.parent = null;
        cooler.gameObject.AddComponent<Rigidbody>();
        minicooler.rBody = cooler.GetComponent<Rigidbody>();
        cooler.GetComponent<Rigidbody>().isKinematic = true;
        // The wait lets the new Rigidbody exist for a moment before the story flags are set.
        yield return new WaitForSeconds(.5f);
        isHoldingCooler = false;
        pickedUpCooler = true;
        reachedMaindoor = true;
        leftTruck = true;
        stockFridgeConversationDone = true;
        postWashroomDialogueDone = true;
        truckTalkCollider.enabled = false;
        walkingTalkCollider.enabled = true;
        footstepSystem.SetInsideCabinGroundType();
        navAgent.enabled = false;
        livingRoomTv.TurnOn(true);
        // Ends in AtAfterShowerPoint with the rod out, as TeleportToShowerPoint does.
        TeleportToShowerPoint();
    }
    
    private IEnumerator _TestingFishing()
    {
        suitcaseDialogueDone = true;
        var objectArray = aimConstraint.data.sourceObjects;
        objectArray.SetTransform(0, fpsFaceObject.transform);
        aimConstraint.data.sourceObjects = objectArray;
        rigBuilder.Build();
        
        transform.parent = null;
        cooler.gameObject.AddComponent<Rigidbody>();
        minicooler.rBody = cooler.GetComponent<Rigidbody>();
        cooler.GetComponent<Rigidbody>().isKinematic = true;
        yield return new WaitForSeconds(.5f);
        isHoldingCooler = false;
        pickedUpCooler = true;
        reachedMaindoor = true;
        leftTruck = true;
        stockFridgeConversationDone = true;
        postWashroomDialogueDone = true;
        truckTalkCollider.enabled = false;
        walkingTalkCollider.enabled = true;
        footstepSystem.SetInsideCabinGroundType();
        navAgent.enabled = false;
        // SitDownFishing only starts a coroutine that waits half a second, so the bucket below is
        // placed before the handover happens.
        SitDownFishing();
        bucketPutDownParent.gameObject.SetActive(true);
        bucket.transform.parent = bucketPutDownParent;
        bucket.transform.localPosition = Vector3.zero;
        bucket.transform.localEulerAngles = Vector3.zero;
    }
    /// <summary>
    /// Jumps past fishing by enabling the fishing character as already seated and hiding this one.
    /// </summary>
    private IEnumerator _TestingAfterFishing()
    {
        suitcaseDialogueDone = true;
        var objectArray = aimConstraint.data.sourceObjects;
        objectArray.SetTransform(0, fpsFaceObject.transform);
        aimConstraint.data.sourceObjects = objectArray;
        rigBuilder.Build();
        
        transform.parent = null;
        cooler.gameObject.AddComponent<Rigidbody>();
        minicooler.rBody = cooler.GetComponent<Rigidbody>();
        cooler.GetComponent<Rigidbody>().isKinematic = true;
        yield return new WaitForSeconds(.5f);
        isHoldingCooler = false;
        pickedUpCooler = true;
        reachedMaindoor = true;
        leftTruck = true;
        stockFridgeConversationDone = true;
        postWashroomDialogueDone = true;
        truckTalkCollider.enabled = false;
        walkingTalkCollider.enabled = true;
        footstepSystem.SetInsideCabinGroundType();
        navAgent.enabled = false;
        bucketPutDownParent.gameObject.SetActive(true);
        bucket.transform.parent = bucketPutDownParent;
        bucket.transform.localPosition = Vector3.zero;
        bucket.transform.localEulerAngles = Vector3.zero;
        
        // The fishing character is marked as having had its seated talk, then this object is
        // deactivated.
        cabinGameManager.mikeFishing.gameObject.SetActive(true);
        cabinGameManager.mikeFishing.satDownConvoDone = true;
        gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Only yaw is applied, since the vertical part of the direction is dropped. Slerp by speed
    /// times deltaTime turns a fraction per frame, e.g. 3 × 0.016 ≈ 0.048 of the remaining angle at
    /// 60 fps. The turn eases in and never snaps.
    /// </summary>
    private void FaceTarget(Vector3 destination, float speed = 3f)
    {
        var dir = (destination - transform.position);
        dir.y = 0;
        var lookRotation = Quaternion.LookRotation(dir);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, speed * Time.deltaTime);
    }

    private void FaceTargetTrig(Vector3 destination)
    {
        Vector3 dir = Vector3.Normalize(destination - transform.position);
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(transform.rotation.x, angle, transform.rotation.z);
        transform.rotation = rotation;
    }

    /// <summary>
    /// The head rig weight is blended linearly over the duration, then set exactly to the target so
    /// rounding cannot leave it short. Calls are not cancelled, so a second call on the same rig
    /// runs alongside the first.
    /// </summary>
    private IEnumerator _UpdateHeadRig(Rig head, float weight, float duration)
    {
        var timer = 0f;
        var initialWeight = head.weight;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            var newWeight = Mathf.Lerp(initialWeight, weight, timer / duration);
            head.weight = newWeight;
            yield return null;
        }

        head.weight = weight;
    }

    /// <summary>
    /// Exactly one branch runs, chosen first by state. The fishing flags below are reached only
    /// when the state matched none of the earlier branches.
    /// </summary>
    public void PlayerTalkToMike(bool mikeStartsConvo = false)
    {


        // A talk Mike starts in the truck uses line 6 if the player tried to cross the map edge,
        // otherwise 7. When started by the parked-waiting timer it uses 8 or 9 at random.
        if (mikeStartsConvo && state == State.SittingInTruck)
        {
            talkingToMike = true;
            cabinGameManager.playerTalking = true;
            MikeLookAtPlayer();

            if(!waitingInTruck)
            {
                if (cabinGameManager.playerTriedCrossingMapEnd)
                {
                    DialogueLua.SetVariable(mikeCabinVariableIndex, mikeWorriesAboutGettingLost);
                }
                else
                {
                    DialogueLua.SetVariable(mikeCabinVariableIndex, 7);
                }
            }
            else
            {
                if(Random.Range(0.0f , 1.0f) > 0.5f)
                {
                    DialogueLua.SetVariable(mikeCabinVariableIndex, 8);
                }
                else
                {
                    DialogueLua.SetVariable(mikeCabinVariableIndex, 9);
                }
            }
            DialogueManager.StartConversation(mikeCabinConvoDatabase);
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingDriving);
            cabinGameManager.uiManager.inCoversation = true;
        }
        else
        if (state == State.SittingInTruck)
        {
            talkingToMike = true;
            cabinGameManager.playerTalking = true;
            MikeLookAtPlayer();
            // Before parking the line is 4 or 5. Once parked it is 8 or 9, because Range(8, 10)
            // excludes 10.
            if (!cabinGameManager.carIsInParkingLot)
                DialogueLua.SetVariable(mikeCabinVariableIndex, Random.Range(mikeFirstRandomConvoIndexInTruck, mikeSecondRandomConvoIndexInTruck + 1));
            else
                DialogueLua.SetVariable(mikeCabinVariableIndex, Random.Range(8, 10));

            DialogueManager.StartConversation(mikeCabinConvoDatabase);


            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingDriving);
            cabinGameManager.uiManager.inCoversation = true;
        }
        else
        if (state == State.WaitForPlayer)
        {
            
            talkingToMike = true;
            cabinGameManager.playerTalking = true;
            // Both paths pick a line from 1 to 3. Only a talk the player starts also faces Mike
            // toward the player and disables the first-person controller.
            if (mikeStartsConvo)
            {
                mikeLostTruck = false;
                Debug.Log("WaitForPlayer");
                // Range(1, 4) picks a line from 1 to 3.
                DialogueLua.SetVariable(mikeCabinVariableIndex, Random.Range(1, 4));
                DialogueManager.StartConversation(mikeCabinConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            }
            else
            {
                mikeLostTruck = false;
                DialogueLua.SetVariable(mikeCabinVariableIndex, Random.Range(1, 4));
                DialogueManager.StartConversation(mikeCabinConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;

                cabinGameManager.playerController.firstPersonController.enabled = false;
            }
            cabinGameManager.uiManager.inCoversation = true;
        }
        else
       if (state == State.IdleStanding)
        {
            talkingToMike = true;
            cabinGameManager.playerTalking = true;
            MikeLookAtPlayer();
            // Talking to him while he holds the cooler gives the suitcase line once: 13 if the
            // suitcase was already picked up, else 12. After that it picks 10 or 11 at random.
            if (isHoldingCooler)
            {
                Debug.Log("isHoldingCooler");
                if (!suitcaseDialogueDone)
                {
                    suitcaseDialogueDone = true;
                    if (cabinGameManager.cabinHouseManager.cabinSuitcase.pickedUpOnce)
                    {
                        DialogueLua.SetVariable(mikeCabinVariableIndex, 13);
                    }
                    else
                    {
                        DialogueLua.SetVariable(mikeCabinVariableIndex, 12);
                    }
                }
                else
                {
                    if (Random.Range(0f, 1f) > .5f)
                    {
                        DialogueLua.SetVariable(mikeCabinVariableIndex, 10);
                    }
                    else
                    {
                        DialogueLua.SetVariable(mikeCabinVariableIndex, 11);
                    }
                }

                DialogueManager.StartConversation(mikeCabinConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.playerController.firstPersonController.enabled = false;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (!stockFridgeConversationDone)
            {
                stockFridgeConversationDone = true;
                DialogueLua.SetVariable(mikeCabinVariableIndex, 14);
                DialogueManager.StartConversation(mikeCabinConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (!postWashroomDialogueDone)
            {
                postWashroomDialogueDone = true;
                DialogueLua.SetVariable(mikeCabinVariableIndex, 15);
                DialogueManager.StartConversation(mikeCabinConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (doDialogueAfterPeeing)
            {
                doDialogueAfterPeeing = false;
                DialogueLua.SetVariable(mikeCabinVariableIndex, 17);
                DialogueManager.StartConversation(mikeCabinConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.doLivingRoomDialogue && !cabinGameManager.cabinHouseManager.livingRoomDialogueDone)
            {
                cabinGameManager.cabinHouseManager.doLivingRoomDialogue = false;
                cabinGameManager.cabinHouseManager.livingRoomDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 1);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.doKitchenDialogue && !cabinGameManager.cabinHouseManager.kitchenDialogueDone)
            {
                cabinGameManager.cabinHouseManager.doKitchenDialogue = false;
                cabinGameManager.cabinHouseManager.kitchenDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 2);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.dobackyardDialogue && !cabinGameManager.cabinHouseManager.backyardDialogueDone)
            {
                cabinGameManager.cabinHouseManager.dobackyardDialogue = false;

                cabinGameManager.cabinHouseManager.backyardDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 3);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.doshedDialogue && !cabinGameManager.cabinHouseManager.shedDialogueDone)
            {
                cabinGameManager.cabinHouseManager.doshedDialogue = false;
                cabinGameManager.cabinHouseManager.shedDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 4);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.dobasementDialogue && !cabinGameManager.cabinHouseManager.basementDialogueDone)
            {
                cabinGameManager.cabinHouseManager.dobasementDialogue = false;
                cabinGameManager.cabinHouseManager.basementDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 5);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.dolaundryDialogue && !cabinGameManager.cabinHouseManager.laundryDialogueDone)
            {
                cabinGameManager.cabinHouseManager.dolaundryDialogue = false;
                cabinGameManager.cabinHouseManager.laundryDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 6);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.doMikeBedroomDialogue && !cabinGameManager.cabinHouseManager.mikeBedroomDialogueDone)
            {
                cabinGameManager.cabinHouseManager.doMikeBedroomDialogue = false;
                cabinGameManager.cabinHouseManager.mikeBedroomDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 7);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.doUpstairdBathroomDialogue && !cabinGameManager.cabinHouseManager.upstairsBathroomDialogueDone)
            {
                cabinGameManager.cabinHouseManager.doUpstairdBathroomDialogue = false;
                cabinGameManager.cabinHouseManager.upstairsBathroomDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 8);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.doDownstairsBathroomDialogue && !cabinGameManager.cabinHouseManager.downstairsBathroomDialogueDone)
            {
                cabinGameManager.cabinHouseManager.doDownstairsBathroomDialogue = false;
                cabinGameManager.cabinHouseManager.downstairsBathroomDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 9);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.dofishingAreaDialogue && !cabinGameManager.cabinHouseManager.fishingAreaDialogueDone)
            {
                cabinGameManager.cabinHouseManager.dofishingAreaDialogue = false;
                cabinGameManager.cabinHouseManager.fishingAreaDialogueDone = true;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 10);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else if (cabinGameManager.cabinHouseManager.doBasementDoorDialogue && !cabinGameManager.cabinHouseManager.basementDoorDialogueDone)
            {
                cabinGameManager.cabinHouseManager.doBasementDoorDialogue = false;
                cabinGameManager.cabinHouseManager.basementDoorDialogueDone = true;
                DialogueLua.SetVariable(mikeCabinVariableIndex, 16);
                DialogueManager.StartConversation(mikeCabinConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
            }
        }
        else if (state == State.GoToMainDoor || state == State.GettingCooler ||
                (state == State.PutDownCooler))
        {
            previousState = state;
            talkingToMike = true;
            cabinGameManager.playerTalking = true;
            animator.SetInteger("State", 1);
            moving = false;
            go = false;
            navAgent.enabled = false;
            if (Random.Range(0f, 1f) > .5f)
            {
                DialogueLua.SetVariable(mikeCabinVariableIndex, 10);
            }
            else
            {
                DialogueLua.SetVariable(mikeCabinVariableIndex, 11);
            }

            DialogueManager.StartConversation(mikeCabinConvoDatabase);
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
            cabinGameManager.playerController.firstPersonController.enabled = false;
            cabinGameManager.uiManager.inCoversation = true;
        }
        else if (state == State.WaitForPlayerCabin || state == State.GotToPlayerCabin)
        {
            // While the tour runs, tour one-liner 11 plays. Otherwise a conversation under a
            // different title and index variable starts.
            if (cabinGameManager.cabinHouseManager.isMikeTouring)
            {
                talkingToMike = true;
                cabinGameManager.playerTalking = true;
                mikeLostTruck = false;
                DialogueLua.SetVariable(mikeOneLinerVariableIndex, 11);
                DialogueManager.StartConversation(mikeOneLinerConvoDatabase);
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.playerController.firstPersonController.enabled = false;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else
            {
                talkingToMike = true;
                cabinGameManager.playerTalking = true;
                mikeLostTruck = false;

                DialogueLua.SetVariable("TouringIndex", 11);
                DialogueManager.StartConversation("Creepy Man Tour");
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.playerController.firstPersonController.enabled = false;
                cabinGameManager.uiManager.inCoversation = true;
            }
        }
        else
        if (state == State.SittingOnCouch)
        {
            // A talk on the couch starts another title and index variable and blends the head to
            // the player.
            cabinGameManager.playerTalking = true;
            mikeLostTruck = false;
            DialogueLua.SetVariable("HostPostJumpscareIndex", 4);
            DialogueManager.StartConversation("Creepy Man Nodes");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
            cabinGameManager.playerController.firstPersonController.enabled = false;
            cabinGameManager.uiManager.inCoversation = true;
            StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
        }
        
        else if (state == State.AtAfterShowerPoint && !afterShowerConvoDone)
        {
            afterShowerConvoDone = true;
            StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
            cabinGameManager.playerTalking = true;
            mikeLostTruck = false;
            DialogueLua.SetVariable("FishingConvoIndex", 1);
            DialogueManager.StartConversation("Mike Fishing Conversation");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
            cabinGameManager.playerController.firstPersonController.enabled = false;
            cabinGameManager.uiManager.inCoversation = true;
        }
        else if (preFishingConversation)
        {
            StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
            // Switching to FishingTalking keeps Mike facing the player until EndConvo re-sends him
            // through ResetAfterPreFishingConvo.
            state = State.FishingTalking;
            cabinGameManager.playerTalking = true;
            mikeLostTruck = false;
            DialogueLua.SetVariable("FishingConvoIndex", 2);
            DialogueManager.StartConversation("Mike Fishing Conversation");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
            cabinGameManager.playerController.firstPersonController.enabled = false;
            cabinGameManager.uiManager.inCoversation = true;
        }
        else if (isHit)
        {
            isHit = false;
            StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
            cabinGameManager.playerTalking = true;
            mikeLostTruck = false;
            // Range(1, 8) picks a hit line from 1 to 7.
            DialogueLua.SetVariable("MikeHitIndex", Random.Range(1, 8));
            DialogueManager.StartConversation("Mike Fishing Hit");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
            cabinGameManager.playerController.firstPersonController.enabled = false;
            cabinGameManager.uiManager.inCoversation = true;
        }
        else
            if (waitingForPlayer)
        {
            StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
            cabinGameManager.playerTalking = true;
            mikeLostTruck = false;
            // Same line as the pre-fishing talk. Here waitingForPlayer is cleared by
            // ResetAfterPreFishingConvo when the talk ends.
            DialogueLua.SetVariable("FishingConvoIndex", 2);
            DialogueManager.StartConversation("Mike Fishing Conversation");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
            cabinGameManager.playerController.firstPersonController.enabled = false;
            cabinGameManager.uiManager.inCoversation = true;
        }
        else if (reachedConvo)
        {
            StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
            cabinGameManager.playerTalking = true;
            mikeLostTruck = false;
            
            DialogueLua.SetVariable("FishingConvoIndex", 3);
            DialogueManager.StartConversation("Mike Fishing Conversation");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
            cabinGameManager.playerController.firstPersonController.enabled = false;
            cabinGameManager.uiManager.inCoversation = true;
        }
        else if (rodPickedUp)
        {
            // The rod line 4 plays once. Later talks after picking up the rod use line 5.
            if(!rodPickedUpConvo)
            {
                rodPickedUpConvo = true;
                StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
                cabinGameManager.playerTalking = true;
                mikeLostTruck = false;

                DialogueLua.SetVariable("FishingConvoIndex", 4);
                DialogueManager.StartConversation("Mike Fishing Conversation");
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.playerController.firstPersonController.enabled = false;
                cabinGameManager.uiManager.inCoversation = true;
            }
            else
            {
                StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
                cabinGameManager.playerTalking = true;
                mikeLostTruck = false;

                DialogueLua.SetVariable("FishingConvoIndex", 5);
                DialogueManager.StartConversation("Mike Fishing Conversation");
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
                cabinGameManager.playerController.firstPersonController.enabled = false;
                cabinGameManager.uiManager.inCoversation = true;
            }
           
        }

        // These two always run, even when no branch above started a conversation.
        cabinGameManager.uiManager.ClearControlsText();
        SubTextManager.GetInstance().HideSubText();
    }


    int previousCarCrashOneLinerIndex = 0;

    /// <summary>
    /// Sets the crash line index and starts the conversation itself, then switches the player to
    /// the driving-talk state and calls MikeTalks.
    /// </summary>
    public void StartConvoCarCrashOneLiner()
    {
        MikeLookAtPlayer();
        // Range(18, 22) picks a line from 18 to 21.
        int randomIndex = Random.Range(18, 22);
        previousCarCrashOneLinerIndex = randomIndex;
        DialogueLua.SetVariable(mikeCabinVariableIndex, randomIndex );
        DialogueManager.StartConversation(mikeCabinConvoDatabase);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingDriving);
        cabinGameManager.MikeTalks();
    }

    private IEnumerator _PickUpSuitcase()
    {
        // The truck door is opened only for the first pickup, when the suitcase has not been
        // picked up before.
        if (!cabinGameManager.cabinHouseManager.cabinSuitcase.pickedUpOnce)
        {
            var truckDoorOpenDone = false;
            if (!cabinGameManager.truckController.truckBackDoor.doorOpen)
            {
                if (!truckDoorOpenDone)
                {
                    truckDoorOpenDone = true;
                    cabinGameManager.truckController.truckBackDoor.InteractDoor();
                }
                yield return new WaitForSeconds(.5f);
            }
        }


        // One-second pause before lifting, after any door wait above.
        yield return new WaitForSeconds(1f);
        rightRigSuitcase.weight = 1f;

        cabinGameManager.cabinHouseManager.cabinSuitcase.transform.parent = suitcaseholdingParent;
        cabinGameManager.cabinHouseManager.cabinSuitcase.transform.localPosition = suitcaseHoldingPosition;
        cabinGameManager.cabinHouseManager.cabinSuitcase.transform.localEulerAngles = suitcaseHoldingRotation;
        isHoldingSuitcase = true;
        // The suitcase may have no Rigidbody, so it is checked before making it kinematic.
        if(cabinGameManager.cabinHouseManager.cabinSuitcase.rBody != null)
            cabinGameManager.cabinHouseManager.cabinSuitcase.rBody.isKinematic = true;
        // Layer 2 while carried, the same layer Mike uses while carrying the cooler indoors.
        cabinGameManager.cabinHouseManager.cabinSuitcase.gameObject.layer = 2;
        // GoUpstairs changes the state, which ends the PickingUpSuitcase facing loop.
        GoUpstairs();
    }
    IEnumerator _PutDownCooler()
    {
        var timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            FaceTarget(lookAtPutDownCooler.position);
            yield return null;
        }

        // Releasing the hand rigs and reparenting to the house holder leaves the cooler at rest in
        // the house. GoToHarper runs only after a half-second pause.
        leftRigCooler.weight = 0f;
        rightRigCooler.weight = 0f;
        cooler.parent = coolerHouseParent;
        cooler.localPosition = Vector3.zero;
        cooler.localEulerAngles = Vector3.zero;
        isHoldingCooler = false;
        minicooler.PutDown();
        yield return new WaitForSeconds(.5f);
        GoToHarper();
        // The cooler component is enabled and its items moved to new layers only after Mike has
        // started walking away.
        minicooler.enabled = true;
        minicooler.gameObject.layer = 0;
        minicooler.SetMiniCoolerItemsLayer();
    }

    /// <summary>
    /// Resumes the errand interrupted in PlayerTalkToMike, then clears previousState so it is not
    /// resumed twice.
    /// </summary>
    public void EndConvo(Action firstConvoOver)
    {
        talkingToMike = false;
        StartCoroutine(_UpdateHeadRig(headRig, 0f, .5f));

        if(previousState == State.GoToMainDoor)
        {
            GotToMainDoor();
        }
        else if(previousState == State.GettingCooler)
        {
            GotToTrunk();
        }
        else if(previousState == State.PutDownCooler)
        {
            GoInsidePutDownCooler();
        }

        previousState = State.None;
        // This also restarts a fishing leg paused by a click or by waiting for the player.
        ResetAfterPreFishingConvo();
    }

    #region Fishing

     /// <summary>
     /// The fishing flag is saved to PlayerPrefs as soon as this step begins.
     /// </summary>
     public void GoToPostShowerPoint()
     {
         PlayerPrefs.SetInt(PlayerPrefKeys.FISHING, 1);
         headRig.weight = 1f;
         MikeLookAtPlayer();
         // CabinDoor.mikeWillClose is a static flag, cleared here and on each later fishing move.
         CabinDoor.mikeWillClose = false;
         transform.position = waypointOutsideBackDoor.position;
         fishingRod.SetActive(true);
         lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
         state = State.GoToAfterShowerPoint;
         // The first leg heads for waypointPostPee, which serves here as the post-shower meeting
         // point.
         SetDestinationFishing(waypointPostPee);
         walkingTalkCollider.enabled = true;
         couchTalkCollider.enabled = false;
         
         OnMikeGoesToPostShowerPointWithFishingRod?.Invoke();
         livingRoomTv.TurnOff(true);
     }

     public void GoToPlayerAfterShowerPoint()
     {
         
         state = State.GoToPlayerAfterShowerPoint;
         SetDestinationFishing(cabinGameManager.playerController.firstPersonController.transform);
     }

     /// <summary>
     /// Places Mike directly at the post-shower spot with the rod, skipping the walk from the back
     /// door.
     /// </summary>
     public void TeleportToShowerPoint()
     {
         moving = false;
         go = false;
         MikeLookAtPlayer();
         state = State.AtAfterShowerPoint;
         animator.SetInteger("State", 5);
         navAgent.enabled = false;
         transform.position = waypointPostShower.position;
         transform.localRotation = waypointPostShower.localRotation;
         lookPos = cabinGameManager.playerController.firstPersonController.transform.position;
         fishingRod.SetActive(true);
         state = State.AtAfterShowerPoint;
         walkingTalkCollider.enabled = true;
         couchTalkCollider.enabled = false;
     }

     /// <summary>
     /// From index 0, the first call with true moves to 1, the shed, and the second to 2, the
     /// fishing spot, where goSitDown is set. Any other index keeps the previous
     /// nextFishingDestination, so passing false re-sends whichever leg is current.
     /// </summary>
     public void SetFishingNextPoint(bool nextPoint = true)
     {
         navAgent.enabled = true;
         state = State.FishingGoingToNextPoint;
         // Passing false re-sends the current leg, used after the light, the bucket and talks.
         // true advances to the next leg.
         if (nextPoint)
             fishingDestinationIndex += 1;
         if (fishingDestinationIndex == 1)
         {
             lookPos = waypointShedLookPosition.position;
             nextFishingDestination = waypointShed;
         }
         else
         if (fishingDestinationIndex == 2) //sit
         {
             nextFishingDestination = waypointFishing;
             goSitDown = true;
         }
         
         
         SetDestinationFishing(nextFishingDestination);
         // The head aim is zeroed after the destination is set, because SetDestinationFishing does
         // not touch the head when lookatPlayer is false.
         headRig.weight = 0f;
         CabinDoor.mikeWillClose = false;
         gameObject.layer = 0;
         
     }
     /// <summary>
     /// Sets index 1 explicitly, so the shed-light leg restarts whatever the previous index was.
     /// </summary>
     public void GoToShedLight()
     {
         CabinDoor.mikeWillClose = false;

         navAgent.enabled = true;
         state = State.FishingGoingToNextPoint;
         nextFishingDestination = waypointShedLight;
         SetDestinationFishing(nextFishingDestination);
         headRig.weight = 0f;
         fishingDestinationIndex = 1;
         gameObject.layer = 0;
         
         // Fishing music starts once. If it is already playing, a second call leaves it and the
         // ambience alone.
         if (!GenericAudioReferences.instance.fishingMusic.isPlaying)
         {
             GenericAudioReferences.instance.fishingMusic.Play();
             StartCoroutine(FadeAudioSource.StartFade(GenericAudioReferences.instance.fishingMusic, 20, 1f, 0f));
             GenericAudioReferences.instance.ReduceCabinAmbienceWhilePlayingFishingMusic();
         }
     }
     /// <summary>
     /// Index 2 with waypointBucket as the target. The arrival branch picks up the bucket when Mike
     /// is not holding it and goSitDown is false.
     /// </summary>
     public void GoToBucketPickUp()
     {
         
         navAgent.enabled = true;
         state = State.FishingGoingToNextPoint;
         nextFishingDestination = waypointBucket;
         SetDestinationFishing(nextFishingDestination);
         headRig.weight = 0f;
         fishingDestinationIndex = 2;
         // Layer 1 on the way to the bucket. The put-down leg below returns him to layer 0.
         gameObject.layer = 1;
     }
     public void GoToBucketPutDown()
     {
         
         navAgent.enabled = true;
         state = State.FishingGoingToNextPoint;
         nextFishingDestination = waypointBucketPutdown;
         SetDestinationFishing(nextFishingDestination);
         headRig.weight = 0f;
         fishingDestinationIndex = 2;
         gameObject.layer = 0;
     }

     public void ResetAfterPreFishingConvo()
     {
         // After a talk that interrupted the shed leg before the light was on, he goes back to the
         // light. Otherwise the current leg is re-sent without advancing the index.
         if (preFishingConversation)
         {
             // The rules mirror the wait branch: light first if it is still off, then the bucket
             // leg if that was the target, otherwise the current leg is re-sent.
             if (fishingDestinationIndex == 1 && !shedLightTurnedOn)
             {
                 GoToShedLight();
             }
             else if (fishingDestinationIndex == 2 && nextFishingDestination == waypointBucket)
                 GoToBucketPickUp();
             else
                 SetFishingNextPoint(false);
         }

         preFishingConversation = false;
         waitingForPlayer = false;
     }

     /// <summary>
     /// Lets other code move Mike into FishingReachedNextPoint, where he waits for the player to
     /// come within 2 units and then talks.
     /// </summary>
     public void SetStateToReached()
     {
         state = State.FishingReachedNextPoint;
     }
     
     public void PickUpBucket()
     {
         state = State.PickingUpBucket;
         StartCoroutine(_PickUpBucket());
     }

     /// <summary>
     /// One frame passes after reparenting before the bucket sound plays and the hold pose is set.
     /// </summary>
     private IEnumerator _PickUpBucket()
     {
         rightRigBucket.weight = 1f;
         bucket.transform.parent = bucketholdingParent;
         yield return null;
         bucketAS.Play();
         bucket.transform.localPosition = bucketHoldingPosition;
         bucket.transform.localEulerAngles = bucketHoldingRotation;
         // The handle is rotated to its carried pose. _PutdownBucket sets it back to zero.
         bucketHandle.localEulerAngles = new Vector3(135.483f , 0.07800293f, -0.3609924f);
         isHoldingBucket = true;
         
         yield return new WaitForSeconds(.5f);
         // Half a second after lifting, Mike walks to the put-down point, still at index 2.
         GoToBucketPutDown();
     }
     public void PutdownBucket()
     {
         state = State.PuttingDownBucket;
         StartCoroutine(_PutdownBucket());
     }
    /// <summary>
    /// The put-down parent is activated a frame before the bucket is attached to it.
    /// </summary>
    private IEnumerator _PutdownBucket()
     {
         yield return new WaitForSeconds(.5f);
         rightRigBucket.weight = 0f;
         
         
         bucketPutDownParent.gameObject.SetActive(true);
         yield return null;
         bucketAS.Play();
         bucket.transform.parent = bucketPutDownParent;
         bucket.transform.localPosition = Vector3.zero;
         bucket.transform.localEulerAngles = Vector3.zero;
         bucketHandle.localEulerAngles = new Vector3(0f , 0f, 0f);
         isHoldingBucket = false;
         
         yield return new WaitForSeconds(.5f);
         // With index 2 kept and goSitDown set, the next arrival without the bucket sits down to
         // fish.
         SetFishingNextPoint(false);
     }
     public void SitDownFishing()
     {
         StartCoroutine(_SitDownFishing());
     }
     /// <summary>
     /// Mike hands over to the separate fishing character. This object is deactivated, so its
     /// Update and coroutines stop.
     /// </summary>
     private IEnumerator _SitDownFishing()
     {
         yield return new WaitForSeconds(.5f);
         cabinGameManager.mikeFishing.gameObject.SetActive(true);
         cabinGameManager.mikeFishing.SatDown();
         gameObject.SetActive(false);
     }

     public void TurnOnShedLight()
     {
     }

     /// <summary>
     /// A hit during a fishing walk halts him in the waiting state. The hit line plays only when no
     /// earlier branch of PlayerTalkToMike matches.
     /// </summary>
     public void MikeFishingHit()
     {
         isHit = true;
         if (state == State.FishingGoingToNextPoint)
         {
             navAgent.enabled = false;
             animator.SetInteger("State", 5);
             state = State.FishingWaitForPlayer;
             waitingForPlayer = true;
         }
         // MikeTalks is called even when Mike was not walking, so a hit during any state asks for
         // a talk.
         cabinGameManager.MikeTalks();
     }

     /// <summary>
     /// Blends headRig out and the board rig in over the same half second. LookAtPlayerAfterFishing
     /// reverses both.
     /// </summary>
     public void LookAtFishingBoard()
     {
         StartCoroutine(_UpdateHeadRig(headRig, 0f, .5f));
         StartCoroutine(_UpdateHeadRig(headRigFishingBoard, 1f, .5f));
     }
     public void LookAtPlayerAfterFishing()
     {
         StartCoroutine(_UpdateHeadRig(headRig, 1f, .5f));
         StartCoroutine(_UpdateHeadRig(headRigFishingBoard, 0f, .5f));
     }

     /// <summary>
     /// Rebuilds the carry pose by hand, but isHoldingCooler ends false. The cooler talk lines and
     /// the porch check then do not apply while he walks in.
     /// </summary>
     IEnumerator _TestingSetAtPuttingDownCooler()
     {
         suitcaseDialogueDone = true;
         transform.position = waypointPutDownCooler.transform.position;
         animator.SetInteger("State", 1);
         animator.SetBool("Sitting", false);
         var objectArray = aimConstraint.data.sourceObjects;;
         objectArray.SetTransform(0, fpsFaceObject.transform);
         aimConstraint.data.sourceObjects = objectArray;
         rigBuilder.Build();
         transform.parent = null;
         leftRigCooler.weight = 1;
         rightRigCooler.weight = 1;
         cooler.parent = coolerholdingParent;
         cooler.localPosition = coolerHoldingPosition;
         cooler.localEulerAngles = coolerHoldingRotation;
         cooler.gameObject.AddComponent<Rigidbody>();
         minicooler.rBody = cooler.GetComponent<Rigidbody>();
         cooler.GetComponent<Rigidbody>().isKinematic = true;
         yield return new WaitForSeconds(.5f);
         isHoldingCooler = false;
         pickedUpCooler = true;
         reachedMaindoor = true;
         leftTruck = true;
         GoInsidePutDownCooler();
         truckTalkCollider.enabled =false;
         walkingTalkCollider.enabled = true;
         footstepSystem.SetInsideCabinGroundType();
     }
     
     
     /// <summary>
     /// Places Mike at the toilet waypoint in the GoToToiler state with the toilet door flagged
     /// occupied, as GotToToilet would, without walking there.
     /// </summary>
     IEnumerator _TestingStartInToilet()
     {
         suitcaseDialogueDone = true;
         transform.position = waypointInsideToilet.transform.position;
         animator.SetInteger("State", 1);
         animator.SetBool("Sitting", false);
         var objectArray = aimConstraint.data.sourceObjects;
         objectArray.SetTransform(0, fpsFaceObject.transform);
         aimConstraint.data.sourceObjects = objectArray;
         rigBuilder.Build();
         transform.parent = null;
         cooler.gameObject.AddComponent<Rigidbody>();
         minicooler.rBody = cooler.GetComponent<Rigidbody>();
         cooler.GetComponent<Rigidbody>().isKinematic = true;
         yield return new WaitForSeconds(.5f);
         isHoldingCooler = false;
         pickedUpCooler = true;
         reachedMaindoor = true;
         leftTruck = true;
		 state = State.GoToToiler;
         cabinGameManager.cabinHouseManager.toiletDoor.mikeIsInside = true;
         stockFridgeConversationDone = true;
         truckTalkCollider.enabled =false;
         walkingTalkCollider.enabled = true;
         footstepSystem.SetInsideCabinGroundType();
     }
     
     /// <summary>
     /// Starts Mike near the bedroom with the early talks marked done and hands over to the cabin
     /// follow through GoToHarper.
     /// </summary>
     IEnumerator _TestingBeforeHostScare()
     {
         suitcaseDialogueDone = true;

         transform.position = waypointCloseToBedroom.transform.position;
         animator.SetInteger("State", 1);
         animator.SetBool("Sitting", false);
         var objectArray = aimConstraint.data.sourceObjects;
         objectArray.SetTransform(0, fpsFaceObject.transform);
         aimConstraint.data.sourceObjects = objectArray;
         rigBuilder.Build();
         transform.parent = null;
         cooler.gameObject.AddComponent<Rigidbody>();
         minicooler.rBody = cooler.GetComponent<Rigidbody>();
         cooler.GetComponent<Rigidbody>().isKinematic = true;
         yield return new WaitForSeconds(.5f);
         isHoldingCooler = false;
         pickedUpCooler = true;
         reachedMaindoor = true;
         leftTruck = true;
         stockFridgeConversationDone = true;
         postWashroomDialogueDone = true;
         GoToHarper();
         truckTalkCollider.enabled =false;
         walkingTalkCollider.enabled = true;
        footstepSystem.SetInsideCabinGroundType();
        
            
    }
    
    /// <summary>
    /// Skips to the couch. SitOnCouch raises the couch event and then the TV is turned on.
    /// </summary>
    IEnumerator _TestingAfterHostTour()
     {
         suitcaseDialogueDone = true;

        var objectArray = aimConstraint.data.sourceObjects;;
         objectArray.SetTransform(0, fpsFaceObject.transform);
         aimConstraint.data.sourceObjects = objectArray;
         rigBuilder.Build();
         transform.parent = null;
         cooler.gameObject.AddComponent<Rigidbody>();
         minicooler.rBody = cooler.GetComponent<Rigidbody>();
         cooler.GetComponent<Rigidbody>().isKinematic = true;
         yield return new WaitForSeconds(.5f);
         isHoldingCooler = false;
         pickedUpCooler = true;
         reachedMaindoor = true;
         leftTruck = true;
         stockFridgeConversationDone = true;
         postWashroomDialogueDone = true;
        truckTalkCollider.enabled =false;
        walkingTalkCollider.enabled = true;
        footstepSystem.SetInsideCabinGroundType();
        navAgent.enabled = false;
        SitOnCouch();
        livingRoomTv.TurnOn(true);
        Debug.Log("TestingAfterHostTour TurnOn");
     }

    #endregion
}
