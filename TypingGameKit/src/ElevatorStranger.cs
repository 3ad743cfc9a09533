/*
 * Drives a stranger character in the parking-lot scene through a small state machine. It idles in
 * the elevator glancing around, can be clicked to start a Dialogue System conversation, then walks
 * a NavMesh path to a car waypoint, sits in the car and starts it. Clicked saves the state before
 * the conversation and picks the dialogue branch. ExitConversation undoes that setup and,
 * depending on goingToCar, either sends the stranger to the car or returns it to the elevator
 * idle. Update checks the state each frame so the stranger faces the player while talking and
 * notices when it reaches the car.
 */
using System.Collections;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;

public class ElevatorStranger : MonoBehaviour, Iinteractable
{
    private NavMeshAgent navMeshAgent;
    public Animator animator;
    public Transform lookHere;
    public Transform[] elevatorPoints;
    public Rig headRigPlayer;
    public Rig headRigLookPoint;

    /// <summary>
    /// Per-branch flags: convo1Done and convo2Done make the first and second dialogue branches run
    /// only once each, and startedFirstConvo picks the longer timeout when that first conversation
    /// ends.
    /// </summary>
    private bool convo1Done;
    private bool convo2Done;
    private bool startedFirstConvo;

    public Transform playerLookHere;

    [Header("Script References")]
    [SerializeField] private ParkingLotUIManager parkingLotUIManager;
    [SerializeField] private ParkingLotPlayerController parkingLotPlayerController;
    [SerializeField] private ParkingLotManager parkingLotManager;
    [SerializeField] private ParkingLotGameManager parkingLotGamemanager;

    /// <summary>
    /// Set by GoToCarCo and GoToCarFastCo, and cleared in Update on arrival, so the arrival block
    /// with moving and Reached runs once per trip.
    /// </summary>
    private bool go;
    public bool moving;

    private Vector3 lookPos;
    private Vector3 navTarget;

    public AudioSource footsteps;

    public Transform carWaypoint;
    public Camera mainCamera;
    public Transform carSitDown;

    /// <summary>
    /// Hashed Animator "State" id. Values used here: 0 while walking, 1 while talking or just
    /// before sitting, 2 when seated, and -1 when talking in the elevator with the handheld console
    /// shown.
    /// </summary>
    private int stateParam;

    public State state;
    public CapsuleCollider capsuleCollider;
    public Rigidbody rigidbody;
    public StrangerCar strangerCar;
    public AudioSource carDoorAS;
    public AudioSource carStartAS;

    [SerializeField] private GameObject handheldConsole;

    public GameObject footStepsSystem;

    [SerializeField] private SwitchObjectLayer switchObjectLayer;

    [Tooltip("Timeout = Time it takes to allow another convo after exiting a convo")]
    [SerializeField] private float firstConvoTimeOut = 2f;

    [SerializeField] private float defaultConvoTimeOut = 1f;
    
    public int maxAnimations = 2;
    
    /// <summary>
    /// Read by ExitConversation to decide whether the stranger resumes the walk to the car or goes
    /// back to standing in the elevator.
    /// </summary>
    public bool goingToCar = true;
    /// <summary>
    /// Rotation and state captured in Clicked, so ExitConversation can restore the pose and pick
    /// the right animation.
    /// </summary>
    private Vector3 beforeConvoEulerRot;
    private State previousState;
    
    
    GameObject Iinteractable.gameObject => gameObject;
    
    // Start is called before the first frame update
    public void Start()
    {
        // Started by name on purpose: StopCoroutine(nameof(...)) in Clicked and GoToCar can only
        // stop a coroutine that was started with its string name.
        StartCoroutine(nameof(LookAtPlayerRandom));

        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        stateParam = Animator.StringToHash("State");

        handheldConsole.SetActive(false);
    }

