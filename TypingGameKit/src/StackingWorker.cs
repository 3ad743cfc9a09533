/*
 * Drives a NavMesh worker through a timed stacking run: walk to the pickup point, play a pickup,
 * then carry a folded stack to the drop point. StartStackingSequence takes the stack and starts
 * PlayStackingSequence, which steps a small state machine on fixed waits rather than on arrival.
 * ChangeState updates the worker animator and runs the handler for each state, and the handlers
 * steer the agent and the stack parent's animator. Update watches for arrival at the pickup point
 * so the worker can turn toward its look-at point. The operating flag keeps one run active at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class StackingWorker : MonoBehaviour
{
    /// <summary>
    /// Enum values are sent to the animators as integers: WaitIdle 0, WalkToPickUpArea 1,
    /// PickupFoldedBoxes 2, TransferFoldedBoxes 3.
    /// </summary>
    public enum State
    {
        WaitIdle,
        WalkToPickUpArea,
        PickupFoldedBoxes,
        TransferFoldedBoxes,
    }
    [SerializeField]
    private State currentState;
    public State CurrentState { get => currentState; }
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private NavMeshAgent navMeshAgent;

    [Header("Points")]
    [SerializeField]
    private Transform dropPoint;
    [SerializeField]
    private Transform pickupPoint;
    [SerializeField]
    private Transform pickupLookAt;
    [SerializeField]
    private Transform dropLookAt;

    [Header("Durations")]
    [SerializeField]
    private float pickAnimationLength = 6.1f;
    [SerializeField,Tooltip("Time it takes to rotate when near destination")]
    private float agentRotateSeconds = 1f;
    [SerializeField, Tooltip("Within this range agent will rotate")]
    private float rotationRange = 2f;
    [SerializeField]
    private float rotationSeconds = 2f;

    [Header("Folded Stack Parent")]
    [SerializeField]
    private Animator stackParentAnimator;

    private GameObject currentFoldedStack;
    [SerializeField]
    private GameObject testingStack;
    private int stateParam;
    private int stackStateParam;
    private float currentAnimLength;
    private bool operating = false;
    private Vector3 lookAt;
    private Vector3 navTarget;
    private bool moving = false;
    private bool rotating = false;
    private Vector3 stackParentOriginalPos;
    private Quaternion stackParentOriginalRot;
    private string upperBodyLayerName = "Upper Body";
    private int upperBodyLayerIndex = 1;

    void Start()
    {
        stackParentOriginalPos = stackParentAnimator.transform.position;
        stackParentOriginalRot = stackParentAnimator.transform.rotation;

        stateParam = Animator.StringToHash("state");
        stackStateParam = Animator.StringToHash("state");
        upperBodyLayerIndex = animator.GetLayerIndex(upperBodyLayerName);
        ChangeState(State.WaitIdle);
    }

    private void Update()
    {
        // Arrival means being within 0.1 units of the stored nav target. FaceTargetOnReach
        // switches to WaitIdle before its first yield, so this fires once per walk, and the
        // rotating flag blocks duplicates.
        if (CurrentState == State.WalkToPickUpArea && Vector3.Distance(navTarget,transform.position)<= 0.1f)
        {
            // Be rotated to dock view.
            if (moving)
            {
                moving = false;
            }
            StartCoroutine(FaceTargetOnReach(lookAt));

        }
    }
    public void StartStackingSequence(GameObject foldedStack)
    {
        // A second call while a run is in progress is ignored, and the current stack is left
        // untouched.
        if (operating)
        {
            return;
        }

        currentFoldedStack = foldedStack;

        stackParentAnimator.SetInteger(stackStateParam, 0);
        // As a child of the stack parent, the stack follows that object's animated transform
        // during pickup.
        currentFoldedStack.transform.SetParent(stackParentAnimator.transform);

        StartCoroutine(PlayStackingSequence());
    }

    private IEnumerator PlayStackingSequence()
    {
        if (operating)
        {
            yield break;
        }
        operating = true;

        ChangeState(State.WalkToPickUpArea);
        // Fixed timings: 12 s to walk, the pickup length (6.1 s by default), then 10 s to carry.
        // If the agent is slower, the next state starts anyway.
        yield return new WaitForSeconds(12);
        ChangeState(State.PickupFoldedBoxes);
        yield return new WaitForSeconds(currentAnimLength);
        ChangeState(State.TransferFoldedBoxes);
        yield return new WaitForSeconds(10);
        // The carried stack is hidden and the stack parent returns to the pose saved in Start,
        // ready for the next stack.
        currentFoldedStack.gameObject.SetActive(false);
        stackParentAnimator.SetInteger(stackStateParam, 0);
        stackParentAnimator.transform.position = stackParentOriginalPos;
        stackParentAnimator.transform.rotation = stackParentOriginalRot;
        ResetWorkerOnReachingKitchen();

        operating = false;
    }


    #region StateMachine Methods

    private void ChangeState(State newState)
    {
        currentState = newState;
        int stateValue = (int)newState;
        // Writes the state to the "State" parameter. Each handler below writes it again through
        // stateParam, the hash of "state".
        this.animator.SetInteger("State", stateValue);

        switch (newState)
        {
            case State.WaitIdle:
                WaitIdle();
                break;
            case State.WalkToPickUpArea:
                WalkToPickupArea();
                break;
            case State.PickupFoldedBoxes:
                PickupFoldedBoxes();
                break;
            case State.TransferFoldedBoxes:
                TransferFoldedBoxes();
                break;
            default:
                break;
        }
    }

    private void WaitIdle()
    {
        // Stops the agent without clearing its path and resets the stack parent animator to 0.
        navMeshAgent.isStopped = true;
        this.animator.SetInteger(stateParam, (int)State.WaitIdle);
        stackParentAnimator.SetInteger(stackStateParam, 0);
    }
    private void WalkToPickupArea()
    {
        this.animator.SetInteger(stateParam, (int)State.WalkToPickUpArea);
        SetDestination(pickupPoint, pickupLookAt);
    }

    private void PickupFoldedBoxes()
    {
        navMeshAgent.isStopped = true;
        currentAnimLength = pickAnimationLength;
        this.animator.SetInteger(stateParam, (int)State.PickupFoldedBoxes);
        // Switches the stack parent animator to state 1 while the agent stays stopped.
        stackParentAnimator.SetInteger(stackStateParam, 1);
    }

    private void TransferFoldedBoxes()
    {
        // From here the stack is a child of the worker, so it travels with the agent to the drop
        // point.
        currentFoldedStack.transform.SetParent(transform);


        this.animator.SetInteger(stateParam, (int)State.TransferFoldedBoxes);
        // Full weight on the upper body layer during the carry; ResetWorkerOnReachingKitchen sets
        // it back to 0.
        animator.SetLayerWeight(upperBodyLayerIndex, 1);
        SetDestination(dropPoint, dropLookAt);
    }

    private void ResetWorkerOnReachingKitchen()
    {
        // Release upper body layer.
        animator.SetLayerWeight(upperBodyLayerIndex, 0);
        ChangeState(State.WaitIdle);
        navMeshAgent.updateRotation = false;

        Vector3 direction = pickupLookAt.position - transform.position;
        direction.y = 0;
        Quaternion lookRotation = Quaternion.LookRotation(direction);
        transform.rotation = lookRotation;

        navMeshAgent.updateRotation = true;
    }
    #endregion

    #region Utility Methods

    private void SetDestination(Transform target, Transform lookAtTransform)
    {
        // moving, lookAt and navTarget are read by Update and FaceTargetOnReach once the agent
        // arrives.
        moving = true;
        navMeshAgent.isStopped = false;
        lookAt = lookAtTransform.position;
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
    }

    private IEnumerator FaceTargetOnReach(Vector3 destination)
    {
        if (rotating)
        {
            yield break;
        }
        rotating = true;
        if(CurrentState == State.WalkToPickUpArea)
        {
            ChangeState(State.WaitIdle);
        }
        navMeshAgent.updateRotation = false;

        Vector3 lookDir = (destination - transform.position);
        // Setting y to zero keeps the worker upright, so it turns only around the vertical axis.
        lookDir.y = 0;
        Quaternion lookRotation = Quaternion.LookRotation(lookDir);
        float timer = 0;

        while (timer < agentRotateSeconds)
        {
            // Slerp from the current rotation with a growing fraction, so each frame closes more
            // of the remaining angle. The snap after the loop covers the last step.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, timer / agentRotateSeconds);
            timer += Time.deltaTime;
            yield return null;
        }
        transform.rotation = lookRotation;

        navMeshAgent.updateRotation = true;
        rotating = false;
    }
    #endregion
}
