/*
 * Drives the character through a pizzeria stop. He leaves the truck, holds the diner door, waits
 * at the order counter, sits to eat, carries the pizza box to the trash and returns to the truck.
 * Each leg works the same way: a coroutine sets a NavMeshAgent destination, the state field and
 * lookAtPoint, and Update detects arrival and chooses the next step by which look-at transform is
 * current. Every conversation is started by writing a number into one Dialogue System Lua variable
 * and then starting the same conversation title. Public End and Exit methods undo the camera,
 * input and rig changes afterwards. Head and arm poses come from blending Animation Rigging
 * weights, and during frozen seated talks the animator is disabled and Perlin-noise jitter moves
 * the bones by hand.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;

public class MikePizzeria : MonoBehaviour, Iinteractable
{
    /// <summary>
    /// Seconds headRig stays lowered after MikeLookAtRoad before Update calls MikeLookAtPlayer
    /// again; the Inspector limits it to 0 through 10.
    /// </summary>
    [Range(0, 10)] [SerializeField] private float lookAtRoadDuration = 4;
    /// <summary>
    /// Seconds headRig stays raised after MikeLookAtPlayer before Update calls MikeLookAtRoad
    /// again.
    /// </summary>
    [Range(0, 10)] [SerializeField] private float lookAtPlayerDuration = 2;

    public Animator animator;
    [SerializeField] private PizzeriaGameManager pizzeriaGameManager;
    [SerializeField] private PizzerriaUIManager pizzerriaUIManager;
    [SerializeField] private PizzeriaPlayerController pizzeriaPlayerController;
    public MikeRoadTripConvoEnum currentConvo;
    public enum MikeRoadTripConvoEnum
    {
        FirstConvo,
    }

    public enum State
    {
        InCar,
        WaitingOutside,
        WaitingAtDoor,
        GoToDinerDoor,
        InOrderConversation,
        InConversation,
        Walking,
        GoBackToCar,
        Sitting,
        WaitingInCar,
    }

    /// <summary>
    /// Single conversation title used by every StartConversation call in this class; which content
    /// plays is selected through the Lua variable below, not by separate titles.
    /// </summary>
    private const string mikeConvoDataBase = "Mike Pizzeria Conversations";
    /// <summary>
    /// Lua variable written just before each conversation start; this class writes every value from
    /// 1 through 19, each from one or more specific call sites.
    /// </summary>
    private const string mikeConvoIndexVariable = "MikePizzeriaConversation";

    /// <summary>
    /// True only during the first car conversation; only then does Update count down the two look
    /// timers.
    /// </summary>
    bool onDialogue;
    [SerializeField] private Rig headRig;
    [SerializeField] private Rig headRig2;
    [SerializeField] private Rig headRig3;
    [SerializeField] private Rig headRig4;
    [SerializeField] private Rig armRigL;
    [SerializeField] private Rig armRigR;
    [SerializeField] private Rig headRig5;
    [SerializeField] private Rig headRig6;
    
    /// <summary>
    /// A timer is nonzero only after its Look method has set it. Update counts the running one
    /// down, and when it drops below zero it zeroes it and starts the opposite look, so the head
    /// alternates.
    /// </summary>
    float lookAtRoadTimer;
    float lookAtPlayerTimer;

    private bool firstConvoComplete = false;
    private bool completedPizzeria = false;

    /// <summary>
    /// Handle to the pending PauseRoutine; it is set back to null once the dialogue has resumed.
    /// </summary>
    Coroutine mikeFirstConvoResume;

    #region mikePizzeriaLayer
    public CapsuleCollider capsuleCollider;
    public NavMeshAgent navMeshAgent;
    
    public Transform lookHere;
    public Rig armRig;

    public Transform playerLookHere;

    bool go = false;
    public bool moving = false;
    Vector3 lookPos;
    /// <summary>
    /// Last point the agent was sent to; Update counts being within 0.1 units of it as arrival.
    /// </summary>
    Vector3 navTarget;

    public Transform outsideTruck;
    /// <summary>
    /// Update compares this by reference on arrival, so only the exact diner look-at fields trigger
    /// their branches; the waiting states also keep turning toward it every frame.
    /// </summary>
    public Transform lookAtPoint;
    bool sniffConvo = false;

    /// <summary>
    /// Selects Update's per-frame work. Walking and GoBackToCar poll for arrival; WaitingOutside,
    /// InOrderConversation and WaitingAtDoor keep turning toward lookAtPoint; every other value
    /// does nothing each frame.
    /// </summary>
    public State state;
    public AudioSource doorAS;

    public Transform dinerWaitPoint;
    public Transform dinerWaitLookPoint;
    public Transform dinerDoor;

    public Transform dinerOrderWaitPoint;
    public Transform dinerOrderWaitLookAtPoint;

    public Transform dinerTrashWaitPoint;
    public Transform dinerTrashWaitLookAtPoint;

    /// <summary>
    /// Set on arrival at the order counter and cleared by TriggerOrderConversation, so the order
    /// conversation starts at most once per arrival.
    /// </summary>
    public bool haveCounterConversation = false;

    

    public Transform dinerSitDownPoint;
    public Transform dinerSitDownLookAt;
    public Transform sitDownTransform;

    public GameObject doorCollider;
    public GameObject phone;

    [HideInInspector]
    public bool sittingConvo1Done = false;
    /// <summary>
    /// ClosePhone sets this flag, and Clicked needs it before the second seated conversation can
    /// play.
    /// </summary>
    public bool sittingConvoCanDo = false; //when you check mikes phone while standing up
    public bool sittingConvo2Done = false;
    public bool triggeredTexts = false;
    public bool pizzaConversationDone = false;
    public bool sittingDownConvoTriggered = false;

    //OrderingPizza
    public GameObject pizzaBox;
    public GameObject pizzaBoxOnTable;
    public GameObject pizzaBoxOnCounter;

    [SerializeField] private Rig armRigPizza;
    /// <summary>
    /// Set by TriggerCashierPizzaDone. While it is true, arriving at the counter skips the order
    /// conversation; instead the pizza is handed over and the character walks back to the table.
    /// </summary>
    [HideInInspector]
    public bool goGetPizza = false;
    public bool pizzaReadyConvoCalled = false;
    public bool mikeGotThePizzaInHand = false;
    public bool cashierAllSetConvoStarted = false;
    public bool cashierAllSetConvoDone = false;
    /// <summary>
    /// Switched to their custom layer for the cashier all-set conversation; ExitCashierConvo
    /// restores them only the first time that conversation ends.
    /// </summary>
    [SerializeField] private List<SwitchObjectLayer> objectsToDisableDuringAllSetConvo;
    /// <summary>
    /// Switched to their custom layer when the character heads for the trash can;
    /// EnableNPCInteractionAfterGettingKeyFromMike restores them.
    /// </summary>
    [SerializeField] private List<SwitchObjectLayer> objectsToDisableWhenThrowingPizzaBox;
    [SerializeField] private SwitchObjectLayer cashierLayer;

    [HideInInspector]
    public bool goTrashCan = false;
    [HideInInspector]
    public bool pizzaInHand = false;
    [HideInInspector]
    public bool eatingPizza = false;

    public GameObject pizzaSlice;

    public bool mikeThrowPizza = false;

    public Transform outsideCarWaitingPoint;
    public Transform insideLookAt;
    public Transform mikeTruckParent;

    public GameObject orderConvoTrigger;
    public Chef chef;

    public ATMManager atmManager;
    public ATMCamera atmCamera;
    public VendingMachineManager outsideVendignMachine;
    public SwitchObjectLayer vendingMachineLayer;

    [SerializeField] private SwitchObjectLayer mikeLayer;
    #endregion

    /// <summary>
    /// While true, LookReset returns without changing anything, so the door-holding rigs stay up
    /// through conversations. WaitingAtDoor sets it and CloseDoor clears it.
    /// </summary>
    bool waitingAtTheDoor = false;
    #region Mike Animation Controler

    /// <summary>
    /// When true, Update calls IdleMovement every frame. The four-argument _UpdateHeadRig turns it
    /// on after freezing the animator, and the seated end methods turn it off.
    /// </summary>
    public bool applyHeadMovement = false;

    public Transform headPosition;
    /// <summary>
    /// Bone poses captured when the animator is frozen. IdleMovement keeps the head within clampX,
    /// clampY and clampZ degrees of refAngleHead and offsets the arms directly from refAngleArm1
    /// and refAngleArm2.
    /// </summary>
    [Header("Idle Movement")]
    public Vector3 refAngleHead = Vector3.zero;
    public Transform arm1;
    public Vector3 refAngleArm1 = Vector3.zero;
    public Transform arm2;
    public Vector3 refAngleArm2 = Vector3.zero;

    /// <summary>
    /// Each frame adds amplitude times a Perlin sample shifted to about -0.5..0.5; with amplitude
    /// 0.3 that is at most roughly 0.15 degrees per frame on X.
    /// </summary>
    public float amplitudeHeadX = 0.3f;
    public float frequencyHeadX = 1.5f;
    public float amplitudeHeadY = 0.15f;
    public float frequencyHeadY = 1f;
    public float amplitudeHeadZ = 0.15f;
    public float frequencyHeadZ = 1f;
    /// <summary>
    /// Set by HikerConversationRoutine; the next EndConvesationSitting then restarts the eating
    /// animation, provided neither of its earlier branches applies.
    /// </summary>
    bool continueEatingPizza = false;

    public float frequencyArmX = 1.5f;
    public float amplitudeArmX = 1.5f;
    public float amplitudeArmY = 1.5f;
    public float frequencyArmY = 1.5f;

    /// <summary>
    /// Largest drift, in degrees, allowed between the head and refAngleHead on each axis.
    /// </summary>
    public float clampX = 5f;
    public float clampY = 5f;
    public float clampZ = 2f;

    public int maxAnimations = 2;
    #endregion
    /// <summary>
    /// Explicit interface member that hands Iinteractable callers this component's GameObject.
    /// </summary>
    GameObject Iinteractable.gameObject => gameObject;

    private void Awake()
    {
        // The car look rig starts fully off; MikeLookAtPlayer blends it in later.
        headRig.weight = 0;
    }

    private void Update()
    {
        

        // Mike car interactions
        if (onDialogue)
        {
            // lookAtRoadTimer will only count down and trigger MikeLookAtPlayer only if lookAtRoad was triggered first
            if (lookAtRoadTimer > 0)
            {
                lookAtRoadTimer -= Time.deltaTime;
            }
            else if (lookAtRoadTimer < 0)
            {
                // Reached only on the frame the road timer crosses below zero. A timer resting at
                // exactly zero is idle, which is how EndConvo stops the cycle. With the default
                // durations, two seconds of looking at the player alternate with four seconds of
                // looking at the road.
                lookAtRoadTimer = 0;
                MikeLookAtPlayer();
            }


            // lookAtPlayerTimer will only count down and trigger MikeLookAtRoad only if lookAtPlayer was triggered first
            if (lookAtPlayerTimer > 0)
            {
                lookAtPlayerTimer -= Time.deltaTime;
            }
            else if (lookAtPlayerTimer < 0)
            {
                // Mirror of the branch above: the end of the player look starts the road look.
                lookAtPlayerTimer = 0;
                MikeLookAtRoad();
            }
        }


        if (state == State.Walking)
        {
            // Arrival counts within 0.1 units. The state first drops to WaitingOutside, and the
            // branches below may overwrite it.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                FaceTarget(lookAtPoint.position);
                moving = false;
                go = false;
                state = State.WaitingOutside;


                // Because of the goGetPizza test, the pizza-pickup arrival at the counter falls
                // through to the final else and then reaches the pickup block further down.
                if (lookAtPoint == dinerOrderWaitLookAtPoint && !goGetPizza)
                {
                    state = State.InOrderConversation;
                    haveCounterConversation = true;
                    animator.SetInteger("State", 1);
                    orderConvoTrigger.SetActive(true);
                }
                else if (lookAtPoint == dinerSitDownLookAt)
                {
                    // SitDown only starts a coroutine, so the state becomes Sitting a second
                    // later; the pizza box is moved to the table immediately.
                    SitDown();
                    if (pizzaInHand)
                    {
                        pizzaBox.SetActive(false);
                        pizzaBoxOnTable.SetActive(true);
                        armRigPizza.weight = 0;
                    }
                }
                else if (lookAtPoint == dinerWaitLookPoint)
                {
                    state = State.WaitingAtDoor;
                    animator.SetInteger("State", 1);
                    // The door collider is switched off after a one-second delay rather than on
                    // arrival.
                    StartCoroutine(DisableDoorColliderAfterTurn());
                }
                else if (lookAtPoint == dinerTrashWaitLookAtPoint)
                {
                    animator.SetInteger("State", 1);
                    pizzaBox.SetActive(false);
                    armRigPizza.weight = 0;
                    mikeThrowPizza = true;
                    pizzeriaPlayerController.trashCan.Play();
                }
                else
                {
                    animator.SetInteger("State", 1);
                }

                // Runs after the branches above. On the counter arrival the box moves from the
                // counter to the hands, the pizza arm rig goes fully on, and GoSitDown walks back
                // to the table after one second. pizzaInHand then makes the table arrival put the
                // box down.
                if (goGetPizza)
                {
                    goGetPizza = false;
                    pizzaBox.SetActive(true);
                    pizzaBoxOnCounter.SetActive(false);
                    
                    mikeGotThePizzaInHand = true;
                    armRigPizza.weight = 1;
                    GoSitDown();
                    pizzaInHand = true;
                }
            }
        }
        else if (state == State.WaitingOutside)
        {
            FaceTarget(lookAtPoint.position);
        }
        else if (state == State.InOrderConversation)
        {
            FaceTarget(lookAtPoint.position, 5f);
        }
        else if (state == State.WaitingAtDoor)
        {
            FaceTarget(lookAtPoint.position);
        }
        else if (state == State.GoBackToCar)
        {
            // Return leg. On arrival the character turns toward lookPos, which is one unit in
            // front of outsideCarWaitingPoint, and SitInCarRoutine begins.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                FaceTarget(lookPos);
                moving = false;
                SitInCar();
                go = false;
                state = State.InCar;
            }
        }



        if (applyHeadMovement)
        {
            IdleMovement();
        }
    }


    #region Pizzeria Layer

    /// <summary>
    /// Starts the car conversation. The first call plays index 1 with onDialogue set, so Update
    /// alternates the head between player and road. Later calls play index 2 with onDialogue
    /// cleared, so the head stays on the player until EndConvo.
    /// </summary>
    public void PlayerTalkToMike()
    {
        // Any open phone is closed first; MikeLookAtRoad does the same every time the head turns
        // away.
        if (pizzerriaUIManager.phoneUI.isPaused)
        {
            pizzerriaUIManager.phoneUI.ClosePhone();
        }

        MikeLookAtPlayer();

        pizzerriaUIManager.DisableControlTextAndItemUse(true);

        onDialogue = true;

        if (firstConvoComplete == false)
        {
            firstConvoComplete = true;
            DialogueLua.SetVariable(mikeConvoIndexVariable, 1);
        }
        else
        {
            onDialogue = false;
            DialogueLua.SetVariable(mikeConvoIndexVariable, 2);
        }

        DialogueManager.StartConversation(mikeConvoDataBase);
    }

    public void EndConvo(System.Action firstConvoOver)
    {
        // Fades headRig out over one second. Zeroing both timers leaves them idle, so the
        // alternation cannot resume on its own.
        StartCoroutine(_UpdateHeadRig(headRig, 0f, 1f));

        lookAtPlayerTimer = lookAtRoadTimer = 0;
        onDialogue = false;

    }


    /// <summary>
    /// Standing-conversation setup, shared with TriggerconversationWaitDoor and
    /// TriggerKeyConversation. It sets the index (3 here) and starts the conversation, stops the
    /// agent, raises the player-look rig, puts the player into talking with the dialogue camera,
    /// aims their view at playerLookHere and disables the first-person controller.
    /// </summary>
    public void Triggerconversation2()
    {
        pizzerriaUIManager.DisableControlTextAndItemUse(true);
        DialogueLua.SetVariable(mikeConvoIndexVariable, 3);
        DialogueManager.StartConversation(mikeConvoDataBase);

        navMeshAgent.isStopped = true;
        LookAtPlayer();
        pizzeriaPlayerController.StartTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.lookHere = playerLookHere;
        pizzeriaPlayerController.firstPersonController.enabled = false;
        state = State.InConversation;
        animator.SetInteger("State", 1);
    }

    /// <summary>
    /// Reverses the standing setup and also restores the ATM and vending machine that WaitingAtDoor
    /// locked. The state returns to WaitingOutside, so Update keeps turning toward lookAtPoint.
    /// </summary>
    public void EndConvesation()
    {
        if (!waitingAtTheDoor)
        {
            LookReset(); 
        }
        atmCamera.canUseATM = true;
        vendingMachineLayer.SwitchToOriginalLayer();
        pizzerriaUIManager.EnableControlTextAndItemUse();
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.inCoversation = false;
        state = State.WaitingOutside;
    }

    /// <summary>
    /// Ends a conversation in which the character sits and the player stands. Returning to Sitting
    /// stops all per-frame turning in Update.
    /// </summary>
    public void EndConvesationSittingPlayerStanding()
    {
        pizzerriaUIManager.EnableControlTextAndItemUse();
        LookReset();
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.inCoversation = false;
        state = State.Sitting;
    }
  
    /// <summary>
    /// Blends headRig2 up and headRig3 through headRig6 down over half a second; headRig and the
    /// arm rigs keep their weights.
    /// </summary>
    public void LookAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 1, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig3, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig4, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig5, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig6, 0, 0.5f));
    }

    /// <summary>
    /// Seated variant: raises headRig3 instead of headRig2 and leaves headRig2 untouched.
    /// </summary>
    public void LookAtPlayerSitting()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig3, 1, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig4, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig5, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig6, 0, 0.5f));
    }

    /// <summary>
    /// Does nothing while holding the door. Otherwise it lowers headRig2 through headRig6, leaving
    /// the car rig headRig and the arm rigs as they are.
    /// </summary>
    public void LookReset()
    {
        if (waitingAtTheDoor)
        {
            return;
        }

        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig3, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig4, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig5, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig6, 0, 0.5f));
    }

    /// <summary>
    /// Lowers only headRig3, headRig5 and headRig6; headRig2 and headRig4 keep their weights.
    /// </summary>
    public void LookResetSitting()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig3, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig5, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig6, 0, 0.5f));
    }

    public void LookAtCashier()
    {
        // StopAllCoroutines cancels every coroutine this component is running, including walk
        // delays, WaitingAtDoor, SitDownRoutine, PauseRoutine and half-finished rig blends. The
        // same holds in LookAtHiker and LookAtPhone.
        StopAllCoroutines();
        StartCoroutine(RigUtility.UpdateHeadRig(headRig5, 1, 0.5f));
    }

    public void LookAtHiker()
    {
        // Gives the head fully to headRig6 and drops every other head rig, including the car rig
        // headRig.
        StopAllCoroutines();
        StartCoroutine(RigUtility.UpdateHeadRig(headRig6, 1, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig3, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig4, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig5, 0, 0.5f));
    }

    public void LookAtPhone()
    {
        // Same pattern, with headRig4 as the only raised head rig; OpenPhone raises the same rig.
        StopAllCoroutines();
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig3, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig4, 1, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig5, 0, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig6, 0, 0.5f));
    }

    public void AnimationSittingIdle()
    {
        // Value 3 is the same animator state SitDownRoutine sets once the character is seated.
        animator.SetInteger("State", 3);
    }

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // Eating takes priority. A seated player gets seated case 9, and a standing player gets
        // index 19 with the pose frozen and standing-talk setup.
        if (eatingPizza && state == State.Sitting)
        {
            if (pizzeriaGameManager.currentPlayerState == PizzeriaGameManager.PlayerState.Sitting)
            {
                PlayerTalkToMikeSitting(9);
            }
            else
            {
                pizzeriaPlayerController.LookHereMike();
                // Speed 0 freezes the pose; the four-argument blend then disables the animator and
                // hands the bones over to IdleMovement.
                animator.speed = 0;
                StartCoroutine(_UpdateHeadRig(headRig3, 1, 0.5f, true));

                DialogueLua.SetVariable(mikeConvoIndexVariable, 19);
                DialogueManager.StartConversation(mikeConvoDataBase);
                LookAtPlayer();
                pizzeriaPlayerController.StartTalking();
                pizzerriaUIManager.dialogueCamera.SetActive(true);
                pizzerriaUIManager.inCoversation = true;
                pizzeriaPlayerController.firstPersonController.enabled = false;
            }
        }
        else if (state == State.Sitting && pizzeriaGameManager.currentPlayerState == PizzeriaGameManager.PlayerState.Sitting)
        {
            // Seated chat order. The first click plays case 1. Until the phone has been closed,
            // later clicks replay case 8. Once ClosePhone sets sittingConvoCanDo, one click plays
            // case 2, and after that clicks do nothing.
            if (sittingConvo1Done == false)
            {
                sittingConvo1Done = true;
                PlayerTalkToMikeSitting(1);
            }
            else if (sittingConvo2Done == false && sittingConvoCanDo == false)
            {
                PlayerTalkToMikeSitting(8);
            }
            else if (sittingConvo2Done == false && sittingConvoCanDo == true)
            {
                sittingConvo2Done = true;
                PlayerTalkToMikeSitting(2);
            }
            
        }
    }
    #endregion

    #region first convo with truck break

    /// <summary>
    /// Stops the running conversation and schedules PauseRoutine to restart it at
    /// dialogueResumePoint after pauseTime seconds.
    /// </summary>
    public void MikeDialogueBreak(float pauseTime,int dialogueResumePoint)
    {
       DialogueManager.StopConversation();

       mikeFirstConvoResume = StartCoroutine(PauseRoutine(pauseTime,dialogueResumePoint));
    }

    private void ResumeDialogue(int dialogueResumePoint)
    {
       // Restarts the same conversation title at entry dialogueResumePoint, with this transform as
       // both actor and conversant.
       DialogueManager.StartConversation(mikeConvoDataBase,transform,transform, dialogueResumePoint);
    }

    private IEnumerator PauseRoutine(float pauseTime,int dialogueResumePoint)
    {
       yield return new WaitForSeconds(pauseTime);

       ResumeDialogue(dialogueResumePoint);
       mikeFirstConvoResume = null;

       yield return null;
    }

    public void MikeLookAtPlayer()
    {
        // Starting this timer is what later makes Update call MikeLookAtRoad, but only while
        // onDialogue is true.
        lookAtPlayerTimer = lookAtPlayerDuration;
        StartCoroutine(_UpdateHeadRig(headRig, 1f, 1f));
    }

    public void MikeLookAtRoad()
    {
        if (pizzerriaUIManager.phoneUI.isPaused)
        {
            pizzerriaUIManager.phoneUI.ClosePhone();
        }

        lookAtRoadTimer = lookAtRoadDuration;
        StartCoroutine(_UpdateHeadRig(headRig, 0f, 1f));
    }

    /// <summary>
    /// Public coroutine for callers to run with StartCoroutine; after two seconds it hands off to
    /// PizzeriaGameManager.TalkToMike.
    /// </summary>
    public IEnumerator MikeTruckStopConversation()
    {
        yield return new WaitForSeconds(2f);
        pizzeriaGameManager.TalkToMike();
    }

    #endregion

    #region Diner get out animations



    public void GetOut()
    {
        // Detaches from the truck and moves to outsideTruck before enabling the agent. The walk to
        // the door starts 0.5 seconds later, through WalkToDinerDoorAfterDelay.
        transform.parent = null;
        transform.position = outsideTruck.transform.position;
        animator.SetInteger("State", 1);
        navMeshAgent.enabled = true;
        doorAS.Play();
        animator.speed = 1;
        StartCoroutine(WalkToDinerDoorAfterDelay());
    }
    #endregion

    #region Diner Facing Player

    public void OpenDoor()
    {
        // After 1.2 seconds, OpenDoorRoutine raises the arm and player-look rigs and starts
        // WaitingAtDoor.
        StartCoroutine(OpenDoorRoutine());
    }

    public IEnumerator WaitingAtDoor()
    {
        // Set before the ten-second wait, so LookReset is blocked for the whole time the door is
        // held.
        waitingAtTheDoor = true;
        yield return new WaitForSeconds(10f);

        // If, after ten seconds, the character is still at the door and neither the ATM nor the
        // vending machine is busy, the door conversation (index 16) starts right away.
        if (state == State.WaitingAtDoor && !atmManager.inUse && !outsideVendignMachine.selectingDrink)
        {
            Debug.Log("Called instantly");
            TriggerconversationWaitDoor();
        }
        else 
        {
            // Otherwise the routine waits frame by frame, first for the ATM to be free and then
            // for the vending machine.
            while (atmManager.inUse)
            {
                yield return null;
            }

            while (outsideVendignMachine.selectingDrink)
            {
                yield return null;
            }

            // If the ATM becomes busy again during the vending wait, or the state has changed,
            // this check fails and no door conversation starts.
            if (state == State.WaitingAtDoor && !atmManager.inUse && !outsideVendignMachine.selectingDrink)
            {
                // Locks the ATM and moves the vending machine to its custom layer for the
                // three-second lead-in; EndConvesation undoes both.
                atmCamera.canUseATM = false;
                vendingMachineLayer.SwitchToCustomLayer();
                yield return new WaitForSeconds(3f);

                Debug.Log("Called after break");
                TriggerconversationWaitDoor();
            } 
        }
    }

    public void TriggerconversationWaitDoor()
    {
        pizzerriaUIManager.DisableControlTextAndItemUse(true);

        DialogueLua.SetVariable(mikeConvoIndexVariable, 16);
        DialogueManager.StartConversation(mikeConvoDataBase);

        navMeshAgent.isStopped = true;
        LookAtPlayer();
        pizzeriaPlayerController.StartTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.lookHere = playerLookHere;
        pizzeriaPlayerController.firstPersonController.enabled = false;
        state = State.InConversation;
        animator.SetInteger("State", 1);
    }

    public void CloseDoor()
    {
        

        // Cleared first so the LookReset below can lower the head rigs. The arm rig fades over one
        // second, and the walk to the order point starts 0.3 seconds later.
        waitingAtTheDoor = false;
        StartCoroutine(_UpdateHeadRig(armRig, 0, 1));
        LookReset();
        StartCoroutine(WalkToOrderPointAfterDelay());
    }

    public void Reached()
    {
    }

    /// <summary>
    /// Turns about the vertical axis only, because the height difference is zeroed. Slerp moves
    /// speed times deltaTime of the remaining angle each frame: at 60 fps with speed 3 that is
    /// about 5 percent per frame, and the InOrderConversation speed of 5 gives about 8 percent.
    /// </summary>
    private void FaceTarget(Vector3 destination, float speed = 3)
    {
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        var rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, speed * Time.deltaTime);
    }

    /// <summary>
    /// Restarts a stopped agent and sets the animator to state 0. It stores lookPos one unit ahead
    /// along the target's forward: a target at (10,0,5) facing +z gives (10,0,6), which the
    /// GoBackToCar arrival turns toward.
    /// </summary>
    private void SetDestination(Transform target)
    {
        navMeshAgent.isStopped = false;
        lookPos = target.position + target.forward;
        animator.SetInteger("State", 0);
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
    }

    /// <summary>
    /// Linear blend from the rig's current weight to the target over duration seconds. From 0 to 1
    /// over 0.5 seconds, the weight is 0.5 after 0.25 seconds. Mathf.Lerp clamps overshoot on the
    /// last frame, and the final assignment sets the exact value; a zero duration sets it
    /// immediately.
    /// </summary>
    private IEnumerator _UpdateHeadRig(Rig head, float weight, float duration)
    {
        float timer = 0f;
        float initialWeight = head.weight;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            float newWeight = Mathf.Lerp(initialWeight, weight, timer / duration);
            head.weight = newWeight;

            yield return null;
        }

        head.weight = weight;
    }
    #endregion

    #region Diner Order Conversation
    /// <summary>
    /// Works only in WaitingOutside or InOrderConversation, and only once per counter arrival, as
    /// haveCounterConversation is cleared here. It plays index 4 with the standing-talk setup and
    /// disables item controls as well.
    /// </summary>
    public void TriggerOrderConversation()
    {
        if (state == State.WaitingOutside || state == State.InOrderConversation)
        {
            if (haveCounterConversation)
            {
                haveCounterConversation = false;
                DialogueLua.SetVariable(mikeConvoIndexVariable, 4);
                DialogueManager.StartConversation(mikeConvoDataBase);

                navMeshAgent.isStopped = true;
                LookAtPlayer();
                pizzeriaPlayerController.StartTalking();
                pizzerriaUIManager.DisableControlTextAndItemUse(true);
                pizzerriaUIManager.dialogueCamera.SetActive(true);
                pizzerriaUIManager.inCoversation = true;
                pizzeriaPlayerController.firstPersonController.enabled = false;
                animator.SetInteger("State", 1);
            }
        }

    }

    /// <summary>
    /// Reverses the order-conversation setup; WaitingOutside keeps Update turning toward
    /// lookAtPoint.
    /// </summary>
    public void ExitOrderConversation()
    {
        LookReset();
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.inCoversation = false;
        pizzerriaUIManager.EnableControlTextAndItemUse();
        state = State.WaitingOutside;
    }


    #endregion

    #region Diner Sit Down Conversation

    public void GoSitDown()
    {
        // After a one-second delay, GoSitDownRoutine walks to dinerSitDownPoint; the Walking
        // arrival then calls SitDown.
        StartCoroutine(GoSitDownRoutine());
    }

    public void SitDown()
    {
        StartCoroutine(SitDownRoutine());
    }

    public void TriggerconversationSitDown()
    {
        DialogueLua.SetVariable(mikeConvoIndexVariable, 19);

        StartCoroutine(SitDownConversationRoutine());
    }

    /// <summary>
    /// Seated conversations. Every case first puts the player into seated talking with the dialogue
    /// camera and sets the state to InConversation. Case i maps to index 7, 8, 10, 11, 12, 13, 15,
    /// 18 or 19 for i = 1 through 9; any other i starts no conversation.
    /// </summary>
    public void PlayerTalkToMikeSitting(int i)
    {
        pizzeriaPlayerController.TriggerTalkingSitting();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.lookHere = playerLookHere;
        pizzerriaUIManager.DisableControlTextAndItemUse(true);

        state = State.InConversation;

        if (i == 1)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 7);
            DialogueManager.StartConversation(mikeConvoDataBase);
            // In cases 1 through 6, MoveToFPC is removed from the manager's OnGetUp event while
            // the conversation is set up.
            pizzeriaGameManager.inputManager.OnGetUp -= pizzeriaGameManager.MoveToFPC;
            LookAtPlayerSitting();
        }
        else if (i == 2)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 8);
            DialogueManager.StartConversation(mikeConvoDataBase);
            pizzeriaGameManager.inputManager.OnGetUp -= pizzeriaGameManager.MoveToFPC;
            LookAtPlayerSitting();
        }
        else if (i == 3)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 10);
            DialogueManager.StartConversation(mikeConvoDataBase);
            // Cases 3 through 7 and 9 freeze the animator and use the disabling blend on headRig3,
            // so IdleMovement drives the head and arms until EndConvesationSitting restores the
            // animator.
            animator.speed = 0;
            pizzeriaGameManager.inputManager.OnGetUp -= pizzeriaGameManager.MoveToFPC;
            StartCoroutine(_UpdateHeadRig(headRig3, 1, 0.5f, true));
        }
        else if (i == 4)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 11);
            DialogueManager.StartConversation(mikeConvoDataBase);
            animator.speed = 0;
            pizzeriaGameManager.inputManager.OnGetUp -= pizzeriaGameManager.MoveToFPC;
            StartCoroutine(_UpdateHeadRig(headRig3, 1, 0.5f, true));
        }
        else if (i == 5)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 12);
            DialogueManager.StartConversation(mikeConvoDataBase);
            animator.speed = 0;
            pizzeriaGameManager.inputManager.OnGetUp -= pizzeriaGameManager.MoveToFPC;
            StartCoroutine(_UpdateHeadRig(headRig3, 1, 0.5f, true));
        }
        else if (i == 6)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 13);
            DialogueManager.StartConversation(mikeConvoDataBase);
            animator.speed = 0;
            pizzeriaGameManager.inputManager.OnGetUp -= pizzeriaGameManager.MoveToFPC;
            StartCoroutine(_UpdateHeadRig(headRig3, 1, 0.5f, true));
        }
        else if (i == 7)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 15);
            DialogueManager.StartConversation(mikeConvoDataBase);
            animator.speed = 0;
            StartCoroutine(_UpdateHeadRig(headRig3, 1, 0.5f, true));
        }
        else if (i == 8)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 18);
            DialogueManager.StartConversation(mikeConvoDataBase);
            animator.speed = 0;
            LookAtPlayerSitting();
        }
        else if (i == 9)
        {
            DialogueLua.SetVariable(mikeConvoIndexVariable, 19);
            DialogueManager.StartConversation(mikeConvoDataBase);
            animator.speed = 0;
            StartCoroutine(_UpdateHeadRig(headRig3, 1, 0.5f, true));
        }
    }

    /// <summary>
    /// Reverses the seated setup and returns to Sitting, then runs at most one follow-up, chosen in
    /// order by the flags below.
    /// </summary>
    public void EndConvesationSitting()
    {
        LookResetSitting();
        pizzerriaUIManager.EnableControlTextAndItemUse();
        pizzeriaPlayerController.EndTalkingSitting();
        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.inCoversation = false;
        state = State.Sitting;

        // The first seated end before conversation 2 starts the texts once. After conversation 2,
        // the cashier's pizza-ready conversation runs once. Otherwise the eating animation resumes
        // if the hiker conversation asked for it.
        if (sittingConvo2Done == false && triggeredTexts == false)
        {
            triggeredTexts = true;
            pizzeriaGameManager.TriggerTexts();
        }
        else if (pizzaConversationDone == false && sittingConvo2Done == true)
        {
            StartCoroutine(TriggerCashierPizzaDone());
        }
        else if (continueEatingPizza)
        {
            animator.SetInteger("State", 4);
        }


        // Done in every case: animator back on at normal speed, idle jitter off and the static
        // chewing flag on PizzaSlice cleared.
        animator.enabled = true;
        animator.speed = 1;
        applyHeadMovement = false;
        PizzaSlice.isChewing = false;
    }

    /// <summary>
    /// Chooses its teardown from the player's current state. Both paths set the eating animation,
    /// re-enable the animator at full speed, stop the jitter and end in Sitting; only the standing
    /// path restores the first-person controller and item controls.
    /// </summary>
    public void EndConversationStandingOrSitting()
    {
        if (pizzeriaGameManager.currentPlayerState == PizzeriaGameManager.PlayerState.TalkingSitting)
        {
            LookResetSitting();
            pizzeriaPlayerController.EndTalkingSitting();
            pizzerriaUIManager.dialogueCamera.SetActive(false);
            pizzerriaUIManager.inCoversation = false;
            animator.SetInteger("State", 4);
            animator.enabled = true;
            animator.speed = 1;
            applyHeadMovement = false;
        }
        else
        {
            animator.SetInteger("State", 4);
            animator.enabled = true;
            animator.speed = 1;
            applyHeadMovement = false;



            LookReset();
            pizzeriaPlayerController.firstPersonController.enabled = true;

            pizzerriaUIManager.EnableControlTextAndItemUse();
            pizzeriaPlayerController.EndTalking();
            pizzerriaUIManager.dialogueCamera.SetActive(false);
            pizzerriaUIManager.inCoversation = false;
        }

        state = State.Sitting;
    }

    public void TriggerHikerConversation()
    {
        // After five seconds, HikerConversationRoutine waits until the player is neither talking
        // seated nor consuming, then plays the hiker follow-up.
        StartCoroutine(HikerConversationRoutine());
    }

    private IEnumerator TriggerCashierPizzaDone()
    {
        // Set before the three-second delay, so callers can see that this routine is already under
        // way.
        pizzaReadyConvoCalled = true;

        yield return new WaitForSeconds(3f);

        DialogueLua.SetVariable(mikeConvoIndexVariable, 9);
        DialogueManager.StartConversation(mikeConvoDataBase);

        LookAtCashier();

        pizzeriaPlayerController.TriggerTalkingSittingCashier();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        state = State.InConversation;

        pizzaConversationDone = true;
        pizzeriaPlayerController.boxFoldingGuy.LookAwayAndDown();
        // Arms the pickup: the next counter arrival in Update hands over the pizza instead of
        // starting the order conversation.
        goGetPizza = true;

        // The cashier stays on its custom layer until ExitCashierConvo or
        // TriggerCashierPizzaBoxConvo restores it.
        cashierLayer.SwitchToCustomLayer();

        chef.convoState = Chef.ConvoState.PizzaServed;
    }

    private IEnumerator DisableDoorColliderAfterTurn()
    {
        yield return new WaitForSeconds(1f);
        doorCollider.SetActive(false);
    }
    #endregion

    #region Mike Phone Interactions
    public void OpenPhone()
    {
        // Shows the phone, blends headRig4 in and switches the right arm rig fully on at once.
        phone.SetActive(true);

        StartCoroutine(RigUtility.UpdateHeadRig(headRig4, 1, 0.5f));
        armRigR.weight = 1;
    }

    public void ClosePhone()
    {
        phone.SetActive(false);
        StartCoroutine(RigUtility.UpdateHeadRig(headRig4, 0, 0.5f));
        armRigR.weight = 0;
        // Closing the phone unlocks the second seated conversation in Clicked.
        sittingConvoCanDo = true;
    }
    #endregion

    #region GetUpFromTable
    public void GetupFromTable()
    {
        // Restores the character's layer, places him at dinerSitDownPoint facing 90 degrees of yaw
        // with the agent on, and after two seconds walks him to the counter, where goGetPizza
        // decides the arrival branch.
        mikeLayer.SwitchToOriginalLayer();

        animator.SetInteger("State", 1);
        navMeshAgent.enabled = true;
        transform.position = dinerSitDownPoint.position;
        transform.localEulerAngles = new Vector3(0, 90, 0);

        LookReset();

        StartCoroutine(WalkToCounterAfterDelay());
    }

    public void GetupFromTableTrashCan()
    {
        Debug.Log("GET UP CALLED, DISABLE OTHER NPC INTERACTIONS");

        // Disables other interactions by switching layers until
        // EnableNPCInteractionAfterGettingKeyFromMike runs. It then swaps the table box and slice
        // for the carried box and walks to the trash can one second later.
        foreach (var layers in objectsToDisableWhenThrowingPizzaBox)
        {
            layers.SwitchToCustomLayer();
        }

        pizzaSlice.SetActive(false);
        pizzaBoxOnTable.SetActive(false);
        pizzaBox.SetActive(true);

        animator.SetInteger("State", 1);
        navMeshAgent.enabled = true;
        armRigPizza.weight = 1;

        transform.position = dinerSitDownPoint.position;
        transform.localEulerAngles = new Vector3(0, 90, 0);

        StartCoroutine(WalkToTrashCanAfterDelay());

        chef.convoState = Chef.ConvoState.PizzaEaten;
    } 

    public void EnableNPCInteractionAfterGettingKeyFromMike()
    {
        Debug.Log("Can talk with other NPCs again");

        foreach (var layers in objectsToDisableWhenThrowingPizzaBox)
        {
            layers.SwitchToOriginalLayer();
        }
    }

    public IEnumerator TriggerCashierPizzaBoxConvo()
    {
        // Polls every frame until the state is Sitting; if the character never sits, the routine
        // never proceeds.
        while (state != State.Sitting)
        {
            Debug.Log("Cashier: Waiting for mike to sit");
            yield return null;
        }

        cashierAllSetConvoStarted = true;

        foreach (var layer in objectsToDisableDuringAllSetConvo)
        {
            layer.SwitchToCustomLayer();
        }

        yield return new WaitForSeconds(1f);

        DialogueLua.SetVariable(mikeConvoIndexVariable, 5);
        DialogueManager.StartConversation(mikeConvoDataBase);

        pizzeriaPlayerController.StartTalking();
        pizzeriaPlayerController.LookHereCashier();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.firstPersonController.enabled = false;
        // From here lookAtPoint follows the player, so any later facing state turns toward the
        // player instead of a diner point.
        lookAtPoint = pizzeriaPlayerController.firstPersonController.transform;

        cashierLayer.SwitchToOriginalLayer();
    }

    public void ExitCashierConvo()
    {
        LookReset();
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.inCoversation = false;

        // Restores the cashier's layer only once the pizza has been handed over.
        if (mikeGotThePizzaInHand)
        {
            cashierLayer.SwitchToOriginalLayer();
        }

        // The blocked interactions are restored only on the first end of the all-set conversation.
        // When the all-set conversation has not started, item controls are re-enabled instead.
        if (cashierAllSetConvoStarted)
        {
            if (cashierAllSetConvoDone == false)
            {
                foreach (var layers in objectsToDisableDuringAllSetConvo)
                {
                    layers.SwitchToOriginalLayer();
                }
            }
            
            cashierAllSetConvoDone = true;
        }
        else
        {
            pizzerriaUIManager.EnableControlTextAndItemUse();
        }

        // Holding a soda also re-enables item controls, even after the all-set conversation.
        if (pizzeriaPlayerController.currentHoldingObject is SodaPickable)
        {
            pizzerriaUIManager.EnableControlTextAndItemUse();
        }
    }

    /// <summary>
    /// Plays index 14. Setting InOrderConversation with lookAtPoint on the player makes Update turn
    /// toward the player at speed 5 for the whole conversation.
    /// </summary>
    public void TriggerKeyConversation()
    {
        DialogueLua.SetVariable(mikeConvoIndexVariable, 14);
        DialogueManager.StartConversation(mikeConvoDataBase);

        navMeshAgent.isStopped = true;
        LookAtPlayer();
        pizzeriaPlayerController.StartTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.lookHere = playerLookHere;
        pizzeriaPlayerController.firstPersonController.enabled = false;
        lookAtPoint = pizzeriaPlayerController.firstPersonController.transform;
        state = State.InOrderConversation;
        animator.SetInteger("State", 1);
    }

    /// <summary>
    /// Same placement as GetOut, but without the door sound or the half-second delay, and the walk
    /// to the door starts at once.
    /// </summary>
    public void TestingModeStartOutsideAwake()
    {
        transform.parent = null;
        transform.position = outsideTruck.transform.position;
        animator.SetInteger("State", 1);
        navMeshAgent.enabled = true;
        animator.speed = 1;
        SetDestination(dinerWaitPoint);
        state = State.Walking;
        lookAtPoint = dinerWaitLookPoint;
    }
    #endregion

    #region Get out of Diner and back into truck
    /// <summary>
    /// Enables and restarts the agent before setting the destination; Update's GoBackToCar branch
    /// handles the arrival.
    /// </summary>
    public void GoBackToCar()
    {
        state = State.GoBackToCar;
        navMeshAgent.enabled = true;
        navMeshAgent.isStopped = false;
        go = true;
        moving = true;
        SetDestination(outsideCarWaitingPoint);
    }

    public void SitInCar()
    {
        StartCoroutine(SitInCarRoutine());
    }

    /// <summary>
    /// Restores the player's controller and camera and lowers the head rigs, but does not change
    /// state.
    /// </summary>
    public void ExitCarEndConvo()
    {
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.inCoversation = false;

        LookReset();
    }

    #endregion

    /// <summary>
    /// Sets a raw layer index on this GameObject; SitDownRoutine passes 1 and 0.
    /// </summary>
    public void SetLayer(int i)
    {
        gameObject.layer = i;
    }

    /// <summary>
    /// Three-argument calls bind to the overload above, because C# prefers a candidate that needs
    /// no default arguments. If the animator was off, this overload turns it on for the blend and
    /// leaves it on. With disableAnim and an animator that was on, it disables the animator after
    /// the blend and captures the bone poses that IdleMovement jitters around.
    /// </summary>
    private IEnumerator _UpdateHeadRig(Rig head, float weight, float duration, bool disableAnim = false)
    {
        bool animatorWasOn = true;

        if (animator.enabled == false)
        {
            animator.enabled = true;
            animatorWasOn = false;
            applyHeadMovement = false;
        }

        float timer = 0f;
        float initialWeight = head.weight;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            float newWeight = Mathf.Lerp(initialWeight, weight, timer / duration);
            head.weight = newWeight;

            yield return null;
        }

        head.weight = weight;

        if (disableAnim)
        {
            if (animatorWasOn)
            {
                animator.enabled = false;
                applyHeadMovement = true;
                refAngleHead = headPosition.localEulerAngles;
                refAngleArm1 = arm1.localEulerAngles;
                refAngleArm2 = arm2.localEulerAngles;
            }
        }
    }

    #region idle movements when customer in seat

    public void IdleMovement()
    {
        // Head offsets are added to the current angles, so they accumulate frame by frame and are
        // held in range only by the clamps.
        float distortionHeadX = amplitudeHeadX * (Mathf.PerlinNoise(Time.time * frequencyHeadX, 1f) - 0.5f);
        // Y and Z read the same noise coordinates; with equal frequencies they receive equal
        // samples.
        float distortionHeadY = amplitudeHeadY * (Mathf.PerlinNoise(1f, Time.time * frequencyHeadY) - 0.5f);
        float distortionHeadZ = amplitudeHeadZ * (Mathf.PerlinNoise(1f, Time.time * frequencyHeadZ) - 0.5f);

        Vector3 newAngleHead = headPosition.localEulerAngles + new Vector3(distortionHeadX, distortionHeadY, distortionHeadZ);

        newAngleHead.x = Mathf.Clamp(newAngleHead.x, refAngleHead.x - clampX, refAngleHead.x + clampX);
        newAngleHead.y = Mathf.Clamp(newAngleHead.y, refAngleHead.y - clampY, refAngleHead.y + clampY);
        newAngleHead.z = Mathf.Clamp(newAngleHead.z, refAngleHead.z - clampZ, refAngleHead.z + clampZ);

        headPosition.localRotation = Quaternion.Euler(newAngleHead);

        // Arm offsets are not accumulated: each frame the angle is the reference pose plus a fresh
        // offset.
        float distortionArmX = amplitudeArmX * (Mathf.PerlinNoise(Time.time * frequencyArmX, 1f) - 0.5f);
        float distortionArm1Y = amplitudeArmY * (Mathf.PerlinNoise(1f, Time.time * frequencyArmY) - 0.5f);
        // Z uses amplitudeArmY, frequencyArmY and the same noise coordinates as Y, so the Y and Z
        // arm offsets match.
        float distortionArmZ = amplitudeArmY * (Mathf.PerlinNoise(1f, Time.time * frequencyArmY) - 0.5f);

        Vector3 newAngleArm1 = new Vector3(refAngleArm1.x + distortionArmX, refAngleArm1.y + distortionArm1Y, refAngleArm1.z + distortionArmZ);

        arm1.localRotation = Quaternion.Euler(newAngleArm1.x, newAngleArm1.y, newAngleArm1.z);

        // The second arm gets the same three offsets, applied to its own reference pose.
        newAngleArm1 = new Vector3(refAngleArm2.x + distortionArmX, refAngleArm2.y + distortionArm1Y, refAngleArm2.z + distortionArmZ);


        arm2.localRotation = Quaternion.Euler(newAngleArm1.x, newAngleArm1.y, newAngleArm1.z);

    }
    #endregion

    #region IEnumerators
    private IEnumerator WalkToDinerDoorAfterDelay()
    {
        yield return new WaitForSeconds(0.5f);
        SetDestination(dinerWaitPoint);
        state = State.Walking;
        lookAtPoint = dinerWaitLookPoint;
    }

    /// <summary>
    /// The 1.2-second delay runs before the arm rig and headRig2 fade in over one second and the
    /// door wait begins.
    /// </summary>
    private IEnumerator OpenDoorRoutine()
    {
        yield return new WaitForSeconds(1.2f);
        StartCoroutine(_UpdateHeadRig(armRig, 1, 1));
        StartCoroutine(_UpdateHeadRig(headRig2, 1, 1));
        StartCoroutine(WaitingAtDoor());
    }

    private IEnumerator WalkToOrderPointAfterDelay()
    {
        yield return new WaitForSeconds(0.3f);
        SetDestination(dinerOrderWaitPoint);
        state = State.Walking;
        lookAtPoint = dinerOrderWaitLookAtPoint;
    }

    /// <summary>
    /// GoSitDown's delay: walking starts one second after the call, with dinerSitDownLookAt
    /// selecting the seating branch on arrival.
    /// </summary>
    private IEnumerator GoSitDownRoutine()
    {
        yield return new WaitForSeconds(1f);
        SetDestination(dinerSitDownPoint);
        state = State.Walking;
        lookAtPoint = dinerSitDownLookAt;
    }

    private IEnumerator SitDownRoutine()
    {
        // Animator state 1 for one second before seating. The agent is disabled before the
        // character is placed on the seat, and the placement waits until the end of the frame.
        animator.SetInteger("State", 1);
      
        yield return new WaitForSeconds(1f);
        state = State.Sitting;
        navMeshAgent.enabled = false;
        animator.SetInteger("State", 3);
        mikeLayer.SwitchToOriginalLayer();

        yield return new WaitForEndOfFrame();

        transform.position = sitDownTransform.position;
        // Sets the world rotation to zero, so the seated facing comes from the scene, not from the
        // walk.
        transform.eulerAngles = new Vector3(0, 0, 0);

        // When the player is not seated, the head turns to the standing player.
        if (pizzeriaGameManager.currentPlayerState != PizzeriaGameManager.PlayerState.Sitting)
        {
            LookAtPlayer();
        }

        // The ten-second sit-down conversation is attempted at most once, and only while
        // firstConvoComplete is false. If the player is seated or consuming at that moment it is
        // skipped, but still marked as triggered.
        if (sittingDownConvoTriggered == false && firstConvoComplete == false)
        {
            yield return new WaitForSeconds(10f);

            if (pizzeriaGameManager.currentPlayerState != PizzeriaGameManager.PlayerState.Sitting && 
                pizzeriaGameManager.currentPlayerState != PizzeriaGameManager.PlayerState.Consuming)
            {
                TriggerconversationSitDown();
            }

            sittingDownConvoTriggered = true;
        }

        if (pizzeriaGameManager.currentPlayerState != PizzeriaGameManager.PlayerState.Sitting)
        {
            SetLayer(1);
        }
       

        // With the pizza in hand, the eating animation and slice start; while the player still has
        // no pizza the layer goes back to 0.
        if (pizzaInHand)
        {
            animator.SetInteger("State", 4);
            pizzaSlice.SetActive(true);
            eatingPizza = true;

            Debug.Log("Pizza in Hand");

            if (pizzeriaGameManager.playerGotPizza == false)
            {
                Debug.Log("Pizza in Hand 2");

                SetLayer(0);
            }
        }
    }

    private IEnumerator SitDownConversationRoutine()
    {
        // Only the first open conversation found in this order is stopped and exited. The
        // end-of-frame wait lets that exit run before index 6 starts.
        if(pizzeriaPlayerController.currentPizzeriaNPC != null)
        {
            DialogueManager.StopConversation();
            pizzeriaPlayerController.currentPizzeriaNPC.ExitConversation();
        }
        else if(pizzeriaGameManager.chef.inConversation)
        {
            DialogueManager.StopConversation();
            pizzeriaGameManager.chef.ExitConversationStanding();
        }
        else if (pizzeriaGameManager.hobo.inConversation)
        {
            DialogueManager.StopConversation();
            pizzeriaGameManager.hobo.ExitConversationStanding();
        }
        else if (pizzeriaGameManager.hiker.inConversation)
        {
            DialogueManager.StopConversation();
            pizzeriaGameManager.hiker.ExitConversationStanding();
        }
        else if (pizzeriaPlayerController.boxFoldingGuy.inConversation)
        {
            DialogueManager.StopConversation();
            pizzeriaPlayerController.boxFoldingGuy.ExitConversation();
        }

        yield return new WaitForEndOfFrame();

        pizzerriaUIManager.DisableControlTextAndItemUse(true);

        DialogueLua.SetVariable(mikeConvoIndexVariable, 6);
        DialogueManager.StartConversation(mikeConvoDataBase);

        LookAtPlayer();

        pizzeriaPlayerController.StartTalking();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.lookHere = playerLookHere;
        pizzeriaPlayerController.firstPersonController.enabled = false;
        state = State.InConversation;
    }

    private IEnumerator HikerConversationRoutine()
    {
        yield return new WaitForSeconds(5f);

        while (pizzeriaGameManager.currentPlayerState == PizzeriaGameManager.PlayerState.TalkingSitting || pizzeriaGameManager.currentPlayerState == PizzeriaGameManager.PlayerState.Consuming)
        {
            yield return null;
        }

        // The hiker answer is read from the Lua variable YesToHiker: 1 gives seated case 5 (index
        // 12), any other value gives case 6 (index 13).
        if (DialogueLua.GetVariable("YesToHiker").asInt == 1)
        {
            PlayerTalkToMikeSitting(5);
        }
        else
        {
            PlayerTalkToMikeSitting(6);
        }

        // Set after the conversation starts, so the EndConvesationSitting that closes it can
        // resume eating.
        continueEatingPizza = true;
    }

    private IEnumerator WalkToCounterAfterDelay()
    {
        // Two-second pause after getting up before walking to the counter.
        yield return new WaitForSeconds(2f);
        SetDestination(dinerOrderWaitPoint);
        state = State.Walking;
        lookAtPoint = dinerOrderWaitLookAtPoint;
    }

    private IEnumerator WalkToTrashCanAfterDelay()
    {
        yield return new WaitForSeconds(1f);
        SetDestination(dinerTrashWaitPoint);
        state = State.Walking;
        lookAtPoint = dinerTrashWaitLookAtPoint;
    }

    private IEnumerator SitInCarRoutine()
    {
        // Animator state 1 for one second. Then the door sound plays, the collider and agent are
        // disabled, the animator goes to state 5 and, at the end of the frame, the character is
        // parented to the truck at zero local position and rotation.
        animator.SetInteger("State", 1);
        
        yield return new WaitForSeconds(1f);
        doorAS.Play();
        capsuleCollider.enabled = false;
        navMeshAgent.enabled = false;
        animator.SetInteger("State", 5);
        
        yield return new WaitForEndOfFrame();

        transform.parent = mikeTruckParent;
        transform.localEulerAngles = Vector3.zero;
        transform.localPosition = Vector3.zero;
        state = State.WaitingInCar;

        // After ten seconds in the car, CarConversationRoutine plays index 17 with the player view
        // on the character.
        StartCoroutine(CarConversationRoutine());
        LookAtPlayer();
    }

    private IEnumerator CarConversationRoutine()
    {
        yield return new WaitForSeconds(10f);

        DialogueLua.SetVariable(mikeConvoIndexVariable, 17);
        DialogueManager.StartConversation(mikeConvoDataBase);

        pizzeriaPlayerController.StartTalking();
        pizzeriaPlayerController.LookHereMike();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.firstPersonController.enabled = false;

        LookAtPlayer();
    }

    #endregion
}