    // Update is called once per frame
    public void Update()
    {
        // Turns toward the player gradually, a little on every frame, while the conversation
        // lasts.
        if (state == State.InConversation)
        {
            FaceTarget(parkingLotPlayerController.firstPersonController.transform.position);
        }
        // Arrival is a 0.1-unit distance check against navTarget. Switching the state to InCar at
        // once stops this block from running again and starting a second SitInCar.
        if (state == State.WalkingTowardsCar && Vector3.Distance(navTarget, transform.position) <= 0.1f)
        {
            FaceTarget(lookPos);
            state = State.InCar;
            SitInCar();
            
            if (go)
            {
                moving = false;
                Reached();
                go = false;
            }
        }
    }
    
    /// <summary>
    /// Entry point for a player click. It does nothing while the phone UI is paused, before the
    /// intro is done, or if a conversation is already open.
    /// </summary>
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (!parkingLotUIManager.phoneUI.isPaused)
        {
            if (parkingLotGamemanager.introDone)
            {
                // to be just sure :D
                if (parkingLotUIManager.inCoversation)
                {
                    return;
                }

                // A ringing call is ended and the flag is set, so that ExitConversation can later
                // fire the delayed TriggerMikeText notification.
                if (parkingLotGamemanager.isPhoneRinging)
                {
                    callHangUpBecauseOfStranger = true;
                    Debug.Log("Call ended because entering a convo");
                    parkingLotGamemanager.EndCall();
                    parkingLotGamemanager.hangUpAS.Play();
                }
                
                // The agent stops and the current local rotation is saved before any facing
                // change, so the exact pose can be put back afterwards.
                navMeshAgent.isStopped = true;
                beforeConvoEulerRot = transform.localEulerAngles;
                StopCoroutine(nameof(LookAtPlayerRandom));
                previousState = state;
                LookAtPlayer();
                parkingLotManager.StartTalking();
                parkingLotManager.talkingToStranger = true;

                // The Lua variable StrangerConversation picks the branch inside the same
                // conversation: 1 for the first talk, in the elevator or on the way to the car,
                // and 2 for a second talk, only while walking to the car.
                if (state == State.InElevator && !convo1Done)
                {
                    convo1Done = true;
                    startedFirstConvo = true;
                    DialogueLua.SetVariable("StrangerConversation", 1);
                    DialogueManager.StartConversation("Stranger in Elevator");
                }
                else
                {
                    if (state == State.WalkingTowardsCar)
                    {
                        if (!convo2Done || !convo1Done)
                        {
                            if (!convo1Done)
                            {
                                convo1Done = true;
                                startedFirstConvo = true;
                                DialogueLua.SetVariable("StrangerConversation", 1);
                                DialogueManager.StartConversation("Stranger in Elevator");
                            }
                            else
                            {
                                convo2Done = true;
                                DialogueLua.SetVariable("StrangerConversation", 2);
                                DialogueManager.StartConversation("Stranger in Elevator");
                            }
                        }
                        else
                        {
                            // Both conversations done, or the state is neither InElevator nor
                            // WalkingTowardsCar: branch 0.
                            DialogueLua.SetVariable("StrangerConversation", 0);
                            DialogueManager.StartConversation("Stranger in Elevator");
                        }
                    }
                    else
                    {
                        DialogueLua.SetVariable("StrangerConversation", 0);
                        DialogueManager.StartConversation("Stranger in Elevator");
                    }
                    
                }
                
                
                parkingLotUIManager.dialogueCamera.SetActive(true);
                parkingLotUIManager.inCoversation = true;
                parkingLotPlayerController.lookAt = playerLookHere;
                parkingLotPlayerController.firstPersonController.enabled = false;
                parkingLotUIManager.phoneUI.allowPhone = false;
                state = State.InConversation;
                
                // previousState, not state, is tested here because state has just been set to
                // InConversation.
                if (previousState == State.InElevator)
                {
                    handheldConsole.SetActive(true);
                    animator.SetInteger(stateParam, -1);
                }
                else
                {
                    animator.SetInteger(stateParam, 1);
                }
            
            
                parkingLotUIManager.ClearControlsText();
                parkingLotUIManager.DisableItemUse();
            }
        }
    }

    /// <summary>
    /// Reverses the changes made by Clicked and hands control back to the player. It also decides
    /// where the stranger goes next.
    /// </summary>
    public void ExitConversation()
    {
        if (callHangUpBecauseOfStranger)
        {
            parkingLotManager.TriggerMikeText(parkingLotGamemanager.mikeNotifWaitTimeAfterHangUp);
            callHangUpBecauseOfStranger = false;
        }
        
        // Item use and control hints come back only if the player is still holding something. The
        // Esc hint goes through a second ShowControlsText call when a notification is on screen.
        if (parkingLotGamemanager.playerController.currentHoldingObject != null)
        {
            parkingLotUIManager.EnableItemUse();
            parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Throw"));
            if (parkingLotManager.notificationOnScreen)
            {
                parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Esc"));
            }
        }

        // Agent rotation updates are switched off around the assignment, so the saved elevator
        // rotation is set directly while the agent is not driving rotation.
        if (previousState == State.InElevator)
        {
            navMeshAgent.updateRotation = false;
            
            transform.localEulerAngles = beforeConvoEulerRot;
            
            navMeshAgent.updateRotation = true;
            LookReset();
        }
        else
        {
            LookReset();
        }
        
        // The phone stays locked if a call is ringing again.
        if (!parkingLotGamemanager.isPhoneRinging)
        {
            parkingLotUIManager.phoneUI.allowPhone = true;
        }
        parkingLotPlayerController.firstPersonController.enabled = true;

        parkingLotManager.EndTalking();
        parkingLotUIManager.dialogueCamera.SetActive(false);
        parkingLotUIManager.inCoversation = false;
        
        // goingToCar starts out true, so by default every conversation ends with a one-second
        // pause and then the walk to the car.
        if (goingToCar)
        {
            state = State.WalkingTowardsCar;
            GoToCarFast();
        }
        else
        {
            state = State.InElevator;
            
            navMeshAgent.updateRotation = false;
            
            transform.localEulerAngles = beforeConvoEulerRot;

            navMeshAgent.updateRotation = true;
        }

        parkingLotManager.talkingToStranger = false;

        // The first conversation gets firstConvoTimeOut (2 s by default) and all later ones get
        // defaultConvoTimeOut (1 s).
        if (startedFirstConvo)
        {
            StartCoroutine(InteractionTimeout(firstConvoTimeOut));
            startedFirstConvo = false;
        }
        else
        {
            StartCoroutine(InteractionTimeout(defaultConvoTimeOut));
        }
    }

    /// <summary>
    /// Keeps the object on the custom layer for the given seconds and then restores its original
    /// layer. The tooltip describes this as the delay before another conversation is allowed.
    /// </summary>
    private IEnumerator InteractionTimeout(float seconds)
    {
        switchObjectLayer.SwitchToCustomLayer();

        yield return new WaitForSeconds(seconds);

        switchObjectLayer.SwitchToOriginalLayer();
    }

    /// <summary>
    /// A single idle glance with no loop. It resets the head rig, waits 1 to 10 seconds, moves
    /// lookHere onto one of the elevator points, blends the rig with weight 1 and then waits 1 to 5
    /// seconds.
    /// </summary>
    private IEnumerator LookAtPlayerRandom()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer));
        yield return new WaitForSeconds(Random.Range(1f,10f));
        // The int Random.Range excludes its upper bound, so the index comes from 0 up to Length-2.
        lookHere.position = elevatorPoints[Random.Range(0, elevatorPoints.Length-1)].position;
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 1f));
        yield return new WaitForSeconds(Random.Range(1, 5f));
    }

    /// <summary>
    /// LookAtPlayer and LookReset differ only in the extra 1f passed to RigUtility.UpdateHeadRig.
    /// </summary>
    private void LookAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 1f));
    }

    private void LookReset()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer));
    }

    public void Reached()
    {
    }

    /// <summary>
    /// Rotates only around the vertical axis, because y is set to zero, and blends toward the
    /// target at a rate of 3 × deltaTime. At 60 fps that covers about 5% of the remaining angle per
    /// frame.
    /// </summary>
    private void FaceTarget(Vector3 destination)
    {
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 3f * Time.deltaTime);
    }

    /// <summary>
    /// Both versions stop the idle glance first. They differ only in the delay before walking: 4 s
    /// here and 1 s in GoToCarFast.
    /// </summary>
    public void GoToCar()
    {
        StopCoroutine(nameof(LookAtPlayerRandom));
        StartCoroutine(GoToCarCo());
    }
    
    public void GoToCarFast()
    {
        StopCoroutine(nameof(LookAtPlayerRandom));
        StartCoroutine(GoToCarFastCo());
    }

    private void SetDestination(Transform target)
    {
        // One unit ahead along the waypoint's forward axis. Update faces this point on arrival, so
        // the stranger ends up turned the way the waypoint points.
        lookPos = target.position + target.forward;
        if (handheldConsole.activeSelf)
        {
            handheldConsole.SetActive(false);
        }

        animator.SetInteger(stateParam, 0);
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
    }

    /// <summary>
    /// Waits first for any conversation to end. The state is then checked again after the 4-second
    /// pause, because the player may have started a new conversation during it.
    /// </summary>
    private IEnumerator GoToCarCo()
    {
        // If its currently in a convo
        while (state == State.InConversation)
        {
            yield return null;
        }

        LookReset();
        goingToCar = true;

        yield return new WaitForSeconds(4f);

        // If a conversation started during the wait, nothing happens here. The walk is started
        // again from ExitConversation through GoToCarFast.
        if (state != State.InConversation)
        {
            navMeshAgent.isStopped = false;
            go = true;
            moving = true;
            SetDestination(carWaypoint);
            state = State.WalkingTowardsCar;
        }
    }
    
    /// <summary>
    /// Same sequence as GoToCarCo, with a 1-second pause. It is called from ExitConversation when
    /// goingToCar is set.
    /// </summary>
    private IEnumerator GoToCarFastCo()
    {
        // If its currently in a convo
        while (state == State.InConversation)
        {
            yield return null;
        }

        LookReset();
        goingToCar = true;

        yield return new WaitForSeconds(1f);

        if (state != State.InConversation)
        {
            navMeshAgent.isStopped = false;
            go = true;
            moving = true;
            SetDestination(carWaypoint);
            state = State.WalkingTowardsCar;
        }
    }

    public void SitInCar()
    {
        StartCoroutine(SitInCarCo());
    }

    /// <summary>
    /// Timed boarding sequence of about 3.5 s: footsteps off, pose 1, door sound after 1 s, snap
    /// onto the seat, engine sound 0.5 s later, then the car reverses after 2 s more.
    /// </summary>
    private IEnumerator SitInCarCo()
    {
        footStepsSystem.SetActive(false);
        animator.SetInteger(stateParam, 1);
        yield return new WaitForSeconds(1f);
        carDoorAS.Play();
        capsuleCollider.enabled = false;
        // The collider and NavMeshAgent are disabled before reparenting, so the agent no longer
        // drives the transform and the stranger can move with the car.
        navMeshAgent.enabled = false;
        transform.parent = carSitDown;
        // Zeroing the local pose places the stranger exactly on the carSitDown anchor.
        transform.localEulerAngles = new Vector3(0,0,0);
        transform.localPosition = new Vector3(0,0,0);
        animator.SetInteger(stateParam, 2);    // Let's Sit
        yield return new WaitForSeconds(0.5f);
        carStartAS.Play();
        yield return new WaitForSeconds(2f);
        StartCar();
    }

    public void StartCar()
    {
        strangerCar.StartCarAndReverse();
    }

    public void EnableHandHeldConsole()
    {
        handheldConsole.SetActive(true);
    }
    
    public void DisableHandHeldConsole()
    {
        handheldConsole.SetActive(false);
    }

    /// <summary>
    /// Set in Clicked when entering a conversation ends a ringing call. It is cleared in
    /// ExitConversation after the delayed notification is triggered.
    /// </summary>
    public bool callHangUpBecauseOfStranger;
    
    /// <summary>
    /// InConversation is entered from both InElevator and WalkingTowardsCar. InCar is final,
    /// because nothing here leaves it.
    /// </summary>
    public enum State : int
    {
        InElevator,
        WalkingTowardsCar,
        InConversation,
        InCar,
    }
}
