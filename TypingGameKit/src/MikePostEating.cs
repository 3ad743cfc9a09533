/*
 * Drives a scripted non-player character through a cabin hide-and-seek sequence: walking between
 * waypoints on a NavMeshAgent, counting, searching two hiding areas, catching the player and
 * opening dialogue. Public methods, called from the game manager, dialogue events and triggers,
 * choose the next State and usually a destination through SetDestination. Update then polls every
 * frame for arrival at navTarget, or keeps the body turned toward a look point, and on arrival
 * either moves to the next State or starts a timed coroutine that chains to the next leg. A second
 * block in Update checks, while seeking is on and the player is not yet found, whether the player
 * is exposed, and if so calls a catch routine. Head look-at works by fading weights on three Rig
 * components, and several steps call StopAllCoroutines, which cancels any pending leg, timer or
 * weight fade on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using PixelCrushers.DialogueSystem;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Animations.Rigging;

/// <summary>
/// Iinteractable is implemented explicitly, so Clicked and gameObject are reachable only through
/// that interface. Whether the player can click the character is governed by gameObject.layer,
/// which SetInteractable and many other methods below overwrite directly.
/// </summary>
public class MikePostEating : MonoBehaviour, Iinteractable
{
    int maxAnimations = 2;
    /// <summary>
    /// Awake replaces this reference with the Animator on the same GameObject, so the Inspector
    /// value is not used. Its integer parameter "State" is set to 0 whenever SetDestination walks,
    /// 2 for the jumpscare run and SetDestinationRun, 3 while counting, and 1 when standing.
    /// </summary>
    [HeaderAttribute("Component References")]

    [SerializeField]
    private Animator animator;

    /// <summary>
    /// Gives access to the player controller, the house objects (doors, shed, closet, light switch)
    /// and the UI. Nearly every step reaches the scene through it, so it must be assigned.
    /// </summary>
    [SerializeField]
    private CabinGameManager cabinGameManager;

    /// <summary>
    /// Default head look-at rig. It is faded by _UpdateHeadRig or snapped to 0 or 1. headRigSitting
    /// is used only for the couch conversation, and headRigAttic only while looking up under the
    /// attic.
    /// </summary>
    [SerializeField]
    private Rig headRig;

    [SerializeField]
    private Rig headRigSitting;

    [SerializeField]
    private Rig headRigAttic;

    /// <summary>
    /// Handed to the player controller's lookAt each time a conversation starts, so the player's
    /// view turns to the head.
    /// </summary>
    [SerializeField]
    public Transform headTransform;

    /// <summary>
    /// Fetched in Awake. SetDestination enables it, and it is disabled whenever the character is
    /// placed by hand or made to stand, so the agent does not keep steering the transform.
    /// </summary>
    private NavMeshAgent navAgent;

    public State state = State.IdleStanding;

    private bool go;
    private bool moving;
    /// <summary>
    /// Point faced during IdleStanding and HidingInCloset. SetDestination sets it one unit along
    /// the target waypoint's forward axis, so after arrival the body turns to match the waypoint's
    /// facing rather than turning toward the waypoint itself.
    /// </summary>
    private Vector3 lookPos;
    /// <summary>
    /// Copy of the last destination. Update's arrival tests measure the straight 3D distance to it,
    /// height included. A waypoint must therefore lie within the threshold, 0.1 units for most
    /// legs, of the spot where the agent actually stops on the mesh, or that leg never completes.
    /// </summary>
    private Vector3 navTarget;

    [HideInInspector]
    public bool reachedPos;


    /// <summary>
    /// Each value selects a branch of the switch in Update. Values with no case there, namely None,
    /// talkingToPlayer, Idle, GoToCloset and GoToBedroom2, get no per-frame handling: the agent
    /// just keeps walking to its destination. The value also decides which conversation
    /// PlayerTalkToMike opens.
    /// </summary>
    public enum State
    {
        None,
        IdleStanding,
        talkingToPlayer,
        GoToBedroom,
        JumpscareMoveToPlayer,
        JumpscareTalkToPlayer,
        Idle,
        GoToBedroomWindow,
        Counting,
        GoToBasementPoint1,
        WaitAtBasementPoint1,
        GoToBasementPoint2,
        WaitAtBasementPoint2,
        GoToBasementPoint3,
        WaitAtBasementPoint3,
        GoToBasementPoint4,
        WaitAtBasementPoint4,
        PlayerdetectedUnderstairs,
        GoToCloset,
        GoToPlayerAfterCatching,
        TalkToPlayerHiding,
        HidingInCloset,
        GoToOutsideCloset,
        OutsideCloset,
        GoToUnderAttic,
        UnderAttic,
        Counting2,
        GoToBackdoor,
        WaitAtBackdoor,
        GoToBackyard,
        WaitAtBackyard,
        GoToShed,
        WaitAtShed,
        TalkToPlayerHiding2,
        GoToPlayerAfterCatching2,
        GoToBedroom2,
    }
    public State previousState;

    public Transform waypointBedroom;

    /// <summary>
    /// Speed in units per second for the direct, agent-free move in the first jumpscare. At 6 and
    /// 60 frames per second, each frame steps 0.1 units toward jumpscareWaypoint1. speedToWaypoint2
    /// then applies on the run toward the player.
    /// </summary>
    [SerializeField]
    private float speedToWaypoint1 = 6;
    [SerializeField]
    private Transform jumpscareWaypoint1;

    [SerializeField]
    private float speedToWaypoint2 = 4;
    /// <summary>
    /// True during the first half of the jumpscare run. Update clears it within 0.5 units of
    /// jumpscareWaypoint1 and then heads for the player.
    /// </summary>
    private bool goingToWaypoint1;

    [SerializeField]
    private SkinnedMeshRenderer meshRenderer;

    [SerializeField]
    public GameObject bedroomBlockingCollider;

    /// <summary>
    /// Faded from 0 up to 1.16 intensity by FadeInLights once the jumpscare reaches the player.
    /// </summary>
    [SerializeField]
    private Light[] bedroomLights;

    public Transform waypointBedroomWindow;
    public Transform lookAtBedroomWindow;

    public Transform waypointBasementDoor;
    public Transform waypointWalkToBasement1;
    public Transform lookAtWalkToBasement1;
    public Transform waypointWalkToBasement2;
    public Transform lookAtWalkToBasement2;
    public Transform waypointWalkToBasement3;
    public Transform lookAtWalkToBasement3;
    public Transform waypointWalkToBasement4;
    public Transform lookAtWalkToBasement4;

    /// <summary>
    /// waitTimePoint3 is the pause at basement point 3 before the walk to point 4. The point-1
    /// pause is a fixed 6 seconds in WaitAtPoint1Routine.
    /// </summary>
    public float waitTimePoint1, waitTimePoint2, waitTimePoint3;

    /// <summary>
    /// Flags read by the seeking check at the end of Update. startedSeeking switches the check on,
    /// and playerFound latches it off after the first catch. mikeOnStairs and playerCloseToStairs
    /// are set from outside through SetMikeOnStairs and SetPlayerCloseToStairs.
    /// </summary>
    public bool startedSeeking;
    public bool mikeOnStairs = true;
    public bool playerCloseToStairs;
    public bool playerFound;

    public Transform waypointCloset;
    public Light basementPlayerLight;
    /// <summary>
    /// Set either by SetKnockConvoOver or by the knock timer itself. Whichever comes first stops
    /// KnockConvoTimerRoutine from ending the conversation a second time.
    /// </summary>
    public bool knockConvoEnded;
    public AudioSource huhAS;
    /// <summary>
    /// PlayHuh picks a random clip from this array, so it needs at least one entry.
    /// </summary>
    public AudioClip[] huhClips;

    public Transform waypointOutsideCloset, lookAtOutsideCloset;
    public Transform waypointUnderAttic, lookAtAttic;
    public bool waitOutsideCloset = true;
    public bool catJumpscareDone;

    /// <summary>
    /// Chooses the seeking rule Update applies: true for the under-stairs round, false for the shed
    /// round. StartCounting2, TeleportToCounting2, GoToBackdoor and GoToShed clear it.
    /// </summary>
    public bool hidingSeq1 = true;
    public Transform lookAtPlayerBedroomWindow;
    public Transform waypointBackdoor, lookAtBackdoor;
    public Transform waypointBackyard, lookAtBackyard;
    public Transform waypointToolShedDoor, lookAtToolShedDoor;
    public bool goingToToolShed = false;
    /// <summary>
    /// Set from outside through SetMikeInBackyard. In the second round it switches detection
    /// between "player not inside the shed" and "player within 5 units".
    /// </summary>
    public bool mikeInBackyard = false;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        navAgent = GetComponent<NavMeshAgent>();
    }
    /// <summary>
    /// Runs in two stages: first the per-state step for the current State, then the detection
    /// check. Because a catch routine changes state, detection that fires in one frame shapes the
    /// next frame's switch.
    /// </summary>
    private void Update()
    {
        switch (state)
        {
            case State.IdleStanding:
                FaceTarget(lookPos, 3);
                break;

            // Arrival test against navTarget. For example, an agent whose stoppingDistance leaves
            // it 0.15 units short would never pass the 0.1 test, so the character would stay in
            // GoToBedroom.
            case State.GoToBedroom:
                if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
                {
                    moving = false;
                    go = false;
                    state = State.IdleStanding;
                    animator.SetInteger("State", 1);
                }
                break;

            // The NavMeshAgent is disabled in StartJumpscare, so this branch moves the transform
            // itself with MoveTowards, which never steps past its target.
            case State.JumpscareMoveToPlayer://first jumpscare
                if(goingToWaypoint1)
                {
                    float step = speedToWaypoint1 * Time.deltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, jumpscareWaypoint1.position, step);
                    FaceTarget(jumpscareWaypoint1.position, 3);

                    if(Vector3.Distance(jumpscareWaypoint1.position, transform.position) <= 0.5f)
                    {
                        goingToWaypoint1 = false;
                    }
                }
                else
                {
                    float step = speedToWaypoint2 * Time.deltaTime;
                    // Keeps the character's own y and moves only toward the player's x and z, so
                    // the approach stays level whatever height the player controller's pivot is
                    // at.
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(cabinGameManager.playerController.firstPersonController.transform.position.x, transform.position.y, cabinGameManager.playerController.firstPersonController.transform.position.z), step);
                    FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3);

                    // This is a full 3D distance including height, so the player's pivot height
                    // counts toward the 1 unit limit.
                    if (Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 1f)
                    {
                        // Leaving JumpscareMoveToPlayer first means this arrival block runs only
                        // once, and the conversation and light fade start only once.
                        state = State.JumpscareTalkToPlayer;
                        JumpscareConversation();
                        StartCoroutine(FadeInLights());
                        animator.SetInteger("State", 1);
                        // Root motion is switched on here so that the standing animation can move
                        // the body while no agent is driving it.
                        animator.applyRootMotion = true;
                    }
                }
                break;

            case State.JumpscareTalkToPlayer:
                FaceTarget(Camera.main.transform.position, 3);
                break;

            case State.GoToBedroomWindow://bedroom window sequence
                // On arrival at the window the character begins counting. StartCounting also sets
                // Counting, makes the character clickable on layer 0 and tells the house manager
                // to set up hiding.
                if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
                {
                    moving = false;
                    go = false;
                    state = State.Counting;
                    StartCounting();
                }
                break;

            case State.Counting:
                FaceTarget(lookAtBedroomWindow.position, 3);
                break;

            // The basement search chain: each GoTo state waits for arrival and then starts a Wait
            // coroutine, which after its pause calls the next GoTo method.
            case State.GoToBasementPoint1:
                if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
                {
                    moving = false;
                    go = false;
                    state = State.WaitAtBasementPoint1;
                    WaitAtPoint1();
                }
                break;

            case State.WaitAtBasementPoint1:
                FaceTarget(lookAtWalkToBasement1.position, 3);
                break;

            // State is not changed here. WaitAtPoint2Routine sets WaitAtBasementPoint2 before its
            // first yield, so the switch still happens within this call and this block does not
            // run again.
            case State.GoToBasementPoint2:
                if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
                {
                    moving = false;
                    go = false;
                    WaitAtPoint2();
                }
                break;

            case State.WaitAtBasementPoint2:
                FaceTarget(lookAtWalkToBasement2.position, 3);
                break;

            case State.GoToBasementPoint3:
                if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
                {
                    moving = false;
                    go = false;
                    state = State.WaitAtBasementPoint3;
                    WaitAtPoint3();
                }
                break;

            case State.WaitAtBasementPoint3:
                FaceTarget(lookAtWalkToBasement3.position, 3);
                break;

            case State.GoToBasementPoint4:
                if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
                {
                    moving = false;
                    go = false;
                    state = State.WaitAtBasementPoint4;
                    WaitAtPoint4();
                }
                break;

            case State.WaitAtBasementPoint4:
                FaceTarget(lookAtWalkToBasement4.position, 3);
                break;

            // Uses a looser 0.2 threshold. On arrival the agent is disabled and the character
            // faces point 4's look target while OpenDoorAndCatchPlayer plays out.
            case State.PlayerdetectedUnderstairs:
                if (Vector3.Distance(navTarget, transform.position) <= 0.2f)
                {
                    navAgent.enabled = false;
                    state = State.IdleStanding;
                    lookPos = lookAtWalkToBasement4.position;
                    OpenDoorAndCatchPlayer();
                }
                break;

            case State.GoToPlayerAfterCatching:
                // The target is the player position captured when GoToPlayerAfterCatchingRoutine
                // ran, not the live position, so the 1.5 unit margin leaves room to stop in front
                // of the player.
                if (Vector3.Distance(navTarget, transform.position) <= 1.5f)
                {
                    moving = false;
                    go = false;
                    animator.SetInteger("State", 1);
                    cabinGameManager.MikPostEatingTalks();
                }
                break;

            case State.TalkToPlayerHiding:
                FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3);
                break;

            case State.HidingInCloset:
                FaceTarget(lookPos, 3);
                break;

            case State.GoToOutsideCloset:
                // On arrival outside the closet the character becomes clickable on layer 0 and
                // fades the head rig in toward the player.
                if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
                {
                    moving = false;
                    go = false;
                    animator.SetInteger("State", 1);
                    state = State.OutsideCloset;
                    gameObject.layer = 0;
                    StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
                }
                break;

            case State.OutsideCloset:
                FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 2);
                // Talks start only after SetCatJumpscare has run and the player walks within 1.5
                // units. The call repeats on each frame that both conditions hold while the state
                // remains OutsideCloset.
                if (catJumpscareDone && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 1.5f)
                {
                    cabinGameManager.MikPostEatingTalks();
                }
                break;

            case State.GoToUnderAttic:
                // headRig is snapped to 0 so that it does not fight the attic rig while the attic
                // rig fades in.
                if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
                {
                    moving = false;
                    go = false;
                    animator.SetInteger("State", 1);
                    state = State.UnderAttic;
                    gameObject.layer = 0;
                    headRig.weight = 0;
                    StartCoroutine(_UpdateHeadRig(headRigAttic, 1f, 0.5f));
                }
                break;

            case State.UnderAttic:
                FaceTarget(lookAtAttic.position, 3);
                break;

            case State.Counting2:
                FaceTarget(lookAtPlayerBedroomWindow.position, 3);
                break;

            case State.GoToBackdoor:
                // A looser 0.3 threshold is used here. The agent is disabled after WaitAtBackdoor
                // starts, so the character holds still while looking around.
                if (Vector3.Distance(navTarget, transform.position) <= 0.3f)
                {
                    moving = false;
                    go = false;
                    animator.SetInteger("State", 1);
                    state = State.WaitAtBackdoor;
                    animator.SetTrigger("LookAroundNeck");
                    WaitAtBackdoor();
                    navAgent.enabled = false;
                }
                break;

            case State.WaitAtBackdoor:
                FaceTarget(lookAtBackdoor.position, 3);
                break;

            case State.GoToBackyard:
                if (Vector3.Distance(navTarget, transform.position) <= 0.3f)
                {
                    moving = false;
                    go = false;
                    animator.SetInteger("State", 1);
                    state = State.WaitAtBackyard;
                    WaitAtBackyard();
                }
                break;

            case State.WaitAtBackyard:
                FaceTarget(lookAtBackyard.position, 3);
                break;

            case State.GoToShed:
                // Uses a 1.5 unit threshold, so the catch starts in front of the shed door rather
                // than at the waypoint itself.
                if(Vector3.Distance(navTarget, transform.position) <= 1.5f)
                {
                    moving = false;
                    go = false;
                    animator.SetInteger("State", 1);
                    state = State.WaitAtShed;
                    OpenDoorAndCatchPlayer2();
                }
                break;

            case State.WaitAtShed:
                FaceTarget(lookAtToolShedDoor.position, 3);
                break;

            case State.GoToPlayerAfterCatching2:
                // Unlike the first round, this re-targets the live player position every frame.
                // Each call also resets animator State to 0 and speed to 0.8 until the player is
                // within 1.5 units.
                SetDestination(cabinGameManager.playerController.firstPersonController.transform);
                if (Vector3.Distance(navTarget, transform.position) <= 1.5f)
                {
                    moving = false;
                    go = false;
                    animator.SetInteger("State", 1);
                    cabinGameManager.MikPostEatingTalks();
                }
                break;

            case State.TalkToPlayerHiding2:
                FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3);
                break;
        }

        // Detection runs only while seeking and before the first catch. playerFound is set before
        // calling the catch routine so the check cannot fire again on the next frame.
        if (startedSeeking && !playerFound)
        {
            if (hidingSeq1)
            {
                // First round: the player is caught if the character is off the stairs and the
                // player is not inside the under-stairs hiding spot, or if the character is on the
                // stairs and the player is near them. If the character is on the stairs and the
                // player is far away, nothing happens.
                if (!mikeOnStairs && !cabinGameManager.cabinHouseManager.understairsDoor.playerHidingInside)
                {
                    playerFound = true;
                    CaughtPlayer();
                    cabinGameManager.cabinHouseManager.understairsDoor.SetInteractable(false);
                }
                else if (playerCloseToStairs && mikeOnStairs)
                {
                    playerFound = true;
                    CaughtPlayer();
                    cabinGameManager.cabinHouseManager.understairsDoor.SetInteractable(false);
                }
            }
            else
            {
                // Second round: with the character in the backyard, the player is caught by not
                // being inside the shed. Elsewhere, the player is caught by being within 5 units,
                // measured in 3D.
                if (mikeInBackyard && !cabinGameManager.cabinHouseManager.shedManager.playerHidingInside)
                {
                    playerFound = true;
                    CaughtPlayer2();
                }
                else if(!mikeInBackyard && Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position, transform.position) <= 5)
                {
                    playerFound = true;
                    CaughtPlayer2();
                }
            }
        }
    }

    /// <summary>
    /// Ignores clicks while cabinGameManager.playerTalking is set, so clicking again during a
    /// conversation does not start another one.
    /// </summary>
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (!cabinGameManager.playerTalking)
        {
            cabinGameManager.MikPostEatingTalks();
        }
    }

    /// <summary>
    /// Restores the clickable layer one second after GoToBedroom hides it. A later layer change by
    /// any method overrides this.
    /// </summary>
    IEnumerator EnableInteractionAfterDelay()
    {
        yield return new WaitForSeconds(1f);
        SetInteractable(true);
    }

    /// <summary>
    /// Makes the character unclickable for one second, then walks it to the bedroom. The static
    /// CabinDoor.mikeWillClose flag is raised for the door logic.
    /// </summary>
    public void GoToBedroom()
    {
        SetInteractable(false);
        StartCoroutine(EnableInteractionAfterDelay());

        state = State.GoToBedroom;
        SetDestination(waypointBedroom);

        CabinDoor.mikeWillClose = true;
    }

    public void GoToBedroom2()
    {
        state = State.GoToBedroom2;
        SetDestination(waypointBedroom);
    }

    /// <summary>
    /// Sets the run animation, takes the mesh off light probes and moves it to layer 15.
    /// LightingTurnOn restores probes and moves it to layer 13.
    /// </summary>
    public void LightingTurnOff()
    {
        animator.SetInteger("State", 2);
        meshRenderer.useLightProbes = false;
        meshRenderer.gameObject.layer = 15;
    }
    public void LightingTurnOn()
    {
        meshRenderer.useLightProbes = true;
        meshRenderer.gameObject.layer = 13;
    }


    /// <summary>
    /// The agent is disabled because Update moves the transform directly during the jumpscare.
    /// headRig is snapped to 1 so the head tracks right away.
    /// </summary>
    public void StartJumpscare()//jumpscare 1
    {
        state = State.JumpscareMoveToPlayer;
        animator.SetInteger("State", 2);
        navAgent.enabled = false;
        goingToWaypoint1 = true;

        headRig.weight = 1;
    }

    public void JumpscareConversation()
    {
        StartCoroutine(JumpscareConversationRoutine());
    }
    /// <summary>
    /// Locks the player into a talking state and points their view at the head, then waits 1.5 s
    /// before lowering the ambience, raising the fridge volume and starting talks.
    /// </summary>
    IEnumerator JumpscareConversationRoutine()
    {
        StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
        (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;

        (cabinGameManager.playerController as CabinPlayerController).firstPersonController.enabled = false;
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);

        yield return new WaitForSeconds(1.5f);
        //play convo

        AudioMixerManager.FadeAmbienceToCustom(-10, 3, this);
        cabinGameManager.cabinHouseManager.cabinFridge.FadeInFridgeVolume();
        cabinGameManager.MikPostEatingTalks();

        cabinGameManager.cabinHouseManager.mikeBedroomDoor.affectsAudioMixer = true;
        // Stores HIDE_SEEK = 1 in PlayerPrefs, so the value persists beyond this session.
        PlayerPrefs.SetInt(PlayerPrefKeys.HIDE_SEEK, 1);
    }

    /// <summary>
    /// Each light is zeroed before it is activated, so none flashes at its stored intensity.
    /// Intensity then rises linearly over 3 s: at 1.5 s it is 0.58, half of 1.16.
    /// </summary>
    IEnumerator FadeInLights()
    {
        foreach (Light light in bedroomLights)
        {
            light.intensity = 0;
            light.gameObject.SetActive(true);

        }

        float timer = 0;
        while (timer < 3)
        {
            timer += Time.deltaTime;
            float val = Mathf.Lerp(0, 1.16f, timer / 3f);
            foreach (Light light in bedroomLights)
            {
                light.intensity = val;
            }
            yield return null;
        }
        // The bedroom's blocking collider is removed only once the fade has finished.
        bedroomBlockingCollider.SetActive(false);

    }


    public void GoToBedroomWindow()//counting at the bedroom window
    {
        state = State.GoToBedroomWindow;
        SetDestination(waypointBedroomWindow);
    }

    /// <summary>
    /// Animator State 3 is the counting pose. Layer 0 makes the character clickable so the player
    /// can talk during the count, which PlayerTalkToMike handles as index 4.
    /// </summary>
    public void StartCounting()
    {
        animator.SetInteger("State", 3);
        state = State.Counting;
        gameObject.layer = 0;
        cabinGameManager.cabinHouseManager.SubForHiding(true);
    }


    //Basement seq 1

    public void SetMikeOnStairs(bool onStairs)
    {
        mikeOnStairs = onStairs;
    }
    public void SetPlayerCloseToStairs(bool closeToStairs)
    {
        playerCloseToStairs = closeToStairs;
    }

    public void TeleportToBasementDoor()
    {
        StartCoroutine(TeleportToBasementDoorRoutine());
    }

    /// <summary>
    /// The agent is disabled before the transform is written so that it does not hold the old
    /// position. Seeking starts after the 4 s wait, together with the move to the basement door.
    /// </summary>
    IEnumerator TeleportToBasementDoorRoutine()
    {
        LightingTurnOn();

        navAgent.enabled = false; // disable agent movement
        yield return new WaitForSeconds(4f);
        startedSeeking = true;
        transform.position = waypointBasementDoor.position; // update object position
        transform.localEulerAngles = waypointBasementDoor.localEulerAngles;

        GoToBasementPoint1();
        // Layer 2, Unity's built-in Ignore Raycast layer, keeps the character unclickable during
        // the basement search.
        gameObject.layer = 2;
    }

    public void GoToBasementPoint1()
    {
        state = State.GoToBasementPoint1;
        SetDestination(waypointWalkToBasement1);
    }
    public void WaitAtPoint1()
    {
        StartCoroutine(WaitAtPoint1Routine());
    }
    /// <summary>
    /// The one-frame wait puts the LookAround trigger after State 1 has been set. After 6 seconds
    /// the chain continues to point 2.
    /// </summary>
    IEnumerator WaitAtPoint1Routine()
    {

        animator.SetInteger("State", 1);
        yield return new WaitForEndOfFrame();
        animator.SetTrigger("LookAround");
        yield return new WaitForSeconds(6f);
        GoToBasementPoint2();
    }

    public void GoToBasementPoint2()
    {
        state = State.GoToBasementPoint2;
        SetDestination(waypointWalkToBasement2);
    }
    public void WaitAtPoint2()
    {
        StartCoroutine(WaitAtPoint2Routine());
    }
    /// <summary>
    /// Knocks one second after arriving and starts talks one second later. The knock conversation
    /// then relies on StartKnockConvotimer or SetKnockConvoOver to move on.
    /// </summary>
    IEnumerator WaitAtPoint2Routine()
    {
        state = State.WaitAtBasementPoint2;
        animator.SetInteger("State", 1);
        yield return new WaitForSeconds(1f);
        animator.SetTrigger("DoorKnock");
        GenericAudioReferences.instance.knockKnock.Play();
        yield return new WaitForSeconds(1f);
        cabinGameManager.MikPostEatingTalks();

        yield return new WaitForSeconds(waitTimePoint2);
    }

    public void StartKnockConvotimer()
    {
        StartCoroutine(KnockConvoTimerRoutine());
    }
    /// <summary>
    /// Counts down 4 seconds of frame time. If SetKnockConvoOver has not run by then, it ends the
    /// conversation itself and sends the character to point 3.
    /// </summary>
    IEnumerator KnockConvoTimerRoutine()
    {
        float timer = 4;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        // The flag is set first so that a late SetKnockConvoOver, or a second timer, does not
        // repeat this ending.
        if (!knockConvoEnded)
        {
            knockConvoEnded = true;
            cabinGameManager.ConvoOverPostEating();
            GoToBasementPoint3();
            DialogueManager.StopConversation();
        }
    }

    public void SetKnockConvoOver()
    {
        knockConvoEnded = true;
    }

    public void GoToBasementPoint3()
    {

        StartCoroutine(GoToBasementPoint3Routine());
    }
    /// <summary>
    /// The one-second delay gives the conversation time to close before walking starts. If
    /// StopAllCoroutines runs during the delay, the walk never begins.
    /// </summary>
    IEnumerator GoToBasementPoint3Routine()
    {

        yield return new WaitForSeconds(1f);
        state = State.GoToBasementPoint3;
        SetDestination(waypointWalkToBasement3);
    }

    public void WaitAtPoint3()
    {
        StartCoroutine(WaitAtPoint3Routine());
    }
    /// <summary>
    /// Standing pause of waitTimePoint3 seconds at point 3, then on to point 4.
    /// </summary>
    IEnumerator WaitAtPoint3Routine()
    {
        animator.SetInteger("State", 1);
        yield return new WaitForSeconds(waitTimePoint3);
        GoToBasementPoint4();
    }

    public void GoToBasementPoint4()
    {
        StartCoroutine(GoToBasementPoint4Routine());
    }
    IEnumerator GoToBasementPoint4Routine()
    {
        yield return new WaitForSeconds(1f);
        state = State.GoToBasementPoint4;
        SetDestination(waypointWalkToBasement4);
    }

    public void WaitAtPoint4()
    {
        StartCoroutine(WaitAtPoint4Routine());
    }
    /// <summary>
    /// Plays the found sound and turns off microphone-based hiding. After 3.8 s it flags the player
    /// as close in the Dialogue System and catches them at the under-stairs door.
    /// </summary>
    IEnumerator WaitAtPoint4Routine()
    {
        animator.SetInteger("State", 1);
        GenericAudioReferences.instance.mikeFoundSyd.Play();
        cabinGameManager.MicHidingDisable();
        yield return new WaitForSeconds(3.8f);

        PixelCrushers.DialogueSystem.DialogueLua.SetVariable("CloseToPlayerHiding", true);
        playerFound = true;
        CaughtPlayer();
        cabinGameManager.cabinHouseManager.understairsDoor.OpenDoor(true);
        cabinGameManager.cabinHouseManager.understairsDoor.SetInteractable(false);
    }
    /// <summary>
    /// StopAllCoroutines cancels any pending basement leg, knock timer or rig fade before the catch
    /// sequence starts, so no older coroutine can move the character afterward.
    /// </summary>
    public void CaughtPlayer()
    {
        StopAllCoroutines();
        StartCoroutine(CaughtPlayerRoutine());
    }
    /// <summary>
    /// Shows the basement player light, freezes the agent and faces the player. It plays a "huh" at
    /// 0.2 s, then at 1 s stops the hide-and-seek music, starts talks and opens the door.
    /// </summary>
    IEnumerator CaughtPlayerRoutine()
    {
        basementPlayerLight.gameObject.SetActive(true);
        playerFound = true;
        navAgent.enabled = false;
        headRig.weight = 1;
        state = State.TalkToPlayerHiding;
        animator.SetInteger("State", 1);
        // The found sound from WaitAtPoint4Routine is stopped here so that it does not overlap the
        // reaction sound.
        GenericAudioReferences.instance.mikeFoundSyd.Stop();
        yield return new WaitForSeconds(0.2f);
        PlayHuh();
        yield return new WaitForSeconds(0.8f);
        GenericAudioReferences.instance.hideAndSeek.Stop();
        cabinGameManager.MikPostEatingTalks();
        animator.SetTrigger("PlayerFound");
        cabinGameManager.cabinHouseManager.understairsDoor.OpenDoor(true);
    }

    /// <summary>
    /// Same catch as CaughtPlayer but without the "huh" clip. The full one-second wait is taken in
    /// a single step.
    /// </summary>
    public void CaughtPlayerNoSound()
    {
        StopAllCoroutines();
        StartCoroutine(CaughtPlayerNoSoundRoutine());
    }
    IEnumerator CaughtPlayerNoSoundRoutine()
    {
        basementPlayerLight.gameObject.SetActive(true);
        playerFound = true;
        navAgent.enabled = false;
        headRig.weight = 1;
        state = State.TalkToPlayerHiding;
        animator.SetInteger("State", 1);
        GenericAudioReferences.instance.mikeFoundSyd.Stop();
        yield return new WaitForSeconds(1f);
        GenericAudioReferences.instance.hideAndSeek.Stop();
        cabinGameManager.MikPostEatingTalks();
        animator.SetTrigger("PlayerFound");
        cabinGameManager.cabinHouseManager.understairsDoor.OpenDoor(true);
    }

    public void PlayerDetectedUnderstairs()
    {
        // Ignored once the player has been found, in the second round, or while in Counting2.
        if (!playerFound && hidingSeq1 && state != State.Counting2)
        {
            StopAllCoroutines();
            cabinGameManager.MicHidingDisable();
            StartCoroutine(PlayerDetectedUnderstairsRoutine());
        }
    }
    /// <summary>
    /// The character stops and reacts with a "huh", and after 1.5 s walks to point 4. Update then
    /// hands off to OpenDoorAndCatchPlayer within 0.2 units.
    /// </summary>
    IEnumerator PlayerDetectedUnderstairsRoutine()
    {
        basementPlayerLight.gameObject.SetActive(true);
        navAgent.enabled = false;
        headRig.weight = 1;
        state = State.TalkToPlayerHiding;
        animator.SetTrigger("GoToIdle");
        animator.SetInteger("State", 1);
        yield return new WaitForSeconds(0.05f);
        PlayHuh();
        yield return new WaitForSeconds(1.5f);
        state = State.PlayerdetectedUnderstairs;

        GenericAudioReferences.instance.hideAndSeek.Stop();

        SetDestination(waypointWalkToBasement4);
        // The head rig is dropped while walking, and the catch routine restores it.
        headRig.weight = 0;
    }

    public void OpenDoorAndCatchPlayer()
    {
        StopAllCoroutines();
        StartCoroutine(OpenDoorAndCatchPlayerRoutine());
    }
    /// <summary>
    /// Waits 3.8 s on the found sound, sets CloseToPlayerHiding, then hands over to
    /// CaughtPlayerNoSound and opens the under-stairs door.
    /// </summary>
    IEnumerator OpenDoorAndCatchPlayerRoutine()
    {

        animator.SetInteger("State", 1);
        GenericAudioReferences.instance.mikeFoundSyd.Play();
        yield return new WaitForSeconds(3.8f);
        state = State.talkingToPlayer;

        PixelCrushers.DialogueSystem.DialogueLua.SetVariable("CloseToPlayerHiding", true);
        playerFound = true;
        CaughtPlayerNoSound();
        cabinGameManager.cabinHouseManager.understairsDoor.OpenDoor(true);
        cabinGameManager.cabinHouseManager.understairsDoor.SetInteractable(false);
    }

    public void GoToPlayerAfterCatching()
    {
        StartCoroutine(GoToPlayerAfterCatchingRoutine());
    }
    /// <summary>
    /// After a 0.5 s pause it walks to the player's position as it is at that moment. Update ends
    /// the walk within 1.5 units.
    /// </summary>
    IEnumerator GoToPlayerAfterCatchingRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        state = State.GoToPlayerAfterCatching;
        SetDestination(cabinGameManager.playerController.firstPersonController.transform);
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound. With three clips it returns 0, 1
    /// or 2, so every clip can be picked.
    /// </summary>
    public void PlayHuh()
    {
        huhAS.clip = huhClips[UnityEngine.Random.Range(0, huhClips.Length)];
        huhAS.Play();
    }

    // basement seq 2 

    // Closet hidden
    public void GoToCloset()
    {
        // Re-enables the under-stairs door and makes the character clickable on the Default layer
        // while it walks to the closet.
        state = State.GoToCloset;
        SetDestination(waypointCloset);
        cabinGameManager.cabinHouseManager.understairsDoor.SetInteractable(true);
        gameObject.layer = LayerMask.NameToLayer("Default");
    }

    /// <summary>
    /// Places the character in the closet without walking. It closes both closet doors and the
    /// bedroom door and lights the closet, then waits for closetDoor1 to open.
    /// </summary>
    public void TeleportToCloset()
    {
        state = State.HidingInCloset;
        navAgent.enabled = false;
        transform.position = waypointCloset.position;
        transform.localEulerAngles = waypointCloset.localEulerAngles;
        cabinGameManager.cabinHouseManager.upstairsBedroomDoor.CloseDoorMike();
        cabinGameManager.cabinHouseManager.closetDoor1.Close();
        cabinGameManager.cabinHouseManager.closetDoor2.Close();
        animator.SetInteger("State", 1);

        // ClosetConvo removes this handler when it runs, so each call here results in one
        // conversation.
        cabinGameManager.cabinHouseManager.closetDoor1.OnDoorOpened += ClosetConvo;
        cabinGameManager.cabinHouseManager.closetLightSwitch.TurnOn(true);
    }

    /// <summary>
    /// Fires when closetDoor1 opens. It stops the second hide-and-seek track and starts talks.
    /// </summary>
    public void ClosetConvo()
    {
        GenericAudioReferences.instance.hideAndSeek2.Stop();
        cabinGameManager.MikPostEatingTalks();
        cabinGameManager.cabinHouseManager.closetDoor1.OnDoorOpened -= ClosetConvo; 
    }

    /// <summary>
    /// Cross-fades from the default head rig to the attic rig over 0.5 s.
    /// </summary>
    public void LookAtAttic()
    {
        StartCoroutine(_UpdateHeadRig(headRig, 0f, 0.5f));
        StartCoroutine(_UpdateHeadRig(headRigAttic, 1f, 0.5f));
    }
    /// <summary>
    /// StopAllCoroutines cancels a LookAtAttic fade still in progress before the attic rig fades
    /// back to 0.
    /// </summary>
    public void LookAwayFromAttic()
    {
        StopAllCoroutines();
        StartCoroutine(_UpdateHeadRig(headRigAttic, 0f, 0.5f));
    }

    public void LookAtPlayer()
    {
        StartCoroutine(LookAtPlayerRoutine());
    }
    /// <summary>
    /// Waits half a second before fading the head toward the player.
    /// </summary>
    IEnumerator LookAtPlayerRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
    }


    //Outside closet

    public void GoToOutsideCloset()
    {
        // Turns off the closet light and walks to the spot outside the closet on layer 1. Update
        // switches back to the clickable layer 0 on arrival.
        cabinGameManager.cabinHouseManager.closetLightSwitch.TurnOff();
        state = State.GoToOutsideCloset;
        SetDestination(waypointOutsideCloset);
        gameObject.layer = 1;
        waitOutsideCloset = true;
    }

    /// <summary>
    /// Update switches to layer 0 and the attic rig on arrival.
    /// </summary>
    public void GoToUnderAttic()
    {
        state = State.GoToUnderAttic;
        SetDestination(waypointUnderAttic);
        gameObject.layer = 1;
    }

    public void PlayerWentToAttic()
    {
        GoToUnderAttic();
    }

    /// <summary>
    /// Clears the attic rig at once and returns to the outside-closet post.
    /// </summary>
    public void PlayerCameBackForAttic()
    {
        GoToOutsideCloset();
        headRigAttic.weight = 0;
        gameObject.layer = 1;
    }

    public void SetCatJumpscare()
    {
        catJumpscareDone = true;
    }


    /// <summary>
    /// Starts the second round from the outside-closet spot without a walk. The agent is disabled
    /// so that the teleport holds.
    /// </summary>
    public void TeleportToCounting2()
    {
        navAgent.enabled = false;
        transform.position = waypointOutsideCloset.position;
        animator.SetInteger("State", 1);
        StartCounting2();
        waitOutsideCloset = false;
        hidingSeq1 = false;
    }
    /// <summary>
    /// Clears any lingering head weights and resets the shed hiding flag so that the second round
    /// starts from "player not in shed".
    /// </summary>
    public void StartCounting2()
    {
        hidingSeq1 = false;
        animator.SetInteger("State", 3);
        state = State.Counting2;
        gameObject.layer = 0;
        cabinGameManager.cabinHouseManager.SubForHiding2(true);
        StartCoroutine(_UpdateHeadRig(headRig, 0f, 0.5f));
        StartCoroutine(_UpdateHeadRig(headRigAttic, 0f, 0.5f));
        cabinGameManager.cabinHouseManager.shedManager.playerHidingInside = false;
    }

    /// <summary>
    /// Starts the second-round search. startedSeeking is set here, and hidingSeq1 is false, so
    /// Update uses the backyard and proximity rules.
    /// </summary>
    public void GoToBackdoor()
    {
        state = State.GoToBackdoor;
        SetDestination(waypointBackdoor);
        gameObject.layer = 1;
        waitOutsideCloset = false;
        hidingSeq1 = false;
        startedSeeking = true;
    }
    public void WaitAtBackdoor()
    {
        StartCoroutine(WaitAtBackdoorRoutine());
    }
    /// <summary>
    /// Looks around for 3 seconds at the back door, then heads for the backyard.
    /// </summary>
    IEnumerator WaitAtBackdoorRoutine()
    {
        animator.SetInteger("State", 1);
        animator.SetTrigger("LookAroundNeck");
        yield return new WaitForSeconds(3f);
        GoToBackyard();
    }

    /// <summary>
    /// The host hiding sequence is scheduled here, 10 seconds after leaving for the backyard.
    /// </summary>
    public void GoToBackyard()
    {
        state = State.GoToBackyard;
        SetDestination(waypointBackyard);
        TriggerHostHiding();
    }

    public void WaitAtBackyard()
    {
        StartCoroutine(WaitAtBackyardRoutine());
    }
    IEnumerator WaitAtBackyardRoutine()
    {
        animator.SetInteger("State", 1);
        animator.SetTrigger("LookAround");
        yield return new WaitForSeconds(6f);
        GoToShed();
    }

    public void TriggerHostHiding()
    {
        StartCoroutine(TriggerHostHidingRoutine());
    }

    /// <summary>
    /// After 10 s it activates the host and sends them toward the basement door. Any
    /// StopAllCoroutines on this component during those 10 s cancels it.
    /// </summary>
    IEnumerator TriggerHostHidingRoutine()
    {
        yield return new WaitForSeconds(10f);
        cabinGameManager.hostHiding.gameObject.SetActive(true);
        cabinGameManager.hostHiding.GoToBasementDoorIfPlayerHiding();
    }


    /// <summary>
    /// Sets the same search flags as GoToBackdoor, so the shed leg also works when it is entered
    /// directly.
    /// </summary>
    public void GoToShed()
    {
        state = State.GoToShed;
        SetDestination(waypointToolShedDoor);
        gameObject.layer = 1;
        waitOutsideCloset = false;
        hidingSeq1 = false;
        startedSeeking = true;
    }
    public void SetMikeInBackyard(bool inBackyard)
    {
        mikeInBackyard = inBackyard;
    }

    public void OpenDoorAndCatchPlayer2()
    {
        StopAllCoroutines();
        StartCoroutine(OpenDoorAndCatchPlayer2Routine());
    }
    /// <summary>
    /// Waits 3.8 s on the found sound, then sets CloseToPlayerHiding2, runs the silent catch and
    /// opens the shed door.
    /// </summary>
    IEnumerator OpenDoorAndCatchPlayer2Routine()
    {
        animator.SetInteger("State", 1);
        GenericAudioReferences.instance.mikeFoundSyd.Play();
        yield return new WaitForSeconds(3.8f);
        state = State.talkingToPlayer;

        PixelCrushers.DialogueSystem.DialogueLua.SetVariable("CloseToPlayerHiding2", true);
        CaughtPlayerNoSound2();

        cabinGameManager.cabinHouseManager.shedManager.shedDoor.OpenDoor(true);
    }

    public void GoToPlayerAfterCatching2()
    {
        StartCoroutine(GoToPlayerAfterCatching2Routine());
    }
    /// <summary>
    /// Sets the follow state after a 0.5 s pause. Update then keeps re-targeting the player until
    /// within 1.5 units.
    /// </summary>
    IEnumerator GoToPlayerAfterCatching2Routine()
    {
        yield return new WaitForSeconds(0.5f);
        state = State.GoToPlayerAfterCatching2;
        SetDestination(cabinGameManager.playerController.firstPersonController.transform);
    }
    /// <summary>
    /// Stops every coroutine and the found sound before the reaction, so a pending backyard or shed
    /// leg cannot move the character afterward.
    /// </summary>
    public void CaughtPlayer2()
    {
        StopAllCoroutines();
        GenericAudioReferences.instance.mikeFoundSyd.Stop();
        StartCoroutine(CaughtPlayer2Routine());
    }
    IEnumerator CaughtPlayer2Routine()
    {
        playerFound = true;
        navAgent.enabled = false;
        headRig.weight = 1;
        state = State.TalkToPlayerHiding2;
        // Clears CloseToPlayerHiding2, which marks this catch as one made by detection rather than
        // at the shed door.
        PixelCrushers.DialogueSystem.DialogueLua.SetVariable("CloseToPlayerHiding2", false);
        animator.SetInteger("State", 1);
        yield return new WaitForSeconds(0.2f);
        PlayHuh();
        yield return new WaitForSeconds(0.8f);
        GenericAudioReferences.instance.hideAndSeek.Stop();
        cabinGameManager.MikPostEatingTalks();
        animator.SetTrigger("PlayerFound");
    }

    public void CaughtPlayerNoSound2()
    {
        StopAllCoroutines();
        StartCoroutine(CaughtPlayerNoSound2Routine());
    }
    /// <summary>
    /// Silent version of the shed catch. It also shows the basement player light and opens the shed
    /// door after one second.
    /// </summary>
    IEnumerator CaughtPlayerNoSound2Routine()
    {
        basementPlayerLight.gameObject.SetActive(true);
        playerFound = true;
        navAgent.enabled = false;
        headRig.weight = 1;
        state = State.TalkToPlayerHiding2;
        animator.SetInteger("State", 1);
        GenericAudioReferences.instance.mikeFoundSyd.Stop();
        yield return new WaitForSeconds(1f);
        GenericAudioReferences.instance.hideAndSeek.Stop();
        cabinGameManager.MikPostEatingTalks();
        animator.SetTrigger("PlayerFound");
        cabinGameManager.cabinHouseManager.shedManager.shedDoor.OpenDoor(true);
    }

    public void SetLayer(int i)
    {
        gameObject.layer = i;
    }

    /// <summary>
    /// Drops the vertical part of the direction so the body only turns about y. Slerp by speed ×
    /// deltaTime turns a fraction of the remaining angle each frame: speed 3 at 60 fps covers 5
    /// percent.
    /// </summary>
    void FaceTarget(Vector3 destination, float speed = 3)
    {
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, speed * Time.deltaTime);
    }

    /// <summary>
    /// Freezes in place with the idle pose. The agent must be enabled again, which SetDestination
    /// does, before any later walk.
    /// </summary>
    public void StopMoving()
    {
        state = State.IdleStanding;
        navAgent.enabled = false;
        animator.SetInteger("State", 1);
    }

    private void SetDestination(Transform target)
    {
        navAgent.enabled = true;
        // isStopped is cleared so that an agent stopped earlier moves again after being enabled.
        navAgent.isStopped = false;

        // target.forward is a unit vector, so lookPos is one unit in front of the waypoint along
        // its facing.
        lookPos = target.position + target.forward;
        animator.SetInteger("State", 0);

        navTarget = target.position;
        // navTarget is stored before the path request so that Update's arrival tests use the same
        // point the agent was sent to.
        navAgent.SetDestination(navTarget);
        navAgent.speed = 0.8f;
    }

    /// <summary>
    /// Running variant: same bookkeeping as SetDestination, but with animator State 2 and speed 5
    /// instead of 0.8.
    /// </summary>
    private void SetDestinationRun(Transform target)
    {
        navAgent.enabled = true;
        navAgent.isStopped = false;

        lookPos = target.position + target.forward;
        animator.SetInteger("State", 2);

        navTarget = target.position;
        navAgent.SetDestination(navTarget);
        navAgent.speed = 5;
    }

    /// <summary>
    /// Chooses a branch of the "Hide n Seek" conversation by writing HideSeekConvoIndex before
    /// starting it. States that need a special line are excluded from the first branch and handled
    /// below, and any other state falls to the first branch.
    /// </summary>
    public void PlayerTalkToMike()
    {
        // In these states the first branch is skipped. For example, Counting fails this test and
        // reaches the index 4 branch, while IdleStanding passes and gets index 1 or 2 depending on
        // whether the player is sitting.
        if (state != State.JumpscareTalkToPlayer && state != State.Counting && state != State.WaitAtBasementPoint2 && state != State.TalkToPlayerHiding && state != State.GoToPlayerAfterCatching && state != State.HidingInCloset && state != State.GoToCloset && state != State.OutsideCloset
            && state != State.Counting2 && state != State.TalkToPlayerHiding2 && state != State.GoToPlayerAfterCatching2 && state != State.GoToBedroom2)
        {
            // A seated player gets index 1 and the sitting head rig, and the sitting camera and
            // its FOV component are turned off. lookPos is aimed at the sitting camera instead of
            // the standing controller.
            if (cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.SittingAtSittablePlace)
            {
                Debug.Log("Post eating mike Talk");

                StartCoroutine(_UpdateHeadRig(headRigSitting, 1f, 0.5f));
                cabinGameManager.playerTalking = true;
                DialogueLua.SetVariable("HideSeekConvoIndex", 1);
                DialogueManager.StartConversation("Hide n Seek");
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.TalkingCouch);
                (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
                lookPos = (cabinGameManager.playerController as CabinPlayerController).sittingCam.transform.position;
                (cabinGameManager.playerController as CabinPlayerController).sittingCam.enabled = false;
                (cabinGameManager.playerController as CabinPlayerController).sittingCamFov.enabled = false;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
            else
            {
                StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
                cabinGameManager.playerTalking = true;
                DialogueLua.SetVariable("HideSeekConvoIndex", 2);
                DialogueManager.StartConversation("Hide n Seek");
                (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();

                // Standing talks also stop any walk in progress and freeze the agent.
                StopMoving();
            }
        }
        else if (state == State.Counting)
        {
            // Counting is interrupted: the character stops, faces the player and opens
            // conversation index 4.
            state = State.IdleStanding;

            StopMoving();

            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 4);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
        }
        else if (state == State.WaitAtBasementPoint2)
        {
            // State stays WaitAtBasementPoint2 so that Update keeps the character facing point 2's
            // look target.
            state = State.WaitAtBasementPoint2;
            navAgent.enabled = false;

            animator.SetInteger("State", 1);
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 5);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
        }
        else if (state == State.TalkToPlayerHiding)
        {
            state = State.TalkToPlayerHiding;
            navAgent.enabled = false;
            animator.SetInteger("State", 1);
            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 6);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
        }
        else if (state == State.GoToPlayerAfterCatching)
        {
            Debug.Log("Start convo - GoToPlayerAfterCatching");

            // Switches to TalkToPlayerHiding so that the arrival check in GoToPlayerAfterCatching
            // stops firing during the conversation.
            state = State.TalkToPlayerHiding;
            navAgent.enabled = false;
            animator.SetInteger("State", 1);
            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 8);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();

            // Opens the under-stairs door if the player is still inside, so they can come out for
            // the conversation.
            if (cabinGameManager.cabinHouseManager.understairsDoor.playerHidingInside)
            {
                cabinGameManager.cabinHouseManager.understairsDoor.OpenDoor(true);
            }
        }
        else if (state == State.HidingInCloset)
        {
            navAgent.enabled = false;
            animator.SetInteger("State", 1);
            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 10);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
        }
        else if (state == State.GoToCloset)
        {
            state = State.IdleStanding;
            navAgent.enabled = false;
            animator.SetInteger("State", 1);
            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 11);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();

            // Removes StartPlayerCounting from OnGetUp so that getting up after this talk does not
            // start the player's count.
            cabinGameManager.inputManager.OnGetUp -= cabinGameManager.StartPlayerCounting;
        }
        else if (state == State.OutsideCloset)
        {
            // Index 13 after the cat jumpscare, 12 before it.
            if (catJumpscareDone)
            {
                navAgent.enabled = false;
                animator.SetInteger("State", 1);
                StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
                cabinGameManager.playerTalking = true;
                DialogueLua.SetVariable("HideSeekConvoIndex", 13);
                DialogueManager.StartConversation("Hide n Seek");
                (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
            else
            {
                navAgent.enabled = false;
                animator.SetInteger("State", 1);
                StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
                cabinGameManager.playerTalking = true;
                DialogueLua.SetVariable("HideSeekConvoIndex", 12);
                DialogueManager.StartConversation("Hide n Seek");
                (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
                cabinGameManager.uiManager.inCoversation = true;
                cabinGameManager.uiManager.ClearControlsText();
                SubTextManager.GetInstance().HideSubText();
            }
        }
        else if (state == State.Counting2)
        {
            // Counting2 is interrupted the same way as the first count, with index 14.
            state = State.IdleStanding;

            StopMoving();

            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 14);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
        }
        else if (state == State.TalkToPlayerHiding2)
        {
            state = State.IdleStanding;

            StopMoving();

            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 15);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
        }
        else if (state == State.GoToPlayerAfterCatching2)
        {
            // Switches to TalkToPlayerHiding2 so that Update stops re-targeting the player, then
            // opens index 16.
            state = State.TalkToPlayerHiding2;
            navAgent.enabled = false;
            animator.SetInteger("State", 1);
            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 16);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();

            if (cabinGameManager.cabinHouseManager.understairsDoor.playerHidingInside)
            {
                cabinGameManager.cabinHouseManager.understairsDoor.OpenDoor(true);
            }
        }
        else if (state == State.GoToBedroom2)
        {
            // Index 20 is chosen for a talk on the way to the bedroom in the second round, and the
            // state moves to TalkToPlayerHiding2.
            state = State.TalkToPlayerHiding2;
            navAgent.enabled = false;
            animator.SetInteger("State", 1);
            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 20);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
        }
        else
        {
            // Every other state opens index 3 and stops the character.
            StartCoroutine(_UpdateHeadRig(headRig, 1f, 0.5f));
            cabinGameManager.playerTalking = true;
            DialogueLua.SetVariable("HideSeekConvoIndex", 3);
            DialogueManager.StartConversation("Hide n Seek");
            (cabinGameManager.playerController as CabinPlayerController).lookAt = headTransform;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            lookPos = (cabinGameManager.playerController as CabinPlayerController).firstPersonController.transform.position;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
            StopMoving();
        }
    }

    /// <summary>
    /// Fades both the default and sitting head rigs to 0 over 0.5 s. The attic rig is left as it
    /// is.
    /// </summary>
    public void EndConvo(System.Action firstConvoOver)
    {
        StartCoroutine(_UpdateHeadRig(headRig, 0f, 0.5f));
        StartCoroutine(_UpdateHeadRig(headRigSitting, 0f, 0.5f));
    }

    /// <summary>
    /// Lerps from the rig's current weight to the target over duration seconds. For 0 to 1 over 0.5
    /// s, the weight is 0.5 at 0.25 s. Two fades on the same rig run side by side, each writing
    /// weight every frame.
    /// </summary>
    IEnumerator _UpdateHeadRig(Rig head, float weight, float duration)
    {
        float timer = 0;
        float initialWeight = head.weight;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            float val = Mathf.Lerp(initialWeight, weight, timer / duration);
            head.weight = val;
            yield return null;
        }
        // Sets the exact target after the loop, which also covers a duration of 0 or less, where
        // the loop never runs.
        head.weight = weight;
    }

    /// <summary>
    /// Switches between Default (clickable) and Ignore Raycast (not clickable). Methods that write
    /// gameObject.layer directly bypass this.
    /// </summary>
    public void SetInteractable(bool value)
    {
        gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }

    /// <summary>
    /// The interface's gameObject points at this component's own GameObject.
    /// </summary>
    GameObject Iinteractable.gameObject => base.gameObject;

    /// <summary>
    /// Jumps straight to the first count at the bedroom window, without the walk, and also sets the
    /// hiding triggers and plays the hide audio.
    /// </summary>
    public void TestingModeStartHiding()
    {
        transform.position = waypointBedroomWindow.position;
        transform.localEulerAngles = waypointBedroomWindow.localEulerAngles;
        animator.SetInteger("State", 3);
        state = State.Counting;
        gameObject.layer = 0;
        cabinGameManager.cabinHouseManager.SubForHiding(true);
        cabinGameManager.cabinHouseManager.SetHidingTriggers();
        GenericAudioReferences.instance.PlayHideAudio();
    }

    /// <summary>
    /// Places the character at the window and then moves it into the closet. TeleportToCloset
    /// overwrites both the position and the state set here.
    /// </summary>
    public void TestingModeStartMikeHiding()
    {
        transform.position = waypointBedroomWindow.position;
        transform.localEulerAngles = waypointBedroomWindow.localEulerAngles;
        animator.SetInteger("State", 1);

        state = State.HidingInCloset;
        gameObject.layer = 0;
        TeleportToCloset();
    }

    /// <summary>
    /// Starts the second count directly and plays the hide-and-seek track that the catch routines
    /// later stop.
    /// </summary>
    public void TestingModeAfterCatJumpscare()
    {
        TeleportToCounting2();
        gameObject.layer = 0;
        GenericAudioReferences.instance.hideAndSeek.Play();
    }
}
