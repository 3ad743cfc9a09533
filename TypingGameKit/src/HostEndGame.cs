/*
 * Runs the host character's scripted behaviour for the final chapter. Public entry methods, called
 * from outside this class, set State and a navmesh destination. Update then reads State each frame
 * to detect arrival at navTarget, turn the body and decide through DeathManager whether the player
 * is caught. On arrival the agent is switched off, and either a coroutine or a later outside call
 * picks the next beat, so coroutines that branch on State must start after the arrival State is
 * written. Shared state includes the static CabinDoor flags, the player and host areas on the
 * CabinPosition singleton, the one-frame micShouted and stoolWasPutDown signals, and the lunge
 * fields that Update applies after its state block.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Animations.Rigging;
using UnityEngine.Audio;

/// <summary>
/// Scripted state machine for the host in the final chapter. Update polls the current State every
/// frame. Arrival checks, coroutines and animation events move it to the next State, and each State
/// also runs its own catch rules.
/// </summary>
public class HostEndGame : MonoBehaviour, Iinteractable
{
    /// <summary>
    /// Almost every branch reads through this reference: the player controller, the house doors,
    /// the triggers and the UI. It has to be assigned in the inspector, because Start already calls
    /// into it.
    /// </summary>
    [SerializeField] private CabinGameManager cabinGameManager;
    /// <summary>
    /// Serialized for the inspector, but Start replaces both this and animator with the components
    /// on the same GameObject. An inspector value only matters before Start runs.
    /// </summary>
    [SerializeField] public NavMeshAgent navMeshAgent;
    [SerializeField] public Animator animator;
    /// <summary>
    /// Head look-at rig. LookAtPlayer, LookAtPlayerDelay and every talk branch blend it up, and
    /// LookReset and EndConvo fade it down. CloseJumpscareWindow and HeardPhoneCallCoroutine set it
    /// straight to 1. BreakDoor, AfterBreakingDoor, SearchBedroomAfterPause and the under-attic
    /// arrival set it straight to 0.
    /// </summary>
    [SerializeField] private Rig headRig;
    /// <summary>
    /// Point on the host used three ways: the centre-of-view test at the main door, the look test
    /// from the attic in GoAwayCoroutine, and the player's lookAt target during conversations.
    /// </summary>
    public Transform playerLookHere;
    public int maxAnimations = 2;
    bool go;
    public bool moving;
    /// <summary>
    /// Every SetDestination variant writes this as the target position plus one unit along the
    /// target's forward. FaceTarget declares a local of the same name, which hides this field
    /// inside that method.
    /// </summary>
    Vector3 lookPos;
    /// <summary>
    /// Position that every arrival test measures against. Only the SetDestination variants write
    /// it, so a state whose Update branch compares against navTarget must be entered through one of
    /// them, or it compares against the previous target.
    /// </summary>
    Vector3 navTarget;
    [SerializeField] private float speedToWaypointJumpscare1 = 6f;
    [SerializeField] private float speedToWaypointJumpscare2 = 4f;
    /// <summary>
    /// Units per second for the first, faster leg of the phone-call run. That leg uses MoveTowards
    /// with the agent off, so the navmesh agent's settings do not limit it. At 6 and 60 fps, each
    /// frame moves 0.1 units.
    /// </summary>
    [SerializeField] private float speedToWaypoint1 = 6f;
    /// <summary>
    /// Speed of the second leg toward waypointHeardPhoneCall2, during which the host turns to face
    /// the player rather than the path.
    /// </summary>
    [SerializeField] private float speedToWaypoint2 = 4f;
    /// <summary>
    /// Explicit implementation so Iinteractable can reach this GameObject without adding a second
    /// public member.
    /// </summary>
    GameObject Iinteractable.gameObject { get { return gameObject; } }
    /// <summary>
    /// Renderer whose whole material array SetNormalMaterial and SetAngryMaterial replace in one
    /// assignment.
    /// </summary>
    public SkinnedMeshRenderer meshRenderer;
    public Material[] normalMaterials;
    /// <summary>
    /// Applied in Start and again by GoToMainDoor. The swap replaces every slot at once rather than
    /// editing single materials.
    /// </summary>
    public Material[] angryMaterials;

    /// <summary>
    /// Unity stores enum fields as their integer value. Inserting or reordering members here shifts
    /// the State that scenes and prefabs have saved, so add new members at the end.
    /// </summary>
    public enum State { GoingToMainDoor, AtMainDoor, GoingToInfrontOfMainDoor, AtInfrontOfMainDoor, AtInfrontOfMainDoorDontMove, GoingToPlayer, AtPlayer,
        LookAroundBeforeFireplace, GoingToFirePlace, AtFirePlace, StareAtPlayer, GoingToPlayer2, WaitForPlayer2, AtPlayer2, RunToDoor, AtDoorHitting, FinishedHitting, Haunting, GoingToPlayer3,
        GoingToBasementLookAtPoint1, AtBasementLookAtPoint1, GoingToBasementLookAtPoint2, AtBasementLookAtPoint2, GoingToBasementLookAtPoint3, AtBasementLookAtPoint3,
        GoingToBasementLookAtPoint4, AtBasementLookAtPoint4, GoingToHiddenRoom, AtHiddenRoom, GoingToCloseJumpscarePoint, Chasing, GoingToPhoneCallPoint, ChaseWait,
        RunningToBedroomDoor, AtBedroomDoor, GoingToBedroomLookAtPoint1, AtBedroomLookAtPoint1, GoingToBedroomLookAtPoint2, AtBedroomLookAtPoint2, GoingToBedroomLookAtPoint3, AtBedroomLookAtPoint3,
        DoorBellRang, GoingToBedroomWindowLookAtPoint, AtBedroomWindowLookAtPoint, GoingToPlayer4, GoingDownstairs, Chasing2, GoingToUnderAttic, AtUnderAttic, AtUnderAtticLookingUp,
        AtUnderAtticLookingAtWindow, GoingAway, WaitingDownstairs, GoingToToiletPoint, AtToiletPoint, GoingToLivingRoomPoint, AtLivingRoomPoint, GoingToTable, AtTable }
    /// <summary>
    /// The switch that Update branches on. States with no branch or an empty branch in Update, such
    /// as LookAroundBeforeFireplace, AtInfrontOfMainDoorDontMove, StareAtPlayer or Haunting, leave
    /// the host doing nothing here until an outside call or a coroutine moves him on.
    /// </summary>
    public State state;
    public AudioSource huhAS;
    /// <summary>
    /// PlayHuh picks one clip at random from this array on each call.
    /// </summary>
    public AudioClip[] huhClips;
    public Transform waypointMainDoor;
    public Transform lookAtMainDoor;
    public AudioSource doorBellAS;
    /// <summary>
    /// PlayDoorBell and PlayDoorBellSingle share doorBellAS, so starting one replaces whatever clip
    /// the other was playing.
    /// </summary>
    [SerializeField] private AudioClip[] doorBellSounds;
    [SerializeField] private AudioClip[] doorBellSingleSounds;
    float LookAroundTimer;
    /// <summary>
    /// Written only through SetPlayerInCrouchTrigger. The main-door relief check also needs the
    /// controller to report crouching, so standing inside the trigger is not enough.
    /// </summary>
    public bool playerInCrouch;
    /// <summary>
    /// Once set, the relief subtitle at the main door cannot fire again, because nothing in this
    /// class clears it.
    /// </summary>
    public bool playerSawDavidOnce;
    public Transform waypointInFrontMainDoor;
    public Transform lookAtInFrontMainDoor;
    public Transform waypointInFrontFireplace;
    public Transform lookAtFireplace;
    public Transform waypointHitDoor;
    public Transform lookAtHitDoor;
    /// <summary>
    /// Set when the fireplace talk starts, so the talk is not restarted on later frames while the
    /// player stays near. Nothing here resets it.
    /// </summary>
    public bool firePlaceConvoDone;
    public AudioSource hammerHitAS;
    public AudioClip[] hammerHitClips;
    /// <summary>
    /// Counts PlayHammerHit calls during the back-door hammering. Hit five sets finalHit.
    /// </summary>
    int hitCount;
    /// <summary>
    /// Gates both BreakdoorHandle and the release logic in EndHitting. It is set either by the
    /// fifth hit or, after a premature handle break, at the end of EndHitting.
    /// </summary>
    bool finalHit;
    /// <summary>
    /// Animator on the back-door handle. It is enabled only when the Break trigger is sent, so
    /// before that it plays nothing.
    /// </summary>
    public Animator doorHandle;
    public ParticleSystem spark;
    /// <summary>
    /// When true, the end of a hammer cycle leads to JumpscareInitialize instead of a sweep. It
    /// also forces finalHit for the next EndHitting call.
    /// </summary>
    public bool handleBreakPremature;
    [Header("Basement")]
    public Transform waypointBasementLookAround1;
    public Transform lookAtBasementLookAround1;
    public Transform waypointBasementLookAround2;
    public Transform lookAtBasementLookAround2;
    public Transform waypointBasementLookAround3;
    public Transform lookAtBasementLookAround3;
    public Transform waypointBasementLookAround4;
    public Transform lookAtBasementLookAround4;
    public Transform waypointHiddenRoom;
    public Transform lookAtHiddenRoom;
    /// <summary>
    /// Set by MicShouted. In the basement At states any shout is a catch. In
    /// GoingToBasementLookAtPoint1 a shout counts only once the host is in the basement. In the
    /// bedroom and attic states it counts only while the player hides in the closet and the host is
    /// in the bedroom.
    /// </summary>
    public bool micShouted;
    /// <summary>
    /// Centre of the 2-unit zone the player must stand in during CloseJumpscareWindow for the close
    /// jumpscare to start.
    /// </summary>
    public Transform closeToDoorTransform;
    /// <summary>
    /// Position and rotation the host snaps to when the dark hidden door is opened.
    /// </summary>
    public Transform closeJumpscarePoint1;
    /// <summary>
    /// Target of the 0.3 s scripted step before the close lunge. Both its position and its local
    /// rotation are blended toward.
    /// </summary>
    public Transform closeJumpscarePoint2;
    /// <summary>
    /// Point that has to be on screen, anywhere in the viewport, for the close jumpscare to start.
    /// </summary>
    public Transform closeJumpscareLookAtPoint;
    /// <summary>
    /// True from the moment CloseJumpscareWindow sees the player until the lunge begins. Update
    /// moves the host toward closeJumpscarePoint2 only while it is set.
    /// </summary>
    bool goingToWaypointJumpscare1;
    bool playerAnim;
    /// <summary>
    /// Seconds since the close step started. It drives both the rotation blend and the 0.3 s
    /// threshold for the kill.
    /// </summary>
    float closeLungeTimer;
    public Transform waypointHeardPhoneCall1;
    public Transform waypointHeardPhoneCall2;
    /// <summary>
    /// True for the first leg of the phone-call run. It is cleared on reaching
    /// waypointHeardPhoneCall1, so the second leg runs from the next frame.
    /// </summary>
    bool goingToWaypoint1;
    /// <summary>
    /// Running-footstep source. HeardPhoneCallCoroutine starts it, and it stops when the host
    /// reaches the second phone-call waypoint.
    /// </summary>
    public AudioSource runningAS;
    /// <summary>
    /// Makes TriggerPhoneCall fire at most once, whichever call reaches it first.
    /// </summary>
    bool phoneCallDone;
    [Header("Bedroom")]
    public Transform waypointOutsideBedroom;
    public Transform lookAtOutsideBedroom;
    public Transform waypointBedroomLookAround1;
    public Transform lookAtBedroomLookAround1;
    public Transform waypointBedroomLookAround2;
    public Transform lookAtBedroomLookAround2;
    public Transform waypointBedroomLookAround3;
    public Transform lookAtBedroomLookAround3;
    public Transform waypointBedroomWindow;
    public Transform lookAtBedroomWindow;
    public Transform waypointDownstairs;
    /// <summary>
    /// Creak source used during every look-around pause, in the house and in the bedroom.
    /// </summary>
    public AudioSource creakAS;
    [SerializeField] private AudioClip[] creakClips;
    /// <summary>
    /// Head rig toward the bedroom door. It is raised 0.25 s after the single doorbell in
    /// LookAroundBedroom3 and faded 1 s later as windowRig takes over.
    /// </summary>
    [SerializeField] private Rig doorRig;
    /// <summary>
    /// Raised at the doorbell and faded by GoDownstairsCoroutine. The under-attic arrival zeroes it
    /// outright, and LookAtPlayer zeroes it too.
    /// </summary>
    [SerializeField] private Rig windowRig;
    /// <summary>
    /// Opened on reaching the bedroom window and closed at the start of GoDownstairsCoroutine.
    /// </summary>
    [SerializeField] private openBlinds openBlinds;
    /// <summary>
    /// Raised when the host looks up under the attic. It is faded when he turns to the attic window
    /// and again when he starts to leave.
    /// </summary>
    [SerializeField] private Rig atticRig;
    public Transform waypointUnderattic;
    public Transform lookAtAtticWall;
    public Transform lookAtAttic;
    public Transform lookAtAtticWindow;
    [SerializeField] private Rig atticWindowRig;
    /// <summary>
    /// Exit waypoint. Reaching it in GoingAway deactivates the whole GameObject.
    /// </summary>
    public Transform waypointGoAway;
    /// <summary>
    /// Counted as noise with micShouted and the closet light switch in the bedroom-sweep rules. It
    /// is left out of the Chasing2 and under-attic rules, which use micShouted alone.
    /// </summary>
    public bool stoolWasPutDown;
    public GameObject diningTableNormal;
    public GameObject diningTableFallen;
    /// <summary>
    /// Replaces diningTableFallen in GoingAway. It is shown only if the first fall already
    /// happened.
    /// </summary>
    public GameObject diningTableFallenPostEndGame;
    /// <summary>
    /// Guards the first table fall, which three places can trigger: GoingToPlayer3,
    /// GoingToBasementLookAtPoint1 and the table look-around. Whichever runs first wins. Only the
    /// last two also enable backDoorBlocker.
    /// </summary>
    public bool tableFlipped;
    public bool tableFlipped2;
    public GameObject sofaNormal;
    public GameObject sofaMoved;
    /// <summary>
    /// Guards the sofa swap in LookAroundWhenPlayerInBasement, so it happens at most once.
    /// </summary>
    public bool isSofaMoved;
    public Transform waypointToilet;
    public Transform waypointLivingRoom;
    public Transform waypointTable;
    /// <summary>
    /// Destination used instead of the player's own position while closetDoor1 reports the player
    /// inside, in both follow methods.
    /// </summary>
    public Transform waypointPlayerInCloset;
    [Header("Kill Sydney")]
    public AudioSource hammerHitSydney;
    /// <summary>
    /// While true, the block after the state branches moves the host toward the player every frame,
    /// whatever the state. Once set, it stays set within this class.
    /// </summary>
    bool jumpscareMovement;
    /// <summary>
    /// Picks the close lunge values (0.6 ahead, 10 units/s, 0.25 s rise) over the kill values in
    /// that block.
    /// </summary>
    bool closeJumpscare;
    Vector3 playerforwardPos;
    /// <summary>
    /// Height captured when the lunge starts. The lunge raises the host 0.1 above it.
    /// </summary>
    float yPos;
    float yPosHigher;
    /// <summary>
    /// Seconds since the lunge started. JumpscareMove resets it, and so does the close-lunge setup
    /// in Update.
    /// </summary>
    float ytimer;
    /// <summary>
    /// Shared by FollowPlayer and FollowPlayerChase, so calling both in the same frame advances it
    /// twice.
    /// </summary>
    [HideInInspector] public float timer;
    /// <summary>
    /// Starts at 0, so the first in-state re-path waits 0.5 s. The entry method has already set a
    /// destination, so the host is moving in the meantime.
    /// </summary>
    float repathTimer;
    /// <summary>
    /// Picks the full-run speed in FollowPlayerChase. Chasing2 sets it once the host is in the
    /// player's bedroom.
    /// </summary>
    public bool speedIncreaseWhenEnterRoom;

    /// <summary>
    /// Runs once when the host becomes active. It replaces the serialized agent and animator with
    /// the components on this GameObject, and every later method uses those.
    /// </summary>
    public void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        // Static flag shared by every CabinDoor. It is set here and cleared once the host stands
        // in front of the main door or reaches the back door.
        CabinDoor.hostSetsNonInteractive = true;

        // The angry look is applied at start, and GoToMainDoor applies it again.
        SetAngryMaterial();
        // cabinGameManager must already be assigned here, because StopSnoring is called as soon as
        // the host starts.
        cabinGameManager.StopSnoring();
    }

    /// <summary>
    /// The if-else chain runs exactly one state's block per frame. After it, the lunge block and
    /// the reset of the one-frame signals run in every state. The only exception is the frame in
    /// which GoingToPlayer2 returns early.
    /// </summary>
    public void Update()
    {
        if (state == State.GoingToMainDoor)
        {
            // Fixed waypoints use a 0.1 arrival radius. States that chase the player use 1
            // instead, because the target keeps moving and the agent stops short of the player's
            // capsule.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                // The agent is turned off on arrival so it stops steering. FaceTarget can then
                // turn the transform without the agent fighting it.
                navMeshAgent.enabled = false;
                state = State.AtMainDoor;
                // PlayMainDoorAnimations checks for AtMainDoor on its first line, so the state is
                // written before the coroutine starts. In the other order, the first doorbell
                // animation would be skipped.
                StartCoroutine(PlayMainDoorAnimations());
                cabinGameManager.hostConvoTrigger.gameObject.SetActive(true);
                // Animator State values used in this class: 0 when walking through SetDestination
                // and during the under-attic look loop, 1 on most arrivals and in StopWalking, 2
                // at the fireplace and in CrossArms, 3 for runs, 4 for the hammer run, 5 while
                // hammering and in the hidden room, and 6 at the bedroom window.
                animator.SetInteger("State", 1);
                // Saved as soon as the host reaches the main door, so the progress flag survives a
                // quit at this point.
                PlayerPrefs.SetInt(PlayerPrefKeys.RICK, 1);
            }
        }
        else if (state == State.AtMainDoor)
        {
            // Turns slowly toward the door while waiting. FaceTarget ignores height.
            FaceTarget(lookAtMainDoor.position, 3f);

            // All three must hold: the player is inside the crouch trigger, is actually crouching,
            // and has not yet triggered the relief line. This keeps it to one line per play.
            if (playerInCrouch && cabinGameManager.playerController.firstPersonController.isCrouching && !playerSawDavidOnce)
            {
                // WorldToViewportPoint gives x and y from 0 to 1 across the screen, and z as the
                // distance in front of the camera. A negative z means the point is behind the
                // player.
                Vector3 pos = Camera.main.WorldToViewportPoint(playerLookHere.position);
                // Counts as seen only when playerLookHere projects in front of the camera and
                // inside the middle 10% box of the viewport (0.45 to 0.55 on both axes). For
                // example, a point at viewport (0.5, 0.52, 3) passes, and (0.6, 0.5, 3) does not.
                bool visible = pos.z > 0 && pos.x > 0.45f && pos.x < 0.55f && pos.y > 0.45f && pos.y < 0.55f;
                if (visible)
                {
                    playerSawDavidOnce = true;

                    // The subtitle appears 1.5 s later, through Relief.
                    SubRelief();
                }
            }
        }
        else if (state == State.GoingToInfrontOfMainDoor)
        {
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                // This state differs from AtInfrontOfMainDoorDontMove, which GoToPlayerCoroutine
                // uses to hold the host still while his head turns.
                state = State.AtInfrontOfMainDoor;
                animator.SetInteger("State", 1);
                // HostEndTalks is called on each of the three approach arrivals: this one,
                // AtPlayer and AtPlayer2.
                cabinGameManager.HostEndTalks();
            }
        }
        else if (state == State.AtInfrontOfMainDoor)
        {
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
            // Runs every frame while in this state. Doors stay interactive for as long as the host
            // waits here.
            CabinDoor.hostSetsNonInteractive = false;
        }
        else if (state == State.AtInfrontOfMainDoorDontMove)
        {

        }
        else if (state == State.GoingToPlayer)
        {
            // The path to the player is recomputed at most every 0.5 s, not every frame.
            // repathTimer is shared with GoingToPlayer2 and GoingToPlayer3 and is never reset
            // between them, so the first re-path after a switch can come early.
            if (repathTimer > 0.5f)
            {
                // SetDestination copies the player's position into navTarget. The 1-unit arrival
                // check below therefore measures against where the player was at the last re-path,
                // not where the player is now. For example, if the re-path at time 0 saw the
                // player at P, the host arrives on reaching 1 unit from P, even if the player has
                // walked on.
                SetDestination(cabinGameManager.playerController.firstPersonController.transform);
                repathTimer = 0f;
            }
            repathTimer += Time.deltaTime;
            if (Vector3.Distance(navTarget, transform.position) <= 1f)
            {
                navMeshAgent.enabled = false;
                // PlayerTalkToHost answers this state and opens the conversation with branch index
                // 2.
                state = State.AtPlayer;
                animator.SetInteger("State", 1);
                cabinGameManager.HostEndTalks();
            }
        }
        else if (state == State.AtPlayer)
        {
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }
        else if (state == State.GoingToFirePlace)
        {
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                // AtFirePlace is one of the states PlayerTalkToHost answers, with branch index 3.
                state = State.AtFirePlace;
                animator.SetInteger("State", 2);
            }
        }
        else if (state == State.AtFirePlace)
        {
            // Turns toward the fireplace at rate 5, faster than the usual 3.
            FaceTarget(lookAtFireplace.position, 5f);

            if (!firePlaceConvoDone)
            {
                // The fireplace talk fires once, and only when the player is within 2 units and
                // CabinPosition reports the living room. firePlaceConvoDone blocks any repeat.
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f && CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom)
                {
                    firePlaceConvoDone = true;
                    cabinGameManager.HostEndTalks();
                }
            }
        }
        else if (state == State.StareAtPlayer)
        {

        }
        else if (state == State.GoingToPlayer2)
        {
            // The host only follows while the player stays in the kitchen, dining room or living
            // room. If the player leaves those, he stops and waits, and WaitForPlayer2 resumes the
            // follow once the player comes back.
            if ((CabinPosition.instance.playerArea != CabinPosition.Area.Kitchen && CabinPosition.instance.playerArea != CabinPosition.Area.Dining && CabinPosition.instance.playerArea != CabinPosition.Area.LivingRoom))
            {
                // The agent is turned off as well, so the host stands where he is rather than
                // finishing the last path.
                state = State.WaitForPlayer2;
                animator.SetInteger("State", 1);
                navMeshAgent.enabled = false;
                // The return skips the lunge block and the end-of-frame reset of micShouted and
                // stoolWasPutDown for this frame. They are cleared on the next Update instead.
                return;
            }
            else
            {
                if (repathTimer > 0.5f)
                {
                    SetDestination(cabinGameManager.playerController.firstPersonController.transform);
                    repathTimer = 0f;
                }
                repathTimer += Time.deltaTime;
                // The same copy rule as GoingToPlayer applies: the check is against 1 unit from
                // the player's position at the last re-path.
                if (Vector3.Distance(navTarget, transform.position) <= 1f)
                {
                    navMeshAgent.enabled = false;
                    state = State.AtPlayer2;
                    animator.SetInteger("State", 1);
                    cabinGameManager.HostEndTalks();

                    // atticBlocker
                    cabinGameManager.atticBlocker.SetActive(false);
                }
            }
        }
        else if (state == State.WaitForPlayer2)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.Area.Kitchen || CabinPosition.instance.playerArea == CabinPosition.Area.Dining || CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom)
            {
                // GoToPlayer2 sets GoingToPlayer2 and a fresh destination at once, so the follow
                // resumes without waiting for repathTimer.
                GoToPlayer2();
            }
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }
        else if (state == State.AtPlayer2)
        {
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }
        else if (state == State.RunToDoor)
        {
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtDoorHitting;
                animator.SetInteger("State", 1);
                // Hit sets animator State 5 at once, overriding the 1 written just above.
                HittingWithHammer();
                // Closing the back door, or opening it instantly, while he hammers triggers a
                // catch. Every unsubscribe path removes both handlers together.
                cabinGameManager.cabinHouseManager.backDoor.OnDoorClosed += BackDoorInteracted;
                cabinGameManager.cabinHouseManager.backDoor.OnDoorOpenedInstantly += BackDoorInteracted;
                // Doors become interactive here. This is what lets the player close or instantly
                // open the back door and fire the handlers above.
                CabinDoor.hostSetsNonInteractive = false;

                // Footsteps are set loud in RunToDoor and dropped to 5 on arrival, so the run is
                // heard but the hammering phase is quieter.
                AudioMixerManager.SetFootstepsVolume(5f);
            }
        }
        else if (state == State.AtDoorHitting)
        {
            // Faces the door being hammered, not the player.
            FaceTarget(lookAtHitDoor.position, 3f);

            // The player is caught at once from the bottom of the stairs or the backyard. Anywhere
            // else, the player is caught only within 2 units of the host.
            if (CabinPosition.instance.playerArea == CabinPosition.Area.BottomStairs || CabinPosition.instance.playerArea == CabinPosition.Area.Backyard)
            {
                // No distance check here: being at the bottom of the stairs or in the backyard is
                // enough. The hunt call and the camera turn repeat on every frame the condition
                // holds.
                DeathManager.instance.HuntTriggeredFar();
                cabinGameManager.LookAtHost(1f, 8f);
            }
            else
            {
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f)
                {
                    // For example, a player in the kitchen 1.8 units away is caught, and at 2.5
                    // units nothing happens.
                    DeathManager.instance.HuntTriggeredFar();
                }
            }
        }
        else if (state == State.FinishedHitting)
        {
            // These run every frame in this state. Removing a handler that is not attached does
            // nothing in C#, so repeating it is harmless.
            cabinGameManager.cabinHouseManager.backDoor.OnDoorClosed -= BackDoorInteracted;
            cabinGameManager.cabinHouseManager.backDoor.OnDoorOpenedInstantly -= BackDoorInteracted;
            // Once hammering is over, the host turns back to the player.
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }
        else if (state == State.GoingToToiletPoint)
        {
            // The catch rules are an else-if cascade, so at most one HuntTriggeredFar call is made
            // per frame. The call repeats on every frame the condition holds.
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                // Rule one of five: the player and the host are in the same tracked area.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (((CabinPosition.instance.playerArea == CabinPosition.Area.Kitchen && CabinPosition.instance.hostArea == CabinPosition.Area.Dining) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.Kitchen) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.None) || (CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom && CabinPosition.instance.hostArea == CabinPosition.Area.Dining))
                && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 3f)
            {
                // Rule two covers neighbouring open rooms, each only within 3 units: kitchen and
                // dining in either direction, the player in dining with the host in no tracked
                // area (None), or the player in the living room with the host in dining. For
                // example, a player in the kitchen 2.5 units from a host in dining is caught here,
                // and at 3.5 units the cascade moves on.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerSpecialArea == CabinPosition.SpecialArea.Downstairs && CabinPosition.instance.hostSpecialArea == CabinPosition.SpecialArea.Downstairs) && CabinPosition.instance.playerArea != CabinPosition.Area.DownstairsToilet)
            {
                // Rule three: both are in the Downstairs special area, unless the player is in
                // DownstairsToilet.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f)
            {
                // Rule four: within 2 units, whatever the areas.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerGeneralPosition != CabinPosition.GeneralPosition.Basement)
            {
                // Rule five: any frame in which CabinPosition does not report the Basement general
                // position for the player is a catch, however far away the host is. During this
                // route the player has to stay below.
                DeathManager.instance.HuntTriggeredFar();
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                // Arrival turns the agent off. The next leg is chosen by
                // LookAroundWhenPlayerInBasement after its creak pause.
                navMeshAgent.enabled = false;
                state = State.AtToiletPoint;
                // LookAroundWhenPlayerInBasement branches on state, so state must be set before
                // the coroutine starts.
                StartCoroutine(LookAroundWhenPlayerInBasement());
            }
        }
        else if (state == State.AtToiletPoint)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                // The same five rules as GoingToToiletPoint, kept while the host stands at the
                // toilet point.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (((CabinPosition.instance.playerArea == CabinPosition.Area.Kitchen && CabinPosition.instance.hostArea == CabinPosition.Area.Dining) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.Kitchen) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.None) || (CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom && CabinPosition.instance.hostArea == CabinPosition.Area.Dining))
                && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 3f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerSpecialArea == CabinPosition.SpecialArea.Downstairs && CabinPosition.instance.hostSpecialArea == CabinPosition.SpecialArea.Downstairs) && CabinPosition.instance.playerArea != CabinPosition.Area.DownstairsToilet)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerGeneralPosition != CabinPosition.GeneralPosition.Basement)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.GoingToLivingRoomPoint)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                // The living-room and table legs repeat the same five rules, both while walking
                // and while standing.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (((CabinPosition.instance.playerArea == CabinPosition.Area.Kitchen && CabinPosition.instance.hostArea == CabinPosition.Area.Dining) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.Kitchen) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.None) || (CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom && CabinPosition.instance.hostArea == CabinPosition.Area.Dining))
                && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 3f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerSpecialArea == CabinPosition.SpecialArea.Downstairs && CabinPosition.instance.hostSpecialArea == CabinPosition.SpecialArea.Downstairs) && CabinPosition.instance.playerArea != CabinPosition.Area.DownstairsToilet)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerGeneralPosition != CabinPosition.GeneralPosition.Basement)
            {
                DeathManager.instance.HuntTriggeredFar();
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtLivingRoomPoint;
                StartCoroutine(LookAroundWhenPlayerInBasement());
            }
        }
        else if (state == State.AtLivingRoomPoint)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (((CabinPosition.instance.playerArea == CabinPosition.Area.Kitchen && CabinPosition.instance.hostArea == CabinPosition.Area.Dining) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.Kitchen) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.None) || (CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom && CabinPosition.instance.hostArea == CabinPosition.Area.Dining))
                && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 3f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerSpecialArea == CabinPosition.SpecialArea.Downstairs && CabinPosition.instance.hostSpecialArea == CabinPosition.SpecialArea.Downstairs) && CabinPosition.instance.playerArea != CabinPosition.Area.DownstairsToilet)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerGeneralPosition != CabinPosition.GeneralPosition.Basement)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.GoingToTable)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (((CabinPosition.instance.playerArea == CabinPosition.Area.Kitchen && CabinPosition.instance.hostArea == CabinPosition.Area.Dining) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.Kitchen) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.None) || (CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom && CabinPosition.instance.hostArea == CabinPosition.Area.Dining))
                && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 3f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerSpecialArea == CabinPosition.SpecialArea.Downstairs && CabinPosition.instance.hostSpecialArea == CabinPosition.SpecialArea.Downstairs) && CabinPosition.instance.playerArea != CabinPosition.Area.DownstairsToilet)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerGeneralPosition != CabinPosition.GeneralPosition.Basement)
            {
                DeathManager.instance.HuntTriggeredFar();
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtTable;
                StartCoroutine(LookAroundWhenPlayerInBasement());
            }
        }
        else if (state == State.AtTable)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (((CabinPosition.instance.playerArea == CabinPosition.Area.Kitchen && CabinPosition.instance.hostArea == CabinPosition.Area.Dining) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.Kitchen) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.None) || (CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom && CabinPosition.instance.hostArea == CabinPosition.Area.Dining))
                && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 3f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerSpecialArea == CabinPosition.SpecialArea.Downstairs && CabinPosition.instance.hostSpecialArea == CabinPosition.SpecialArea.Downstairs) && CabinPosition.instance.playerArea != CabinPosition.Area.DownstairsToilet)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerGeneralPosition != CabinPosition.GeneralPosition.Basement)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.GoingToPlayer3)
        {
            if (repathTimer > 0.5f)
            {
                SetDestination(cabinGameManager.playerController.firstPersonController.transform);
                repathTimer = 0f;
            }
            repathTimer += Time.deltaTime;

            // There is no rule here for the player leaving the basement. In this state the player
            // is being followed wherever they are, and the basement check further down ends the
            // follow.
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (((CabinPosition.instance.playerArea == CabinPosition.Area.Kitchen && CabinPosition.instance.hostArea == CabinPosition.Area.Dining) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.Kitchen) || (CabinPosition.instance.playerArea == CabinPosition.Area.Dining && CabinPosition.instance.hostArea == CabinPosition.Area.None) || (CabinPosition.instance.playerArea == CabinPosition.Area.LivingRoom && CabinPosition.instance.hostArea == CabinPosition.Area.Dining))
                && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 3f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerSpecialArea == CabinPosition.SpecialArea.Downstairs && CabinPosition.instance.hostSpecialArea == CabinPosition.SpecialArea.Downstairs) && CabinPosition.instance.playerArea != CabinPosition.Area.DownstairsToilet)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 2f)
            {
                DeathManager.instance.HuntTriggeredFar();
            }

            // The table falls only while the player is in the basement proper (not the entrance or
            // the stairs) and the host is in the dining room. tableFlipped makes it happen only
            // once.
            if (CabinPosition.instance.playerGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.playerArea != CabinPosition.Area.BasementEntrance && CabinPosition.instance.playerArea != CabinPosition.Area.BasementStairs)
            {
                if (CabinPosition.instance.hostArea == CabinPosition.Area.Dining)
                {
                    if (!tableFlipped)
                    {
                        tableFlipped = true;
                        GenericAudioReferences.instance.fallingTable.Play();
                        diningTableFallen.SetActive(true);
                        diningTableNormal.SetActive(false);
                    }
                }
            }

            // The host switches to the basement sweep as soon as the player reaches any basement
            // area, including the entrance and the stairs.
            if (CabinPosition.instance.playerGeneralPosition == CabinPosition.GeneralPosition.Basement)
            {
                // The call changes state, so this branch runs it only in the first frame the
                // player is reported in the basement.
                GoToBasementLookAround1();
            }
        }
        else if (state == State.GoingToBasementLookAtPoint1)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                // Basement rules start with the same-area check, then the neighbouring pairs
                // below.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement && CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.BasementEntrance))
            {
                // The listed pairs are player Basement with host BasementStairs, player
                // BasementStairs with host Basement, and player BasementStairs with host
                // BasementEntrance. For example, a player in BasementEntrance with the host on
                // BasementStairs is not listed, so the cascade moves on.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.UnderStairs && !UnderStairsDoorDark.instance.playerHidingInside) && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.hostArea != CabinPosition.Area.BasementEntrance)
            {
                // Under the stairs the player escapes this rule only while UnderStairsDoorDark
                // reports hiding inside, or while the host is still at the basement entrance or
                // outside the basement.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerSpecialArea == CabinPosition.SpecialArea.Downstairs && CabinPosition.instance.hostSpecialArea == CabinPosition.SpecialArea.Downstairs) && CabinPosition.instance.playerArea != CabinPosition.Area.DownstairsToilet)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement)
            {
                // During this first walk a shout counts only once the host is in the basement
                // general position. In the later basement states any shout is a catch.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement2 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.Basement3 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement))
            {
                // The far basement rooms: the player is caught only if the host is in Basement and
                // within 4 units. For example, a player in Basement2 3.5 units from the host is
                // caught, and at 4.5 units is not.
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 4f)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }

            if (CabinPosition.instance.playerGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.playerArea != CabinPosition.Area.BasementEntrance && CabinPosition.instance.playerArea != CabinPosition.Area.BasementStairs)
            {
                if (CabinPosition.instance.hostArea == CabinPosition.Area.Dining)
                {
                    if (!tableFlipped)
                    {
                        tableFlipped = true;
                        GenericAudioReferences.instance.fallingTable.Play();
                        diningTableFallen.SetActive(true);
                        diningTableNormal.SetActive(false);
                        // Unlike the GoingToPlayer3 flip, this one also turns on the back door
                        // blocker.
                        cabinGameManager.backDoorBlocker.SetActive(true);
                    }
                }
            }

            // The heartbeat starts at volume 0 once the host is on the basement stairs, and
            // StartFade brings it in. The isPlaying check keeps it from restarting every frame.
            if (!GenericAudioReferences.instance.heartBeatDavidBasement.isPlaying)
            {
                if (CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs)
                {
                    GenericAudioReferences.instance.heartBeatDavidBasement.volume = 0f;
                    GenericAudioReferences.instance.heartBeatDavidBasement.Play();
                    StartCoroutine(FadeAudioSource.StartFade(GenericAudioReferences.instance.heartBeatDavidBasement, 2f, 0.25f));
                }
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                // LookAround starts right after the state is written, since it reads the state
                // again after its 4 s wait.
                state = State.AtBasementLookAtPoint1;
                // LookAround advances 1 to 2 to 3 to 4, then to the hidden room, based on the
                // state set just above.
                StartCoroutine(LookAround());
            }
        }
        else if (state == State.AtBasementLookAtPoint1)
        {
            // Faces the look point while LookAround plays its animation and waits.
            FaceTarget(lookAtBasementLookAround1.position, 3f);

            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement && CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.BasementEntrance))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.UnderStairs && !UnderStairsDoorDark.instance.playerHidingInside) && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.hostArea != CabinPosition.Area.BasementEntrance)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted)
            {
                // Any shout while the host stands here is a catch, with no area condition.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement2 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.Basement3 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement))
            {
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 4f)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }
        }
        else if (state == State.GoingToBasementLookAtPoint2)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement && CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.BasementEntrance))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.UnderStairs && !UnderStairsDoorDark.instance.playerHidingInside) && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.hostArea != CabinPosition.Area.BasementEntrance)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement2 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.Basement3 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement))
            {
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 4f)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtBasementLookAtPoint2;
                // Each basement arrival restarts LookAround, which moves to the next point after 4
                // s.
                StartCoroutine(LookAround());
            }
        }
        else if (state == State.AtBasementLookAtPoint2)
        {
            FaceTarget(lookAtBasementLookAround2.position, 3f);

            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement && CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.BasementEntrance))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.UnderStairs && !UnderStairsDoorDark.instance.playerHidingInside) && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.hostArea != CabinPosition.Area.BasementEntrance)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement2 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.Basement3 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement))
            {
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 4f)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }
        }
        else if (state == State.GoingToBasementLookAtPoint3)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement && CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.BasementEntrance))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.UnderStairs && !UnderStairsDoorDark.instance.playerHidingInside) && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.hostArea != CabinPosition.Area.BasementEntrance)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement2 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.Basement3 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement))
            {
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 4f)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtBasementLookAtPoint3;
                StartCoroutine(LookAround());
            }
        }
        else if (state == State.AtBasementLookAtPoint3)
        {
            FaceTarget(lookAtBasementLookAround3.position, 3f);

            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement && CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.BasementEntrance))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.UnderStairs && !UnderStairsDoorDark.instance.playerHidingInside) && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.hostArea != CabinPosition.Area.BasementEntrance)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement2 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.Basement3 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement))
            {
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 4f)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }
        }
        else if (state == State.GoingToBasementLookAtPoint4)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement && CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.BasementEntrance))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.UnderStairs && !UnderStairsDoorDark.instance.playerHidingInside) && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.hostArea != CabinPosition.Area.BasementEntrance)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement2 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.Basement3 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement))
            {
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 4f)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtBasementLookAtPoint4;
                // The LookAround at point 4 ends in GoToHiddenRoom.
                StartCoroutine(LookAround());
            }
        }
        else if (state == State.AtBasementLookAtPoint4)
        {
            FaceTarget(lookAtBasementLookAround4.position, 3f);

            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement && CabinPosition.instance.hostArea == CabinPosition.Area.BasementStairs) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.BasementStairs && CabinPosition.instance.hostArea == CabinPosition.Area.BasementEntrance))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.UnderStairs && !UnderStairsDoorDark.instance.playerHidingInside) && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.hostArea != CabinPosition.Area.BasementEntrance)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Basement2 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement) || (CabinPosition.instance.playerArea == CabinPosition.Area.Basement3 && CabinPosition.instance.hostArea == CabinPosition.Area.Basement))
            {
                if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 4f)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }
        }
        else if (state == State.GoingToHiddenRoom)
        {
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtHiddenRoom;
                // Animator State 5 is the same value Hit uses for hammering.
                animator.SetInteger("State", 5);

                // The close jumpscare is armed only once the host is in the hidden room.
                // CloseJumpscare unsubscribes itself so it fires once.
                cabinGameManager.cabinDarkHiddenDoor.OnDoorOpened += CloseJumpscare;

                DisableBackDoorHaunt();
                // The heartbeat started on the basement stairs stops on arrival, without a fade.
                GenericAudioReferences.instance.heartBeatDavidBasement.Stop();
                // Starts an 18 s countdown to the phone call. TriggerPhoneCall then checks on its
                // own whether the call may still happen.
                PhoneCallDelay();
            }
        }
        else if (state == State.AtHiddenRoom)
        {
            FaceTarget(lookAtHiddenRoom.position, 3f);
        }
        else if (state == State.GoingToCloseJumpscarePoint)
        {
            // Set only by CloseJumpscareWindow, once the player is near the door and looking at
            // the look point.
            if (goingToWaypointJumpscare1)
            {
                // Scripted move toward closeJumpscarePoint2 at 4 units/s, with the agent off.
                float step = 4f * Time.deltaTime;

                // At 4 units/s for 0.3 s, the step covers at most 1.2 units toward
                // closeJumpscarePoint2 before the lunge takes over.
                closeLungeTimer += Time.deltaTime;

                // The rotation blend uses closeLungeTimer / 2, so it is at 0.15 when the kill fires
                // at 0.3 s. Lerp moves part of the remaining angle each frame, so the turn is
                // mostly done by then.
                transform.localRotation = Quaternion.Lerp(transform.localRotation, closeJumpscarePoint2.localRotation, closeLungeTimer / 2f);
                transform.position = Vector3.MoveTowards(transform.position, closeJumpscarePoint2.position, step);
                // goingToWaypointJumpscare1 is cleared in this block, so the kill trigger and the
                // jumpscare coroutine start only once.
                if (closeLungeTimer > 0.3f)
                {
                    {
                        playerAnim = true;
                        animator.SetTrigger("Kill2");
                        animator.applyRootMotion = true;
                        goingToWaypointJumpscare1 = false;
                        closeJumpscare = true;

                        // The same setup as JumpscareMove, done inline so the close lunge starts
                        // in the same frame.
                        ytimer = 0f;
                        yPos = gameObject.transform.position.y;
                        jumpscareMovement = true;
                        // The jumpscare sequence itself belongs to DeathManager. The lunge block
                        // at the end of this same Update already starts moving the host toward the
                        // player.
                        StartCoroutine(DeathManager.instance.PerformJumpscareCloseFixed());
                    }
                }
            }
        }
        else if (state == State.GoingToPhoneCallPoint)
        {
            // Two legs without the navmesh: a fast run to point 1 that faces the direction of
            // travel, then a slower approach to point 2 that faces the player, which ends in the
            // chase.
            if (goingToWaypoint1)
            {
                // For example, a speedToWaypoint1 of 6 at 60 fps moves 0.1 units per frame.
                // MoveTowards never overshoots, so the 0.1 arrival test is met on the last step.
                float step = speedToWaypoint1 * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, waypointHeardPhoneCall1.position, step);
                // A rate of 30 makes the turn almost instant, so the run is always facing forward.
                FaceTarget(waypointHeardPhoneCall1.position, 30f);
                if (Vector3.Distance(waypointHeardPhoneCall1.position, transform.position) <= 0.1f)
                {
                    // Cleared once, so the else branch runs from the next frame.
                    goingToWaypoint1 = false;
                }
            }
            else
            {
                float step = speedToWaypoint2 * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, waypointHeardPhoneCall2.position, step);
                FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 6f);
                if (Vector3.Distance(waypointHeardPhoneCall2.position, transform.position) <= 0.1f)
                {
                    // ChaseWait has no catch rules of its own. It only faces the player while
                    // DeathManager takes over.
                    state = State.ChaseWait;
                    // The phone call ends and the footsteps stop at the moment the chase is handed
                    // to DeathManager.
                    cabinGameManager.EndCallDontAffectPlayer();
                    runningAS.Stop();
                    DeathManager.instance.ChaseTriggered();
                }
            }
        }
        else if (state == State.ChaseWait)
        {
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }
        else if (state == State.Chasing)
        {
            // The chase breaks off only when the player is in the bedroom and the host is not.
            // DeathManager then stops chasing and the host heads for the bedroom door.
            if (CabinPosition.instance.playerArea == CabinPosition.Area.PlayerBedroom)
            {
                if (CabinPosition.instance.hostArea != CabinPosition.Area.PlayerBedroom)
                {
                    DeathManager.instance.hostIsChasing = false;
                    // RunToOutsideBedroom changes state, so this break-off happens once.
                    RunToOutsideBedroom();
                }
            }
        }
        else if (state == State.RunningToBedroomDoor)
        {
            // Catch while running to the door: the player is within 2.5 units and in the same
            // area.
            if (Vector3.Distance(transform.position, cabinGameManager.playerController.firstPersonController.transform.position) < 2.5f && CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                // The three writes mark the chase over and the player caught. Later checks in
                // GoDownstairsCoroutine and GoAwayCoroutine read playerCaught.
                DeathManager.instance.hostIsChasing = false;
                DeathManager.instance.HuntTriggeredFar();
                DeathManager.instance.playerCaught = true;
            }
            // The catch test runs before the arrival test each frame, so a catch in the last frame
            // still happens before the door check.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                // If the door is open, a player not in the closet is caught. Otherwise the bedroom
                // search starts. A closed door is broken down.
                if (cabinGameManager.cabinHouseManager.upstairsBedroomDoor.IsOpen)
                {
                    if (!cabinGameManager.cabinHouseManager.closetDoor1.playerInside)
                    {
                        // With the door open and the player not in the closet, the catch fires on
                        // arrival. The state stays RunningToBedroomDoor with the agent off, so the
                        // check repeats each frame while he stands there.
                        DeathManager.instance.HuntTriggeredFar();
                    }
                    else
                    {
                        // GoToBedroomLookAround1 starts the search after a short pause in
                        // AtBedroomDoor.
                        GoToBedroomLookAround1();
                    }
                }
                else
                {
                    // A closed door leads to BreakDoor, which sets AtBedroomDoor and destroys the
                    // door component.
                    BreakDoor();
                }
            }
        }
        else if (state == State.AtBedroomDoor)
        {
            // Faces the door point while the break plays out.
            FaceTarget(lookAtOutsideBedroom.position, 3f);

            // This uses closetDoor1.playerHidingInside, while the arrival check above uses
            // playerInside. They are separate flags.
            if (cabinGameManager.cabinHouseManager.upstairsBedroomDoor.IsOpen && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside)
            {
                Debug.Log("Haunt AtBedroomDoor");
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.GoingToBedroomLookAtPoint1)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                // Bedroom rules begin with the same-area check, which also covers a player
                // standing in the bedroom with the host.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                // Being in the closet area without hiding is a catch once the host is in the
                // bedroom, unless cabinGameManager reports the player in the attic.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn)
            {
                // Noise while hiding: a shout, the stool put down, or the closet light on. It is a
                // catch only when the host is in the bedroom. The light counts on every frame it
                // stays on, unlike the one-frame signals.
                if (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtBedroomLookAtPoint1;
                // LookAroundBedroom reads the state after its wait, so AtBedroomLookAtPoint1 is
                // set first.
                StartCoroutine(LookAroundBedroom());
                // The truck, the two end characters, the outside light and the porch lights all
                // come on the moment the host reaches the first bedroom point.
                cabinGameManager.truck.SetActive(true);
                cabinGameManager.noraEnd.gameObject.SetActive(true);
                cabinGameManager.mikeEnd.gameObject.SetActive(true);

                cabinGameManager.outsideLight.SetActive(true);
                GenericAudioReferences.instance.truckPullUp.Play();
                foreach (GameObject t in cabinGameManager.porchLightTrigger)
                {
                    // The porch-light trigger objects are turned off, and then the outside lights
                    // are enabled directly.
                    t.SetActive(false);
                }
                cabinGameManager.cabinHouseManager.outsideLights.EnableLights();
            }
        }
        else if (state == State.AtBedroomLookAtPoint1)
        {
            FaceTarget(lookAtBedroomLookAround1.position, 3f);

            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn) && (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.GoingToBedroomLookAtPoint2)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn)
            {
                if (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtBedroomLookAtPoint2;
                StartCoroutine(LookAroundBedroom());
            }
        }
        else if (state == State.AtBedroomLookAtPoint2)
        {
            FaceTarget(lookAtBedroomLookAround2.position, 3f);

            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn)  && (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.GoingToBedroomLookAtPoint3)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn)
            {
                if (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
                {
                    DeathManager.instance.HuntTriggeredFar();
                }
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtBedroomLookAtPoint3;
                // Point 3 uses LookAroundBedroom3, which leads into the doorbell and window beat
                // rather than another look point.
                StartCoroutine(LookAroundBedroom3());
            }
        }
        else if (state == State.AtBedroomLookAtPoint3)
        {
            FaceTarget(lookAtBedroomLookAround3.position, 3f);

            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn) && (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom))
            {
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.DoorBellRang)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                // Every catch from here on also fades the look-at rigs. A door, window or attic
                // head pose would otherwise stay on through the kill.
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn) && (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom))
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.GoingToBedroomWindowLookAtPoint)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn)
            {
                if (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
                {
                    ResetAllRigs();
                    DeathManager.instance.HuntTriggeredFar();
                }
            }


            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtBedroomWindowLookAtPoint;
                // Animator State 6 is set only here.
                animator.SetInteger("State", 6);
                // The blinds open on arrival. LookAtBlinds calls GoDownstairs after 3 s, which
                // closes them again.
                openBlinds.OpenBlinds();
                StartCoroutine(LookAtBlinds());
            }
        }
        else if (state == State.AtBedroomWindowLookAtPoint)
        {
            FaceTarget(lookAtBedroomWindow.position, 3f);

            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn) && (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom))
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.GoingDownstairs)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((micShouted || stoolWasPutDown || cabinGameManager.cabinHouseManager.closetLightSwitch.isOn) && cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerGeneralPosition == CabinPosition.GeneralPosition.Upstairs && CabinPosition.instance.playerArea != CabinPosition.Area.BottomStairs && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Upstairs)
            {
                // Once the host heads downstairs, a player still upstairs is caught while he is
                // also upstairs. BottomStairs is excluded here because it has its own rule next.
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerArea == CabinPosition.Area.BottomStairs && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Upstairs)
            {
                // For example, a player at BottomStairs while the host is still upstairs is
                // caught. Once CabinPosition puts the host downstairs, this rule stops.
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                // GoDownstairsCoroutine's wait loop is waiting for exactly this state.
                state = State.WaitingDownstairs;
                animator.SetInteger("State", 1);
            }
        }
        else if (state == State.WaitingDownstairs)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((micShouted || stoolWasPutDown) && cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
            {
                // This state leaves the closet light out of the noise rule that the earlier
                // bedroom states include.
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerGeneralPosition == CabinPosition.GeneralPosition.Upstairs && CabinPosition.instance.playerArea != CabinPosition.Area.BottomStairs && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Upstairs)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (CabinPosition.instance.playerArea == CabinPosition.Area.BottomStairs && CabinPosition.instance.hostGeneralPosition == CabinPosition.GeneralPosition.Upstairs)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.Chasing2)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                // Chasing2 has two catch rules: the same area, and a shout while hiding in the
                // closet with the host in the bedroom.
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((micShouted && cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }

            // Checked every frame. Once the player is in the attic, the chase turns into the walk
            // under the attic.
            if (cabinGameManager.playerInAttic)
            {
                // GoToUnderAttic changes state, so this hand-over runs once.
                GoToUnderAttic();
            }

            if (CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
            {
                // Stays true once set. Nothing in this file resets it, so FollowPlayerChase runs
                // at the faster speed from then on.
                speedIncreaseWhenEnterRoom = true;
            }
        }
        else if (state == State.GoingToUnderAttic)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted && cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                navMeshAgent.enabled = false;
                state = State.AtUnderAttic;
                animator.SetInteger("State", 1);
                // Weights are zeroed directly, not faded, so the head snaps back before GoAway
                // runs its own rig blends.
                headRig.weight = 0f;
                windowRig.weight = 0f;
                // GoAway starts the long under-attic coroutine. The state stays AtUnderAttic until
                // that coroutine moves it on.
                GoAway();
                // The chase flag is cleared here, at the under-attic arrival.
                DeathManager.instance.hostIsChasing = false;
                GenericAudioReferences.instance.davidBreathing.Play();
            }
        }
        else if (state == State.AtUnderAttic)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted && cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.AtUnderAtticLookingUp)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted && cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
        }
        else if (state == State.AtUnderAtticLookingAtWindow)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if (micShouted && cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }

            // Faces the attic window at rate 8 while the attic window rig is raised.
            FaceTarget(lookAtAtticWindow.position, 8f);
        }
        else if (state == State.GoingAway)
        {
            if (CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }
            else if ((CabinPosition.instance.playerArea == CabinPosition.Area.Closet && !cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside) && CabinPosition.instance.hostArea == CabinPosition.Area.PlayerBedroom && !cabinGameManager.playerInAttic)
            {
                ResetAllRigs();
                DeathManager.instance.HuntTriggeredFar();
            }

            // The second table state only replaces the first fallen one. If the table never fell,
            // this does nothing.
            if (CabinPosition.instance.hostArea == CabinPosition.Area.Dining)
            {
                // tableFlipped2 limits the swap and the second falling sound to one time.
                if (tableFlipped && !tableFlipped2)
                {
                    tableFlipped2 = true;
                    diningTableFallen.SetActive(false);
                    diningTableFallenPostEndGame.SetActive(true);
                    GenericAudioReferences.instance.fallingTable2.Play();
                }
            }

            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                // The main door blocker is turned off just before the host object is deactivated.
                cabinGameManager.mainDoorBlocker.SetActive(false);
                // Reaching the exit waypoint ends the host's part. The object is deactivated, so
                // Update and every coroutine started on it stop.
                gameObject.SetActive(false);
            }
        }

        // Runs after the state block, whatever the state, while a jumpscare lunge is active.
        if (jumpscareMovement)
        {
            // ytimer counts seconds since the lunge began, and both variants use it for the height
            // rise.
            ytimer += Time.deltaTime;
            if (!closeJumpscare)
            {
                // Kill variant: aim 0.4 units in front of the player at 6.5 units/s. Height rises
                // 0.1 over 1 s, because Lerp clamps ytimer to 1.
                playerforwardPos = cabinGameManager.playerController.firstPersonController.transform.position + (cabinGameManager.playerController.firstPersonController.transform.forward * 0.4f);
                // For example, at 60 fps the kill variant moves about 0.108 units per frame toward
                // a point 0.4 ahead of the player. From 3 units away it closes in under half a
                // second.
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, playerforwardPos, 6.5f * Time.deltaTime);
                // Mathf.Lerp clamps its third argument to the range 0 to 1, so after 1 s the
                // height stays at yPos plus 0.1.
                yPosHigher = Mathf.Lerp(yPos, yPos + 0.1f, ytimer);
                // The height is written after MoveTowards and overrides whatever y the move
                // produced, so the lunge follows the player only horizontally.
                transform.position = new Vector3(gameObject.transform.position.x, yPosHigher, gameObject.transform.position.z);
                FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
            }
            else
            {
                // Close variant: aim 0.6 units ahead at 10 units/s. The 0.1 rise takes 0.25 s
                // (ytimer * 4).
                playerforwardPos = cabinGameManager.playerController.firstPersonController.transform.position + (cabinGameManager.playerController.firstPersonController.transform.forward * 0.6f);
                // At 10 units/s and 60 fps, each frame covers about 0.167 units.
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, playerforwardPos, 10f * Time.deltaTime);
                // For example, at a ytimer of 0.125 the factor is 0.5, so the host stands 0.05
                // above yPos.
                yPosHigher = Mathf.Lerp(yPos, yPos + 0.1f, ytimer * 4f);
                transform.position = new Vector3(gameObject.transform.position.x, yPosHigher, gameObject.transform.position.z);
                // At rate 10 the face stays on the player almost every frame.
                FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 10f);
            }
        }

        // These are one-frame signals. Whatever sets them is read by the next Update and then
        // cleared, so they only count while a state is checking them.
        micShouted = false;
        stoolWasPutDown = false;
    }



    /// <summary>
    /// Sets no State. It relies on the state still being the serialized value, GoingToMainDoor by
    /// default, for Update to notice arrival.
    /// </summary>
    public void GoToMainDoor()
    {
        SetDestination(waypointMainDoor);
        SetAngryMaterial();
    }

    /// <summary>
    /// Loops the waiting animations at the main door: a doorbell animation, a look-around 5 s
    /// later, then a restart after 5 s more.
    /// </summary>
    IEnumerator PlayMainDoorAnimations()
    {
        // playerTalking skips the animation but not the waits, so the loop keeps running through a
        // conversation.
        if (state == State.AtMainDoor && !cabinGameManager.playerTalking)
        {
            // The int overload of Random.Range excludes its max, so this picks 1 or 2. Below, (1,
            // 5) picks 1 to 4.
            animator.SetInteger("AnimNumber", UnityEngine.Random.Range(1, 3));
            animator.SetTrigger("Doorbell");
        }

        // Each pass takes 10 s. It restarts itself only while still AtMainDoor, so only one chain
        // runs at a time and it ends when the state changes.
        yield return new WaitForSeconds(5f);

        if (state == State.AtMainDoor && !cabinGameManager.playerTalking)
        {
            animator.SetInteger("AnimNumber", UnityEngine.Random.Range(1, 5));
            animator.SetTrigger("LookAroundDoor");
        }

        yield return new WaitForSeconds(5f);

        if (state == State.AtMainDoor)
        {
            // Each pass starts a new coroutine for the next one, rather than looping inside this
            // one.
            StartCoroutine(PlayMainDoorAnimations());
        }
    }

    public void SetPlayerInCrouchTrigger(bool playerInCrouch)
    {
        this.playerInCrouch = playerInCrouch;
    }

    public void SubRelief()
    {
        StartCoroutine(Relief());
    }

    /// <summary>
    /// Static, so it uses no instance state. It still has to be started from an instance through
    /// SubRelief.
    /// </summary>
    static IEnumerator Relief()
    {
        yield return new WaitForSeconds(1.5f);
        // The localized text is looked up when it is shown, 1.5 s after the sighting, and stays
        // for 5 s.
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "SeeingRickRelief"), 5f);
    }

    public void GoToInfrontMainDoor()
    {
        // The state is written before the destination, so the next Update already runs the arrival
        // check for the spot in front of the door.
        state = State.GoingToInfrontOfMainDoor;
        SetDestination(waypointInFrontMainDoor);
        // Static CabinDoor flag. It is set true here, in GoToHiddenRoom and in
        // HeardPhoneCallCoroutine. It is cleared by EndHitting, the close-jumpscare start,
        // SearchBedroomAfterPause and the end of GoAwayCoroutine.
        CabinDoor.hostWillClose = true;
        // Clears any LookAroundDoor trigger left queued by PlayMainDoorAnimations, so it does not
        // fire after the host leaves.
        animator.ResetTrigger("LookAroundDoor");
    }

    public void GoToPlayer()
    {
        StartCoroutine(GoToPlayerCoroutine());
    }

    IEnumerator GoToPlayerCoroutine()
    {
        LookAtPlayer();
        // For 5 s, the state has no Update branch and the host holds still while the head rig
        // turns to the player.
        state = State.AtInfrontOfMainDoorDontMove;
        yield return new WaitForSeconds(5f);
        state = State.GoingToPlayer;
        // The destination is the player's position at the end of the hold. Update refreshes it
        // every 0.5 s after that.
        SetDestination(cabinGameManager.playerController.firstPersonController.transform);
    }

    public void GoToFireplace()
    {
        // LookAroundBeforeFireplace has no Update branch, so during the 5 s clip only the animator
        // moves the host.
        state = State.LookAroundBeforeFireplace;
        // Root motion is on only while the look-around clip plays. It is turned off before the
        // navmesh move so the agent alone drives position.
        animator.applyRootMotion = true;
        animator.SetTrigger("LookAround");
        StartCoroutine(GoToFireplaceCoroutine());
    }

    IEnumerator GoToFireplaceCoroutine()
    {
        yield return new WaitForSeconds(5f);
        // Root motion is turned off before SetDestination, so the navmesh agent alone moves him to
        // the fireplace.
        animator.applyRootMotion = false;
        state = State.GoingToFirePlace;
        SetDestination(waypointInFrontFireplace);
    }

    public void LookAtPlayerTriggerTexts()
    {
        StartCoroutine(LookAtPlayerTriggerTextsCoroutine());
    }

    /// <summary>
    /// Works like GoToPlayerCoroutine, but with no head turn and no DontMove hold: the current
    /// state stays as it is for the 5 s.
    /// </summary>
    IEnumerator LookAtPlayerTriggerTextsCoroutine()
    {
        yield return new WaitForSeconds(5f);
        state = State.GoingToPlayer;
        SetDestination(cabinGameManager.playerController.firstPersonController.transform);
    }

    public void GoToPlayer2()
    {
        // The state is set first, then the destination, so WaitForPlayer2 can call this again when
        // the player returns.
        state = State.GoingToPlayer2;
        SetDestination(cabinGameManager.playerController.firstPersonController.transform);
    }

    public void RunToDoor()
    {
        state = State.RunToDoor;
        // The run to the back door uses SetDestinationRun, at 4 units/s with animator State 3.
        SetDestinationRun(waypointHitDoor);

        AudioMixerManager.SetFootstepsVolume(20f);
    }

    /// <summary>
    /// Handler bound to both back-door events at the hammering arrival.
    /// </summary>
    public void BackDoorInteracted()
    {
        // Unsubscribes first, so one door interaction triggers only one catch.
        cabinGameManager.cabinHouseManager.backDoor.OnDoorClosed -= BackDoorInteracted;
        cabinGameManager.cabinHouseManager.backDoor.OnDoorOpenedInstantly -= BackDoorInteracted;

        // Skipped when already Haunting, so a catch already under way is not started twice.
        if (state != State.Haunting)
        {
            DeathManager.instance.HuntTriggeredFar(1.5f);
            cabinGameManager.LookAtHost(1.5f);
        }
    }

    /// <summary>
    /// Called at the hidden-room arrival. The back-door catch ends there if it is still attached
    /// from the hammering stage.
    /// </summary>
    public void DisableBackDoorHaunt()
    {
        cabinGameManager.cabinHouseManager.backDoor.OnDoorClosed -= BackDoorInteracted;
        cabinGameManager.cabinHouseManager.backDoor.OnDoorOpenedInstantly -= BackDoorInteracted;
    }

    public void HittingWithHammer()
    {
        StartCoroutine(Hit());
    }

    IEnumerator Hit()
    {
        animator.SetInteger("State", 5);
        yield return new WaitForSeconds(10f);
    }

    /// <summary>
    /// Each call plays one random hammer clip, shakes the camera, counts the hit and tries the
    /// handle break.
    /// </summary>
    public void PlayHammerHit()
    {
        // The clip is picked at random from the whole array, and the array must not be empty.
        hammerHitAS.clip = hammerHitClips[UnityEngine.Random.Range(0, hammerHitClips.Length)];
        hammerHitAS.Play();
        // Assumes playerController is a CabinPlayerController. Otherwise the cast gives null.
        StartCoroutine((cabinGameManager.playerController as CabinPlayerController).cameraShake.Shake(0.15f, 0.015f));
        hitCount++;
        // The fifth hit sets finalHit, and it stays true for every later hit. For example, hits 1
        // to 4 leave the handle intact and hit 5 triggers Break.
        if (hitCount == 5)
        {
            finalHit = true;
        }
        // Called on every hit, but it does nothing until finalHit is true, so hits one to four
        // only make sound and shake the camera.
        BreakdoorHandle();
    }

    public void PlaySpark()
    {
        spark.Play();
    }

    /// <summary>
    /// After the fifth hit, every later call enables the handle animator and sends Break again.
    /// </summary>
    public void BreakdoorHandle()
    {
        if (finalHit)
        {
            doorHandle.enabled = true;
            doorHandle.SetTrigger("Break");
        }
    }

    /// <summary>
    /// Release step for the hammering beat. On the final hit it stops the related audio, picks the
    /// host's next movement, and reopens the porch side of the house.
    /// </summary>
    public void EndHitting()
    {
        // Only after the final hit does ending a hammer cycle release the host. Earlier cycles
        // just keep hammering.
        if (finalHit)
        {
            // The scary talk audio fades out in the basement and cuts off elsewhere.
            if (CabinPosition.instance.playerGeneralPosition == CabinPosition.GeneralPosition.Basement)
            {
                StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.hostEndConvoScary, 2f, 0f));
            }
            else
            {
                GenericAudioReferences.instance.hostEndConvoScary.Stop();
            }

            GenericAudioReferences.instance.rickText3Recieved.Stop();
            GenericAudioReferences.instance.BreakHandleStopAS();

            animator.SetInteger("State", 1);

            if (handleBreakPremature)
            {
                // With a premature break the host does not move on here. DeathManager takes over
                // with the jumpscare, while the door and trigger resets below still run.
                DeathManager.instance.JumpscareInitialize();
            }
            else
            {
                // The host heads for the player only when the player is outside all five basement
                // areas. Otherwise he starts the ground-floor sweep that ends at the basement.
                if (CabinPosition.instance.playerArea != CabinPosition.Area.Basement && CabinPosition.instance.playerArea != CabinPosition.Area.BasementStairs && CabinPosition.instance.playerArea != CabinPosition.Area.UnderStairs && CabinPosition.instance.playerArea != CabinPosition.Area.Basement2 && CabinPosition.instance.playerArea != CabinPosition.Area.Basement3)
                {
                    // Outside the basement the player is followed under the GoingToPlayer3 rules.
                    // The follow turns into the basement sweep once the player goes down.
                    GoToPlayer3();
                }
                else
                {
                    // If the player is already in the basement, the host starts the toilet, living
                    // room, table route instead, and those rules require the player to stay below.
                    GoToToilet();
                }
            }

            CabinDoor.hostWillClose = false;
            cabinGameManager.subUnsafeDoorTrigger.gameObject.SetActive(false);
            cabinGameManager.MakePorchAreaAccessible();

            // mainDoorBlocker stays on until the host reaches the exit waypoint in GoingAway.
            cabinGameManager.mainDoorBlocker.SetActive(true);
        }

        // Set after the check above, so a premature handle break takes the final-hit path on the
        // next EndHitting call.
        if (handleBreakPremature)
        {
            finalHit = true;
        }
    }

    public void GoToPlayer3()
    {
        state = State.GoingToPlayer3;
        SetDestination(cabinGameManager.playerController.firstPersonController.transform);
    }

    /// <summary>
    /// Plays a look-around, waits 4 s, then reads state to choose the next point. If the state
    /// changed during the wait, no branch matches and the sweep stops there.
    /// </summary>
    IEnumerator LookAround()
    {
        animator.SetInteger("State", 1);
        animator.SetTrigger("LookAroundDoor");

        yield return new WaitForSeconds(4f);

        if (state == State.AtBasementLookAtPoint1)
        {
            GoToBasementLookAround2();
        }
        else if (state == State.AtBasementLookAtPoint2)
        {
            GoToBasementLookAround3();
        }
        else if (state == State.AtBasementLookAtPoint3)
        {
            GoToBasementLookAround4();
        }
        else if (state == State.AtBasementLookAtPoint4)
        {
            GoToHiddenRoom();
        }
    }

    public void GoToBasementLookAround1()
    {
        // The breathing loop starts with the sweep and is faded out in GoToHiddenRoom.
        GenericAudioReferences.instance.davidBreathing.Play();
        state = State.GoingToBasementLookAtPoint1;
        SetDestination(waypointBasementLookAround1);
    }

    public void GoToBasementLookAround2()
    {
        state = State.GoingToBasementLookAtPoint2;
        SetDestination(waypointBasementLookAround2);
    }

    public void GoToBasementLookAround3()
    {
        state = State.GoingToBasementLookAtPoint3;
        SetDestination(waypointBasementLookAround3);
    }

    public void GoToBasementLookAround4()
    {
        state = State.GoingToBasementLookAtPoint4;
        SetDestination(waypointBasementLookAround4);
    }

    public void GoToHiddenRoom()
    {
        state = State.GoingToHiddenRoom;
        // The hidden-room arrival in Update then attaches CloseJumpscare and starts the 18 s
        // phone-call delay.
        SetDestination(waypointHiddenRoom);

        // The hidden door object is destroyed and the dark hidden door takes its place. Its
        // OnDoorOpened starts the close jumpscare.
        Destroy(cabinGameManager.basementHiddenDoor);
        // The dark door is enabled here, but OnDoorOpened is only subscribed at the hidden-room
        // arrival, so opening it during the walk does not start the jumpscare.
        cabinGameManager.cabinDarkHiddenDoor.enabled = true;
        CabinDoor.hostWillClose = true;
        // Four seconds from now the sprint prompt appears and the sprint values are raised.
        SubMakeARun();
        cabinGameManager.startCallTrigger.SetActive(true);
        cabinGameManager.noraTextsTrigger.SetActive(true);
        GenericAudioReferences.instance.BringBackAS();

        // Saves basement progress at the moment the host heads for the hidden room.
        PlayerPrefs.SetInt(PlayerPrefKeys.BASEMENT, 1);
        // The breathing fades out as he heads for the hidden room.
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.davidBreathing, 0.5f, 0f));
    }

    public void SubMakeARun()
    {
        StartCoroutine(MakeARun());
    }

    IEnumerator MakeARun()
    {
        // 4 s in total before the sprint prompt appears.
        yield return new WaitForSeconds(3f);
        yield return new WaitForSeconds(1f);
        cabinGameManager.uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "ShiftToSprint"));

        var controller = cabinGameManager.playerController.firstPersonController;
        // Only the first four ground types are changed, so GroundTypes must hold at least four
        // entries. Sprint values also go on the controller itself.
        for (int i = 0; i < 4; i++)
        {
            // Indexes 0 to 3 change. Any later GroundTypes entries keep their old sprint values.
            controller.GroundTypes[i].sprintSpeed = 3.5f;
            controller.GroundTypes[i].sprintBobSpeed = 20f;
            controller.GroundTypes[i].sprintBobAmount = 0.03f;
        }
        controller.sprintSpeed = 3.5f;
        controller.sprintBobSpeed = 20f;
        controller.sprintBobAmount = 0.03f;
    }

    public void TriggerPhoneCall()
    {
        // Fires at most once, and never once the player is dead or being hunted.
        if (!phoneCallDone && !DeathManager.instance.isDead && !DeathManager.instance.hostIsHaunting)
        {
            phoneCallDone = true;
            // Order within the beat: the run to the phone-call points is scheduled through
            // HeardPhoneCall, then the call starts, then the closet light is turned off.
            HeardPhoneCall();
            cabinGameManager.StartCall();
            // Turning the closet light off removes one input to the bedroom noise rule before the
            // later bedroom search.
            cabinGameManager.cabinHouseManager.closetLightSwitch.TurnOff();
            // The hint light is optional. It is left untouched when it is not assigned.
            if (cabinGameManager.stoolScript.darkSceneHintLight != null)
            {
                cabinGameManager.stoolScript.darkSceneHintLight.SetActive(true);
            }
        }
    }

    public void PhoneCallDelay()
    {
        StartCoroutine(PhoneCallDelayCoroutine());
    }

    IEnumerator PhoneCallDelayCoroutine()
    {
        // The 18 s are counted from the hidden-room arrival.
        yield return new WaitForSeconds(18f);
        TriggerPhoneCall();
    }

    /// <summary>
    /// Runs on the first opening of the dark hidden door after the host reaches the hidden room.
    /// </summary>
    public void CloseJumpscare()
    {
        // Unsubscribing first keeps a second door event from repeating the snap.
        cabinGameManager.cabinDarkHiddenDoor.OnDoorOpened -= CloseJumpscare;
        transform.position = closeJumpscarePoint1.position;
        // Snaps the host to the jumpscare start pose. The reveal happens when the player looks,
        // handled in CloseJumpscareWindow.
        transform.localRotation = closeJumpscarePoint1.localRotation;
        // Layer 2 is Unity's built-in Ignore Raycast layer, so the door stops being hit by
        // interaction raycasts before its component is destroyed.
        cabinGameManager.cabinDarkHiddenDoor.gameObject.layer = 2;
        // Only the door component is destroyed. The object stays, with its layer set to 2.
        Destroy(cabinGameManager.cabinDarkHiddenDoor);
        StartCoroutine(CloseJumpscareWindow());
    }

    IEnumerator CloseJumpscareWindow()
    {
        // Ambience goes silent for the reveal. It is faded back to -10 when the window closes,
        // whether or not the jumpscare fired.
        AudioMixerManager.SetAmbience(-80f);

        yield return new WaitForSeconds(2f);
        // A local timer, separate from the public timer field that the follow methods use.
        float timer = 0f;
        bool jumpscareDone = false;
        // A 10 s window after a 2 s delay. The player must be within 2 units of
        // closeToDoorTransform, not hunted or chased, and have the look point anywhere on screen.
        while (timer < 10f && !jumpscareDone)
        {
            timer += Time.deltaTime;

            Vector3 pos = Camera.main.WorldToViewportPoint(closeJumpscareLookAtPoint.position);
            // Unlike the main-door test, any point inside the viewport counts here, not just the
            // centre box.
            bool visible = pos.z > 0 && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f;

            if (Vector3.Distance(closeToDoorTransform.position, cabinGameManager.playerController.firstPersonController.transform.position) < 2f && !DeathManager.instance.hostIsHaunting && !DeathManager.instance.hostIsChasing)
            {
                if (visible)
                {
                    jumpscareDone = true;
                    // From here, Update's GoingToCloseJumpscarePoint branch moves the host toward
                    // closeJumpscarePoint2 and starts the lunge after 0.3 s.
                    state = State.GoingToCloseJumpscarePoint;
                    navMeshAgent.enabled = false;
                    goingToWaypointJumpscare1 = true;
                    headRig.weight = 1f;
                    CabinDoor.hostWillClose = false;
                    // Doors are made non-interactive again for the jumpscare.
                    CabinDoor.hostSetsNonInteractive = true;
                    animator.SetInteger("State", 1);
                    animator.applyRootMotion = true;
                }
            }
            yield return null;
        }

        // Runs after the loop, so when the player never looks, ambience stays at -80 for about 12
        // s (2 s delay plus 10 s window).
        AudioMixerManager.FadeAmbienceToCustom(-10, 4f, cabinGameManager);
    }

    /// <summary>
    /// Kill variant. JumpscareMove records the start height before JumpScarePose turns the agent
    /// off and plays Kill.
    /// </summary>
    public void TriggerCloseJumpscare1()
    {
        JumpscareMove();
        JumpScarePose(true);
    }

    public void HeardPhoneCall()
    {
        StartCoroutine(HeardPhoneCallCoroutine());
    }

    IEnumerator HeardPhoneCallCoroutine()
    {
        // The short waits order the beats: the camera turns to the basement door, the breath
        // sounds, then the host starts running 0.65 s after the call.
        yield return new WaitForSeconds(0.5f);
        cabinGameManager.LookAtBasementDoor(1.5f, 14f);
        yield return new WaitForSeconds(0.1f);
        GenericAudioReferences.instance.frightenedBreath.Play();
        yield return new WaitForSeconds(0.05f);
        state = State.GoingToPhoneCallPoint;
        animator.SetInteger("State", 3);
        // The run ignores the navmesh: Update's GoingToPhoneCallPoint branch moves the transform
        // directly.
        navMeshAgent.enabled = false;
        goingToWaypoint1 = true;
        headRig.weight = 1f;
        runningAS.Play();
        CabinDoor.hostWillClose = true;
        if (cabinGameManager.cabinDarkHiddenDoor.isInteractable)
        {
            // Only changed while the door can still be used. It sets the angle the door swings to
            // if opened.
            cabinGameManager.cabinDarkHiddenDoor.doorRotationAngle = -90f;
        }
        // Stays attached until OnCloseBedroomDoor finds the player shut in the bedroom with the
        // host outside.
        cabinGameManager.cabinHouseManager.upstairsBedroomDoor.OnAfterDoorClosed += OnCloseBedroomDoor;
    }

    public void RunToOutsideBedroom()
    {
        state = State.RunningToBedroomDoor;
        // Slow run at 2.5 units/s with animator State 3.
        SetDestinationRunSlow(waypointOutsideBedroom);
    }

    /// <summary>
    /// Ignored while the player is outside the bedroom or the host is inside it, and also while the
    /// player is dead or being hunted. In those cases the handler stays attached for the next
    /// close.
    /// </summary>
    public void OnCloseBedroomDoor()
    {
        if (CabinPosition.instance.playerArea == CabinPosition.Area.PlayerBedroom && CabinPosition.instance.hostArea != CabinPosition.Area.PlayerBedroom)
        {
            if (!DeathManager.instance.isDead && !DeathManager.instance.hostIsHaunting)
            {
                cabinGameManager.cabinHouseManager.upstairsBedroomDoor.OnAfterDoorClosed -= OnCloseBedroomDoor;
                navMeshAgent.enabled = false;
                // With the agent off, the host is moved straight outside the bedroom door. A door
                // shut in his face never leaves him inside or stuck on the far side.
                transform.position = waypointOutsideBedroom.position;
            }
        }
    }

    /// <summary>
    /// Breaks the bedroom door when the host arrives to find it shut. AfterBreakingDoor, called
    /// separately, then decides between search and catch.
    /// </summary>
    public void BreakDoor()
    {
        animator.SetInteger("State", 1);
        headRig.weight = 0f;
        // The break sequence belongs to cabinGameManager.breakDoor and runs as a coroutine on this
        // behaviour.
        StartCoroutine(cabinGameManager.breakDoor.Break());
        // Only the door component is destroyed, so later IsOpen and OnAfterDoorClosed calls on it
        // stop working.
        Destroy(cabinGameManager.cabinHouseManager.upstairsBedroomDoor);
        state = State.AtBedroomDoor;
        headRig.weight = 0f;
    }

    public void AfterBreakingDoor()
    {
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.chase, 0.25f, 0f));
        GenericAudioReferences.instance.BreakDoorDecreaseAS();
        headRig.weight = 0f;
        GenericAudioReferences.instance.davidBreathing.Play();

        // After the door breaks, hiding in the closet or being in the attic starts the search.
        // Anything else is a catch.
        if (cabinGameManager.cabinHouseManager.closetDoor1.playerHidingInside || cabinGameManager.playerInAttic)
        {
            GoToBedroomLookAround1();
        }
        else
        {
            DeathManager.instance.HuntTriggeredFar();
        }
    }

    /// <summary>
    /// Look-around with a creak at bedroom points 1 and 2. After 4 s the state picks the next
    /// point, and any other state ends the chain.
    /// </summary>
    IEnumerator LookAroundBedroom()
    {
        animator.SetInteger("State", 1);
        animator.SetTrigger("LookAroundDoor");
        PlayCreak();

        yield return new WaitForSeconds(4f);

        StopCreak();

        if (state == State.AtBedroomLookAtPoint1)
        {
            GoToBedroomLookAround2();
        }
        else if (state == State.AtBedroomLookAtPoint2)
        {
            GoToBedroomLookAround3();
        }
    }

    public void GoToBedroomLookAround1()
    {
        StartCoroutine(SearchBedroomAfterPause());
    }

    IEnumerator SearchBedroomAfterPause()
    {
        CabinDoor.hostWillClose = false;
        state = State.AtBedroomDoor;
        animator.SetInteger("State", 1);
        headRig.weight = 0f;
        headRig.weight = 0f;
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.chase, 2f, 0f));
        GenericAudioReferences.instance.BreakDoorDecreaseAS();
        // A 0.5 s pause in AtBedroomDoor before the search, in which the open-door catch rule
        // still applies.
        yield return new WaitForSeconds(0.5f);
        state = State.GoingToBedroomLookAtPoint1;
        SetDestination(waypointBedroomLookAround1);
        // Breathing starts again only if AfterBreakingDoor has not already started it.
        if (!GenericAudioReferences.instance.davidBreathing.isPlaying)
        {
            GenericAudioReferences.instance.davidBreathing.Play();
        }
    }

    public void GoToBedroomLookAround2()
    {
        state = State.GoingToBedroomLookAtPoint2;
        SetDestination(waypointBedroomLookAround2);
    }

    public void GoToBedroomLookAround3()
    {
        state = State.GoingToBedroomLookAtPoint3;
        SetDestination(waypointBedroomLookAround3);
    }

    IEnumerator LookAroundBedroom3()
    {
        animator.SetInteger("State", 1);
        animator.SetTrigger("LookAroundDoor");
        PlayCreak();

        yield return new WaitForSeconds(2f);

        StopCreak();

        // Doorbell, then a head turn to the door 0.25 s later. After 1 s more the head turns to
        // the window and the host walks there after another 1 s.
        PlayDoorBellSingle();
        yield return new WaitForSeconds(0.25f);
        StartCoroutine(RigUtility.UpdateHeadRig(doorRig, 1f, 0.25f));
        yield return new WaitForSeconds(1f);
        // DoorBellRang runs the bedroom catch rules during this 1 s head turn, and resets the rigs
        // on a catch.
        state = State.DoorBellRang;
        StartCoroutine(RigUtility.UpdateHeadRig(windowRig, 1f, 1f));
        StartCoroutine(RigUtility.UpdateHeadRig(doorRig, 0f, 0.25f));
        animator.SetInteger("State", 1);

        yield return new WaitForSeconds(1f);

        GoToBedroomWindow();
    }

    public void GoToBedroomWindow()
    {
        Debug.Log("GoToBedroomWindow");
        state = State.GoingToBedroomWindowLookAtPoint;
        SetDestination(waypointBedroomWindow);
    }

    IEnumerator LookAtBlinds()
    {
        yield return new WaitForSeconds(3f);
        // Three seconds at the window, then downstairs.
        GoDownstairs();
    }

    public void GoDownstairs()
    {
        StartCoroutine(GoDownstairsCoroutine());
    }

    IEnumerator GoDownstairsCoroutine()
    {
        openBlinds.CloseBlinds();

        // The state is written first, so the GoingDownstairs catch rules apply from the first
        // frame of the walk.
        state = State.GoingDownstairs;
        SetDestination(waypointDownstairs);
        StartCoroutine(RigUtility.UpdateHeadRig(windowRig, 0f, 0.25f));
        // Timeline from leaving the window: BringBackAS at 3 s, the call clip at 6 s, the muffled
        // clip at 11 s and the doorbell at 12 s.
        yield return new WaitForSeconds(3f);
        GenericAudioReferences.instance.BringBackAS();
        yield return new WaitForSeconds(3f);
        GenericAudioReferences.instance.mikeCall.Play();

        yield return new WaitForSeconds(5f);

        GenericAudioReferences.instance.mikeMuffled.Play();
        yield return new WaitForSeconds(1f);
        // The bell is skipped only when the host is haunting and the player is caught, both at
        // once.
        if (!DeathManager.instance.hostIsHaunting || !DeathManager.instance.playerCaught)
        {
            PlayDoorBellSingle();
            cabinGameManager.mikeEnd.StartRingingBell();
        }
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.davidBreathing, 0.5f, 0f));

        float timer = 0f;
        // Exits only once 12 s have passed and the host is waiting downstairs. If he never reaches
        // WaitingDownstairs, the loop keeps waiting.
        while (timer < 12f || state != State.WaitingDownstairs)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        if (!DeathManager.instance.hostIsHaunting || !DeathManager.instance.playerCaught)
        {
            // The phone is closed before the call starts, so the call does not open over a paused
            // phone screen.
            if (cabinGameManager.uiManager.phoneUI.isPaused)
            {
                cabinGameManager.uiManager.phoneUI.ClosePhone();
            }
            // The second call starts here, and ChaseTriggered2 follows 1 s later with a camera
            // turn to the host.
            cabinGameManager.StartCall();

            yield return new WaitForSeconds(1f);
            DeathManager.instance.ChaseTriggered2();
            cabinGameManager.LookAtHost(1.5f, 8f);
            // Footsteps are raised to 20 for the second chase, as for the run to the back door.
            AudioMixerManager.SetFootstepsVolume(20f);
        }
    }

    public void GoToUnderAttic()
    {
        state = State.GoingToUnderAttic;
        // Slow run at 2.5 units/s to the spot under the attic.
        SetDestinationRunSlow(waypointUnderattic);
    }

    public void GoAway()
    {
        StartCoroutine(GoAwayCoroutine());
    }

    IEnumerator GoAwayCoroutine()
    {
        // Footsteps are muted while he waits under the attic, and the chase music fades out if it
        // is playing.
        AudioMixerManager.SetFootstepsVolume(0f);
        // The active call ends as the host settles under the attic.
        cabinGameManager.EndCall();

        if (GenericAudioReferences.instance.chase2.isPlaying)
        {
            StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.chase2, 1f, 0f));
        }

        animator.SetTrigger("LookAroundLoop");
        animator.SetInteger("State", 0);
        // Eight seconds of the look-around loop before he starts watching for the player.
        yield return new WaitForSeconds(8f);
        animator.SetInteger("State", 1);

        bool hostGoAway = false;
        while (!hostGoAway)
        {
            Vector3 pos = Camera.main.WorldToViewportPoint(playerLookHere.position);
            // He leaves only when the player, in the attic, has his face in the middle half of the
            // view (0.25 to 0.75 on both axes) and is within 3.9 units. Until then this loops
            // every frame with no timeout.
            if (pos.z > 0 && pos.x > 0.25f && pos.x < 0.75f && pos.y > 0.25f && pos.y < 0.75f && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 3.9f && cabinGameManager.playerInAttic)
            {
                hostGoAway = true;
            }
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        // Timeline after the player is seen: the meow at 0.3 s, the look up at 1.1 s, the shouting
        // at 3.6 s, the turn to the window at 3.8 s, and leaving at 6.3 s.
        cabinGameManager.catEndGame.PlayMeow();
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.5f);
        animator.SetInteger("State", 1);
        // AtUnderAtticLookingUp has catch rules but does not turn the body. Only atticRig moves
        // the head.
        state = State.AtUnderAtticLookingUp;
        StartCoroutine(RigUtility.UpdateHeadRig(atticRig, 1f, 0.25f));
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(2f);
        cabinGameManager.mikeEnd.StartShouting();
        yield return new WaitForSeconds(0.2f);
        state = State.AtUnderAtticLookingAtWindow;
        StartCoroutine(RigUtility.UpdateHeadRig(atticRig, 0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(atticWindowRig, 1f, 0.5f));
        yield return new WaitForSeconds(2f);
        StartCoroutine(RigUtility.UpdateHeadRig(atticWindowRig, 0f, 0.25f));
        yield return new WaitForSeconds(0.5f);

        // Leaving requires that the host is not haunting or the player is not caught. Only the two
        // together stop it.
        if (!DeathManager.instance.hostIsHaunting || !DeathManager.instance.playerCaught)
        {
            // GoingAway's Update branch handles the second table fall and, at the exit waypoint,
            // deactivates the host.
            state = State.GoingAway;
            SetDestinationRunSlow(waypointGoAway);
            StartCoroutine(RigUtility.UpdateHeadRig(atticRig, 0f, 0.25f));
            yield return new WaitForSeconds(1f);
            cabinGameManager.endGameMusicTrigger.SetActive(true);
            cabinGameManager.disableSpirintTrigger.SetActive(true);
            cabinGameManager.mikeStartBreakingDoorTrigger.SetActive(true);
            cabinGameManager.mikeEndBreakingDoorTrigger.SetActive(true);
            // The main door is swapped for its breaking version, and the end triggers are enabled
            // 1 s after he starts leaving.
            cabinGameManager.mainDoorParent.SetActive(false);
            cabinGameManager.mainDoorBreakingParent.SetActive(true);
            yield return new WaitForSeconds(1f);
            StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.chase2, 2f, 0f));
            StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.davidBreathing, 2f, 0f));
            yield return new WaitForSeconds(2f);
            cabinGameManager.SendRickTexts3();
            // Two seconds after the fades begin, the door states change and the host stops closing
            // doors.
            cabinGameManager.cabinHouseManager.mainDoor.CloseDoorHost();
            cabinGameManager.cabinHouseManager.basementDoor.OpenDoorNPC();
            CabinDoor.hostWillClose = false;
        }
    }

    IEnumerator LookAroundWhenPlayerInBasement()
    {
        // Each waypoint plays a creak look-around and then moves on: toilet, living room, table,
        // then the basement sweep.
        if (state == State.AtToiletPoint)
        {
            animator.SetInteger("State", 1);
            PlayCreak();
            yield return new WaitForSeconds(3f);
            StopCreak();
            // GoToLivingRoom sets the next Going state, so the catch rules keep running through
            // the walk.
            GoToLivingRoom();
        }
        else if (state == State.AtLivingRoomPoint)
        {
            animator.SetInteger("State", 1);
            PlayCreak();
            yield return new WaitForSeconds(3f);
            StopCreak();

            // The sofa moves once, and only while the player is in the basement proper.
            if (CabinPosition.instance.playerGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.playerArea != CabinPosition.Area.BasementEntrance && CabinPosition.instance.playerArea != CabinPosition.Area.BasementStairs)
            {
                if (!isSofaMoved)
                {
                    isSofaMoved = true;
                    GenericAudioReferences.instance.movingSofa.Play();
                    sofaMoved.SetActive(true);
                    sofaNormal.SetActive(false);
                }
            }

            // The table is the next point whether or not the sofa moved.
            GoToTable();
        }
        else if (state == State.AtTable)
        {
            animator.SetInteger("State", 1);
            PlayCreak();
            yield return new WaitForSeconds(2f);
            StopCreak();

            // The sweep starts before the flip check. The flip still works because it looks at
            // hostArea, not state.
            GoToBasementLookAround1();
            if (CabinPosition.instance.playerGeneralPosition == CabinPosition.GeneralPosition.Basement && CabinPosition.instance.playerArea != CabinPosition.Area.BasementEntrance && CabinPosition.instance.playerArea != CabinPosition.Area.BasementStairs)
            {
                if (CabinPosition.instance.hostArea == CabinPosition.Area.Dining)
                {
                    if (!tableFlipped)
                    {
                        tableFlipped = true;
                        GenericAudioReferences.instance.fallingTable.Play();
                        diningTableFallen.SetActive(true);
                        diningTableNormal.SetActive(false);
                        cabinGameManager.backDoorBlocker.SetActive(true);
                    }
                }
            }
        }
    }

    public void GoToToilet()
    {
        // EndHitting sends the host here when the player is already in the basement.
        state = State.GoingToToiletPoint;
        SetDestination(waypointToilet);
    }

    public void GoToLivingRoom()
    {
        state = State.GoingToLivingRoomPoint;
        SetDestination(waypointLivingRoom);
    }

    public void GoToTable()
    {
        state = State.GoingToTable;
        SetDestination(waypointTable);
    }

    /// <summary>
    /// Clicking the host through the interface has no effect. Conversations are opened by
    /// PlayerTalkToHost.
    /// </summary>
    void Iinteractable.Clicked(System.Action removedFromHand)
    {

    }

    public void LookAtPlayer()
    {
        // Head rig up over 0.5 s.
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 0.5f));

        // Window and attic rigs are zeroed directly so they do not blend with the head rig as it
        // rises.
        windowRig.weight = 0f;
        atticRig.weight = 0f;
    }

    public void LookAtPlayerDelay(float duration = 0.5f, float delay = 1f)
    {
        // With the defaults, the head rig rises over 0.5 s after a 1 s delay.
        StartCoroutine(LookAtPlayerDelayWithDuration());

        // A local coroutine, so each call keeps its own delay and duration.
        IEnumerator LookAtPlayerDelayWithDuration()
        {
            yield return new WaitForSeconds(delay);
            StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, duration));
        }
    }

    public void LookReset()
    {
        // Head rig down over 0.5 s, the same fade EndConvo uses.
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f, 0.5f));
    }

    public void SetNormalMaterial()
    {
        // sharedMaterials swaps the arrays on the renderer without making per-instance copies.
        meshRenderer.sharedMaterials = normalMaterials;
    }

    public void SetAngryMaterial()
    {
        // The same whole-array swap as SetNormalMaterial.
        meshRenderer.sharedMaterials = angryMaterials;
    }

    public void CrossArms()
    {
        // State 2 is also the value the fireplace arrival sets.
        animator.SetInteger("State", 2);
    }

    public void PlayHuh()
    {
        // With an empty array, Random.Range(0, 0) returns 0 and the index throws, so each clip
        // array here needs at least one clip.
        huhAS.clip = huhClips[UnityEngine.Random.Range(0, huhClips.Length)];
        huhAS.Play();
    }

    public void PlayDoorBell()
    {
        doorBellAS.clip = doorBellSounds[UnityEngine.Random.Range(0, doorBellSounds.Length)];
        doorBellAS.Play();
    }

    public void PlayDoorBellSingle()
    {
        doorBellAS.clip = doorBellSingleSounds[UnityEngine.Random.Range(0, doorBellSingleSounds.Length)];
        doorBellAS.Play();
    }

    public void PlayCreak()
    {
        // Volume is set back to 1 before each creak, since StopCreak fades the source down.
        creakAS.volume = 1f;
        creakAS.clip = creakClips[UnityEngine.Random.Range(0, creakClips.Length)];
        creakAS.Play();
    }

    public void StopCreak()
    {
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(creakAS, 0.2f, 0f));
    }

    public void MicShouted()
    {
        micShouted = true;
        Debug.Log("micShouted");
    }

    /// <summary>
    /// Slerp takes speed * deltaTime as its blend factor and clamps it to 1. For example, rate 30
    /// at 30 fps gives 1, so the turn finishes in one frame.
    /// </summary>
    public void FaceTarget(Vector3 destination, float speed = 3f)
    {
        // y is zeroed so the host only turns about the vertical axis and never tilts toward a
        // target on another floor.
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        // Eases part of the way each frame. For example, a rate of 3 at 60 fps covers 5% of the
        // remaining angle per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, speed * Time.deltaTime);
    }

    /// <summary>
    /// Walking speed 1. The other SetDestination variants set 2.5 (slow run) and 4 (run and hammer
    /// run), with different animator State values.
    /// </summary>
    void SetDestination(Transform target)
    {
        // The agent must be enabled before SetDestination, because arrival branches turn it off.
        navMeshAgent.enabled = true;
        lookPos = target.position + target.forward;
        animator.SetInteger("State", 0);
        // navTarget holds a copy of the target position at call time. A moving target is only
        // followed if this is called again.
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
        navMeshAgent.speed = 1f;
    }

    void SetDestinationRunSlow(Transform target)
    {
        navMeshAgent.enabled = true;
        lookPos = target.position + target.forward;
        // Slow run: animator State 3 at 2.5 units/s. It is used for the bedroom door, under the
        // attic, leaving, and the chase follow before the bedroom.
        animator.SetInteger("State", 3);
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
        navMeshAgent.speed = 2.5f;
    }

    void SetDestinationRunSlow2(Transform target)
    {
        navMeshAgent.enabled = true;
        lookPos = target.position + target.forward;
        animator.SetInteger("State", 3);
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
        navMeshAgent.speed = 4f;
    }

    void SetDestinationRun(Transform target)
    {
        navMeshAgent.enabled = true;
        lookPos = target.position + target.forward;
        // Full run: animator State 3 at 4 units/s. It is used for the back-door run and for the
        // chase follow once the host has been in the bedroom.
        animator.SetInteger("State", 3);
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
        navMeshAgent.speed = 4f;
    }

    void SetDestinationRunHammer(Transform target)
    {
        navMeshAgent.enabled = true;
        lookPos = target.position + target.forward;
        // Hammer run: animator State 4 at 4 units/s, used only by FollowPlayer.
        animator.SetInteger("State", 4);
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
        navMeshAgent.speed = 4f;
    }

    /// <summary>
    /// Stops the host in place: idle animator State and the agent off. Update still runs the
    /// current state's branch.
    /// </summary>
    public void StopWalking()
    {
        animator.SetInteger("State", 1);
        navMeshAgent.enabled = false;
    }

    public void PlayerTalkToHost()
    {
        // Every talk spot runs the same "Rick at Door" conversation. HostEndConvoIndex picks the
        // branch: 5 at the door, 1 in front of it, 2 near the player, 3 at the fireplace, 4 at the
        // second approach.
        if (state == State.AtMainDoor)
        {
            (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
            // playerTalking also stops PlayMainDoorAnimations from triggering door animations.
            cabinGameManager.playerTalking = true;
            StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
            DialogueLua.SetVariable("HostEndConvoIndex", 5);
            DialogueManager.StartConversation("Rick at Door");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
            // The agent is turned off so the host cannot drift while talking. Each branch stops
            // him the same way.
            navMeshAgent.enabled = false;
            animator.SetInteger("State", 1);
        }
        else if (state == State.AtInfrontOfMainDoor)
        {
            (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
            cabinGameManager.playerTalking = true;
            StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
            DialogueLua.SetVariable("HostEndConvoIndex", 1);
            DialogueManager.StartConversation("Rick at Door");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
            navMeshAgent.enabled = false;
            animator.SetInteger("State", 1);
        }
        else if (state == State.AtPlayer)
        {
            (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
            cabinGameManager.playerTalking = true;
            StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
            DialogueLua.SetVariable("HostEndConvoIndex", 2);
            DialogueManager.StartConversation("Rick at Door");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
            navMeshAgent.enabled = false;
            animator.SetInteger("State", 1);
        }
        else if (state == State.AtFirePlace)
        {
            (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
            cabinGameManager.playerTalking = true;
            StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
            DialogueLua.SetVariable("HostEndConvoIndex", 3);
            DialogueManager.StartConversation("Rick at Door");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
            // The fireplace branch leaves the animator State alone, so the arm-cross pose set on
            // arrival stays.
            navMeshAgent.enabled = false;
        }
        else if (state == State.AtPlayer2)
        {
            (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
            cabinGameManager.playerTalking = true;
            StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
            DialogueLua.SetVariable("HostEndConvoIndex", 4);
            DialogueManager.StartConversation("Rick at Door");
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
            navMeshAgent.enabled = false;
            animator.SetInteger("State", 1);
        }
    }

    public void FollowPlayer()
    {
        // Meant to be called every frame by the caller. It re-paths every 0.5 s using the public
        // timer.
        timer += Time.deltaTime;
        // For example, at 60 fps the re-path fires about every 31st call, once timer passes 0.5.
        if (timer > 0.5f)
        {
            timer = 0;

            // Target priority: the stool if the player stands on it, then the closet point, then
            // the player.
            if (cabinGameManager.atticDoor.playerOnStool)
            {
                // The hammer-run speed and animation are used for every target in this method.
                SetDestinationRunHammer(cabinGameManager.stool);
            }
            else if (cabinGameManager.cabinHouseManager.closetDoor1.playerInside)
            {
                SetDestinationRunHammer(waypointPlayerInCloset);
            }
            else
            {
                SetDestinationRunHammer(cabinGameManager.playerController.firstPersonController.transform);
            }
        }
    }

    public void FollowPlayerChase()
    {
        timer += Time.deltaTime;
        if (timer > 0.5f)
        {
            timer = 0;

            // Slow run until the host has entered the player's bedroom, then full run.
            if (!speedIncreaseWhenEnterRoom)
            {
                if (cabinGameManager.atticDoor.playerOnStool)
                {
                    SetDestinationRunSlow(cabinGameManager.stool);
                }
                else if (cabinGameManager.cabinHouseManager.closetDoor1.playerInside)
                {
                    SetDestinationRunSlow(waypointPlayerInCloset);
                }
                else
                {
                    SetDestinationRunSlow(cabinGameManager.playerController.firstPersonController.transform);
                }
            }
            else
            {
                if (cabinGameManager.atticDoor.playerOnStool)
                {
                    SetDestinationRun(cabinGameManager.stool);
                }
                else if (cabinGameManager.cabinHouseManager.closetDoor1.playerInside)
                {
                    SetDestinationRun(waypointPlayerInCloset);
                }
                else
                {
                    SetDestinationRun(cabinGameManager.playerController.firstPersonController.transform);
                }
            }
        }
    }

    public void FacePlayer()
    {
        FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
    }

    /// <summary>
    /// Kill runs without root motion, so the Update lunge places the body. Kill2 uses root motion,
    /// and Update also picks the close lunge values.
    /// </summary>
    public void JumpScarePose(bool kill1 = true)
    {
        // The agent is off for both poses, so only the lunge block or root motion moves the host.
        navMeshAgent.enabled = false;

        if (kill1)
        {
            animator.applyRootMotion = false;
            // A false closeJumpscare picks the kill values in the lunge block.
            closeJumpscare = false;
            animator.SetTrigger("Kill");
        }
        else
        {
            animator.SetTrigger("Kill2");
            animator.applyRootMotion = true;
            closeJumpscare = true;
        }
    }

    public void JumpscareMove()
    {
        // The start height and the timer are reset before the lunge flag, so the first lunge frame
        // rises from the current height.
        ytimer = 0f;
        yPos = gameObject.transform.position.y;
        jumpscareMovement = true;
    }

    public void ResetAllRigs()
    {
        // All four rigs fade over 0.25 s. headRig is not touched here.
        StartCoroutine(RigUtility.UpdateHeadRig(doorRig, 0f, 0.25f));
        StartCoroutine(RigUtility.UpdateHeadRig(atticRig, 0f, 0.25f));
        StartCoroutine(RigUtility.UpdateHeadRig(windowRig, 0f, 0.25f));
        StartCoroutine(RigUtility.UpdateHeadRig(atticWindowRig, 0f, 0.25f));
    }

    public void EndConvo(System.Action firstConvoOver)
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f, 0.5f));
    }

    /// <summary>
    /// Debug entry points that place the host directly at a scene beat with the agent off.
    /// </summary>
    public void TestingModeStartHostAtDoor()
    {
        // The agent is turned off before the move, so it does not pull the host back toward its
        // old path.
        navMeshAgent.enabled = false;
        transform.position = waypointMainDoor.position;
        state = State.AtMainDoor;
        // Starts the door loop directly. The conversation trigger and the progress save from the
        // normal arrival do not run here.
        StartCoroutine(PlayMainDoorAnimations());
    }

    public void TestingModeStartHostHittingDoor()
    {
        navMeshAgent.enabled = false;
        transform.position = waypointHitDoor.position;
        transform.localRotation = lookAtHitDoor.localRotation;
        // RunToDoor turns the agent back on and sets the run. He is already at the waypoint, so
        // arrival comes almost at once.
        RunToDoor();
    }

    public void TestingModeStartHostInBasement()
    {
        navMeshAgent.enabled = false;
        transform.position = waypointBasementLookAround4.position;
        transform.localRotation = waypointBasementLookAround4.localRotation;
        // Starts from point 4, so the hidden room follows after one look-around.
        GoToBasementLookAround4();
    }

    public void TestingModeStartBreakingDoor()
    {
        navMeshAgent.enabled = false;
        transform.position = waypointOutsideBedroom.position;
        transform.localRotation = waypointOutsideBedroom.localRotation;
        // No state is set here. The chase beat is left to DeathManager.
        DeathManager.instance.ChaseTriggeredShort();
    }
}
