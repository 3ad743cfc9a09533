/*
 * Drives a character that idles, then after delayBeforeWalk seconds walks on the NavMesh to
 * walkToPoint and, once within 0.2 units of it, switches to a phone idle facing the point's
 * rotation. Start turns the agent off and launches the delayed coroutine; Update watches the
 * Walking state for arrival.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class WalkingCopController : MonoBehaviour
{

    private enum State { LookingIdle, Walking, TalkingIdle, TextingIdle }
    
    [SerializeField] private NavMeshAgent navmeshAgent;
    [SerializeField] private Animator animator;
    [SerializeField] private Transform walkToPoint;
    [SerializeField] private float delayBetweenAnimationTransitions;
    [SerializeField] private float delayBeforeWalk = 9f;
    
    [SerializeField] private string walkingAnimString;
    [SerializeField] private string idlePhoneAnimString;
    [SerializeField] private string textingAnimString;

    private Transform targetPoint;
    private State currentState;

    void Start()
    {
        // The agent stays off until the delay ends, so it does not move the character before the
        // walk starts.
        navmeshAgent.enabled = false;
        StartCoroutine(StartWalkingToWalkPointAfterTime());
        currentState = State.LookingIdle;
    }

    private void Update()
    {
        // Distance is measured to walkToPoint in world units, and the test only runs while the
        // state is Walking, which the coroutine sets.
        if (currentState == State.Walking && Vector3.Distance(transform.position, walkToPoint.position) < 0.2f)
        {
            StopWalking();
        }
    }

    private IEnumerator StartWalkingToWalkPointAfterTime()
    {
        yield return new WaitForSeconds(delayBeforeWalk);
        currentState = State.Walking;
        navmeshAgent.enabled = true;
        animator.CrossFade(walkingAnimString, delayBetweenAnimationTransitions);
        navmeshAgent.SetDestination(walkToPoint.position);
        targetPoint = walkToPoint;
                
    }

    private void StopWalking()
    {
        currentState = State.TalkingIdle;
        animator.CrossFade(idlePhoneAnimString, delayBetweenAnimationTransitions);
        navmeshAgent.enabled = false;
        // The agent is already off here, so it no longer steers the transform and the character
        // keeps the target's facing.
        transform.rotation = walkToPoint.rotation;
    }

    private void StartTextingAfterTime()
    {
        currentState = State.TextingIdle;
        animator.CrossFade(textingAnimString, delayBetweenAnimationTransitions);
    }
}
