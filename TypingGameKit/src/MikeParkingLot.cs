/*
 * Drives a character in a parking-lot scene through a small state machine: sitting in a truck,
 * walking to a waiting point, waiting, talking with the player, hugging, and walking back to sit
 * in the truck. Update branches on the State field each frame, turning the character and switching
 * state when the NavMeshAgent gets within 0.1 units of navTarget. Three entry points start the
 * "Mike Parking Lot" dialogue with MikeParkingConversation set to 0, 1 or 2, and each freezes the
 * first-person controller and sets InConversation. ExitCar unparents the character and enables the
 * agent before walking; SitInCarSequence reverses this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using PixelCrushers.DialogueSystem;
using UnityEngine.Animations.Rigging;

/// <summary>
/// Implementing Iinteractable lets player clicks reach Clicked, and the explicit gameObject
/// property exposes this component's GameObject.
/// </summary>
public class MikeParkingLot : MonoBehaviour, Iinteractable
{
    private NavMeshAgent navMeshAgent;
    public Animator animator;

    public Rig headRigPlayer;
    public Transform playerLookHere;

    [Header("Script References")]
    [SerializeField] private ParkingLotUIManager parkingLotUIManager;
    [SerializeField] private ParkingLotPlayerController parkingLotPlayerController;
    [SerializeField] private Transform playerTransform;
    [SerializeField] private ParkingLotManager parkingLotManager;
    [SerializeField] private ParkingLotGameManager parkingLotGameManager;

    private bool go;
    /// <summary>
    /// Set true by GoBackToCar and false when either walking branch in Update arrives.
    /// </summary>
    public bool moving;
    /// <summary>
    /// Holds a point one unit along the destination transform's forward, written by SetDestination
    /// and faced once on arrival.
    /// </summary>
    private Vector3 lookPos;
    /// <summary>
    /// Exact destination position; Update compares it with the character's position to detect
    /// arrival.
    /// </summary>
    private Vector3 navTarget;

    public AudioSource footsteps;
    public Camera mainCamera;
    public Transform outsideCarWaitingPointStart;
    public Transform outsideCarWaitingPoint;

    public State state;
    /// <summary>
    /// Once true, coming near no longer starts a conversation, and Clicked starts the follow-up
    /// conversation instead.
    /// </summary>
    public bool firstConvoDone;
    [SerializeField] private float firstConvoRange = 2f;

    public Suitcase suitcase;

    public MikeTruckInParking truck;
    public Transform mikeTruckParent;

    public CapsuleCollider capsuleCollider;
    private Vector3 localStartPosition;
    private Vector3 localStartRotation;

    public int maxAnimations = 2;

    public ParkingLotTruckDoor parkingLotTruckDoor;

    public Transform outsideLookAt;
    public Transform insideLookAt;
    public AudioSource doorAS;

    [Header("New variables")]
    [SerializeField] private AntiBagTruckToggle antiBagTruckToggle;
    [SerializeField] private GameObject bagInsideTruckTrigger;
    [SerializeField] private GameObject antiPlayerPushCapsule;
    [SerializeField] private SwitchObjectLayer mikeLayerSwitcher;

    /// <summary>
    /// The layer switch here is undone by ExitConversation. The capsule and bag trigger start
    /// disabled and are enabled later by ExitCar and ExitConversation.
    /// </summary>
    public void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        localStartPosition = transform.localPosition;
        localStartRotation = transform.localEulerAngles;
        mikeLayerSwitcher.SwitchToCustomLayer();

        antiPlayerPushCapsule.SetActive(false);
        bagInsideTruckTrigger.SetActive(false);
    }

    public void Update()
    {
        if (state == State.InCar)
        {
            // Both flags are one-shot requests: each starts the head-rig blend once, then is
            // cleared so it doesn't restart every frame.
            if(lookAtPlayerDuringArrivalInCar)
            {
                StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 1, 1));
                lookAtPlayerDuringArrivalInCar = false;
            }

            if (lookAtPlayerAfterSittingBack)
            {
                StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 1, 1));
                lookAtPlayerAfterSittingBack = false;
            }
        }
        else if (state == State.Walking)
        {
            FaceTarget(outsideLookAt.position);

            // The check uses full 3D distance, so the character must come within 0.1 units of the
            // target's height as well, or this branch never completes.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                // FaceTarget turns only a fraction of the way per call and the state changes right
                // after, so this is one small turn, about 5% at 60 fps.
                FaceTarget(lookPos);

                moving = false;

                Reached();

                go = false;

                state = State.WaitingOutside;
            }
        }

        else if (state == State.WaitingOutside)
        {
            if (parkingLotManager.talkingToStranger)
            {
                // Written every frame while the manager reports talking to the stranger; nothing
                // here sets it back to false.
                DialogueLua.SetVariable("SawWithStranger", true);
            }

            if (!firstConvoDone)
            {
                if (Vector3.Distance(playerTransform.position, transform.position) < firstConvoRange)
                {
                    TriggerFirstConversation();
                }
            }

            else
            {
                Vector3 toTarget = playerTransform.position - transform.position;

                // Flattening the vector makes the angle horizontal only, so height differences
                // can't push it past 32 degrees.
                toTarget.y = 0;

                float angle = Vector3.Angle(transform.forward, toTarget);

                // LookAtPlayer stops all coroutines on this component, so while the angle stays
                // above 32 degrees the head-rig blend restarts each frame.
                if (angle > 32)
                {
                    FaceTarget(playerTransform.position);

                    LookAtPlayer();
                }
            }
        }

        else if (state == State.GoBackToCar)
        {
            FaceTarget(insideLookAt.position);

            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                FaceTarget(lookPos);

                moving = false;

                SitInCar();

                go = false;

                state = State.InCar;
            }
        }

        else if (state == State.InConversation)
        {
            // Keeps turning toward the first-person controller for the whole dialogue, a step of 3
            // × deltaTime per frame.
            FaceTarget(parkingLotPlayerController.firstPersonController.transform.position);
        }
    }

    /// <summary>
    /// Acts only while waiting outside after the first talk, and does nothing while the phone UI is
    /// paused; the removedFromHand callback is not used.
    /// </summary>
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (parkingLotUIManager.phoneUI.isPaused) { return; }

        if (state == State.WaitingOutside && firstConvoDone)
        {
            SubTextManager.GetInstance().HideSubText();

            DialogueLua.SetVariable("MikeParkingConversation", 0);

            DialogueManager.StartConversation("Mike Parking Lot");

            navMeshAgent.isStopped = true;

            LookAtPlayer();

            parkingLotManager.StartTalking();

            parkingLotUIManager.phoneUI.allowPhone = false;

            parkingLotUIManager.dialogueCamera.SetActive(true);

            parkingLotUIManager.inCoversation = true;

            parkingLotUIManager.DisableControlTextAndItemUse( true);

            parkingLotPlayerController.lookAt = playerLookHere;

            parkingLotPlayerController.firstPersonController.enabled = false;

            state = State.InConversation;

            animator.SetInteger("State", 1);
        }
    }

    /// <summary>
    /// Update calls this every frame the player is within range; setting firstConvoDone before
    /// starting the dialogue makes it run once.
    /// </summary>
    private void TriggerFirstConversation()
    {
        if (parkingLotUIManager.phoneUI.isPaused || firstConvoDone) { return; }

        if (state == State.WaitingOutside && !firstConvoDone)
        {
            // A held object means the bag hasn't been delivered, so it's thrown down beside the
            // character before the talk starts.
            if(parkingLotPlayerController.currentHoldingObject != null)
            {
                // The player is still holding the bag, so drop it next to him.
                suitcase.ThrowBagNextToMike();
            }

            SubTextManager.GetInstance().HideSubText();

            firstConvoDone = true;

            DialogueLua.SetVariable("MikeParkingConversation", 1);

            DialogueManager.StartConversation("Mike Parking Lot");

            navMeshAgent.isStopped = true;

            LookAtPlayer();

            parkingLotManager.StartTalking();

            parkingLotUIManager.phoneUI.allowPhone = false;

            parkingLotUIManager.dialogueCamera.SetActive(true);

            parkingLotUIManager.inCoversation = true;

            parkingLotUIManager.DisableControlTextAndItemUse(true);

            parkingLotPlayerController.lookAt = playerLookHere;

            parkingLotPlayerController.firstPersonController.enabled = false;

            state = State.InConversation;

            animator.SetInteger("State", 1);
        }
    }

    public void ExitConversation()
    {
        // After a hug the head-rig weight is left as it is, so the character keeps looking at the
        // player.
        if (!hugConversationDone)
        {
            LookReset();
        }

        parkingLotPlayerController.firstPersonController.enabled = true;

        parkingLotManager.EndTalking();

        parkingLotUIManager.dialogueCamera.SetActive(false);

        parkingLotUIManager.inCoversation = false;

        parkingLotUIManager.EnableControlTextAndItemUse();

        parkingLotUIManager.phoneUI.allowPhone = true;

        state = State.WaitingOutside;

        // Ending a conversation enables the truck's back door and the bag trigger, which lets the
        // bag be placed and leads to Triggerconversation2.
        antiBagTruckToggle.DisableAntiColliderAndEnableBackDoor();
        bagInsideTruckTrigger.SetActive(true);

        mikeLayerSwitcher.SwitchToOriginalLayer();
    }

    /// <summary>
    /// Hands over to GoBackToCar, so the state becomes GoBackToCar instead of WaitingOutside.
    /// </summary>
    public void ExitConversationAndGoToTruck()
    {
        LookReset();

        parkingLotPlayerController.firstPersonController.enabled = true;

        parkingLotManager.EndTalking();

        parkingLotUIManager.dialogueCamera.SetActive(false);

        parkingLotUIManager.inCoversation = false;

        parkingLotUIManager.phoneUI.allowPhone = true;

        GoBackToCar();
    }

    public void Triggerconversation2()
    {
        // Unlike the other entry points, a paused phone is closed here instead of aborting the
        // conversation.
        if (parkingLotUIManager.phoneUI.isPaused) 
        {
            parkingLotUIManager.phoneUI.ClosePhone();
        }

        parkingLotTruckDoor.bagPlaced = true;

        DialogueLua.SetVariable("MikeParkingConversation", 2);

        DialogueManager.StartConversation("Mike Parking Lot");

        navMeshAgent.isStopped = true;

        LookAtPlayer();

        parkingLotManager.StartTalking();

        parkingLotUIManager.dialogueCamera.SetActive(true);

        parkingLotUIManager.inCoversation = true;

        parkingLotPlayerController.lookAt = playerLookHere;

        parkingLotPlayerController.firstPersonController.enabled = false;

        state = State.InConversation;

        animator.SetInteger("State", 1);
    }

    private void LookAtPlayer()
    {
        // Stopping every coroutine cancels any running head-rig blend, but also a running
        // SitInCarSequence, before the new blend starts.
        StopAllCoroutines();
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 1, 1));
    }

    private void LookReset()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 0, 1));
    }

    public void Reached()
    {
        animator.SetInteger("State", 1);
    }

    /// <summary>
    /// Slerp covers 3 × deltaTime of the remaining turn per call, e.g. 0.05 at 60 fps, so repeated
    /// calls ease toward the target.
    /// </summary>
    private void FaceTarget(Vector3 destination)
    {
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 3f * Time.deltaTime);
    }

    private void SetDestination(Transform target)
    {
        // Looking one unit along the target's forward on arrival makes the character take on the
        // target's facing.
        lookPos = target.position + target.forward;

        animator.SetInteger("State", 0);

        navTarget = target.position;

        navMeshAgent.SetDestination(navTarget);
    }

    public void ExitCar()
    {
        
        // The capsule is on while the character is out of the truck and is disabled again by
        // SitInCarSequence.
        antiPlayerPushCapsule.SetActive(true);

        // This is for when you press X when you get in the truck.
        lookAtPlayerDuringArrivalInCar = false;

        // Unparenting first stops the truck's movement from carrying the character, and the
        // teleport happens before the agent is enabled.
        transform.parent = null;

        animator.SetInteger("State", 1);

        transform.position = outsideCarWaitingPointStart.transform.position;

        state = State.Walking;

        navMeshAgent.enabled = true;

        // Play, Stop, Play restarts the door clip from the beginning even if it was already
        // playing.
        doorAS.Play();
        doorAS.Stop();
        doorAS.Play();

        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 1, 1));

        SetDestination(outsideCarWaitingPoint);
    }

    public void GoBackToCar()
    {
        state = State.GoBackToCar;

        navMeshAgent.enabled = true;

        // Undoes the isStopped set by the conversation entry points so the agent moves again.
        navMeshAgent.isStopped = false;

        go = true;

        moving = true;

        // Returns to the same start point ExitCar placed the character at, so arrival leads into
        // SitInCar.
        SetDestination(outsideCarWaitingPointStart);
    }

    public void SitInCar()
    {
        StartCoroutine(SitInCarSequence());
    }

    /// <summary>
    /// Waits a second, then turns off the collider and agent so nothing pushes or drives the
    /// transform. After one end-of-frame wait it parents to mikeTruckParent at zero local pose and
    /// asks Update to restart the head look.
    /// </summary>
    IEnumerator SitInCarSequence()
    {
        animator.SetInteger("State", 1);

        yield return new WaitForSeconds(1f);

        doorAS.Play();

        capsuleCollider.enabled = false;

        navMeshAgent.enabled = false;

        antiPlayerPushCapsule.SetActive(false);

        animator.SetInteger("State", 2);

        yield return new WaitForEndOfFrame();

        transform.parent = mikeTruckParent;
        transform.localEulerAngles = Vector3.zero;
        transform.localPosition = Vector3.zero;

        lookAtPlayerAfterSittingBack = true;
    }

    /// <summary>
    /// Set by HugPlayer and never cleared, so every later ExitConversation keeps the head rig on
    /// the player.
    /// </summary>
    private bool hugConversationDone;
    /// <summary>
    /// The caller must start this coroutine. Update has no HuggingPlayer branch, so the character
    /// doesn't turn during the hug; afterwards it returns to InConversation.
    /// </summary>
    public IEnumerator HugPlayer(float seconds)
    {
        hugConversationDone = true;

        state = State.HuggingPlayer;

        animator.SetInteger("State", 4);

        yield return new WaitForSeconds(seconds);

        state = State.InConversation;

        animator.SetInteger("State", 1);
    }

    public enum State
    {
        InCar, 
        WaitingOutside, 
        InConversation, 
        Walking, 
        GoBackToCar,
        HuggingPlayer
    }

    /// <summary>
    /// Cleared by ExitCar so a pending look request from arrival doesn't fire after leaving the
    /// truck.
    /// </summary>
    public bool lookAtPlayerDuringArrivalInCar;
    bool lookAtPlayerAfterSittingBack;

    GameObject Iinteractable.gameObject
    {
        get { return this.gameObject; }
    }
}
