/*
 * Drives a clickable hiker that either turns in place toward a stored look point or walks by
 * NavMeshAgent to a waypoint, then disables and destroys itself on arrival. Walking starts from
 * WalkAcrossBridge, which the Q key also calls, or resumes five seconds after
 * StopAndLookAtPlayerThenContinueWalking halts it and turns it toward the player. The state field
 * and the Animator "State" integer move together, with 0 for idle and 1 for walking. A click asks
 * the cabin game manager for its talk unless the player is already talking.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class CabinHiker : MonoBehaviour, Iinteractable
{   

    [Header("Component References")]
    public Animator animator;
    public CabinGameManager cabinGameManager;
    public Transform player;
    public NavMeshAgent navAgent;
    

    private bool go, moving;
    private Vector3 lookPos;
    private Vector3 navTarget;
    [HideInInspector]
    public bool reachedPos;
    public Transform WaypointAcrossBridge;
    public State state;
    int maxAnimations = 2;

    void Start()
    {
        // These replace any references set in the inspector with components on this same object.
        animator = GetComponent<Animator>();
        navAgent = GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            WalkAcrossBridge();
        }
        if (state == State.Idle)
        {
            FaceTarget(lookPos);
        }

        if (state == State.WalkingAcrossBridge)
        {
            // Arriving within one unit of navTarget ends the hiker, so walking never hands back to
            // Idle.
            if (Vector3.Distance(navTarget, transform.position) <= 1f)
            {
                moving = false;
                go = false;
                state = State.Idle;
                animator.SetInteger("State", 0);
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }
    }

    #region Iinteractable
    public void Clicked(System.Action removedFromHand)
    {
        if (!cabinGameManager.playerTalking)
        {
            cabinGameManager.MikPostEatingTalks();
        }
    }
    GameObject Iinteractable.gameObject { get { return base.gameObject; } }
    #endregion /Iinteractable

    public enum State
    {
        Idle = 0,
        WalkingAcrossBridge = 1
    }

    #region State Changers
    public void WalkAcrossBridge()
    {
        state = State.WalkingAcrossBridge;
        SetDestination(WaypointAcrossBridge);
    }

    public void StopAndLookAtPlayerThenContinueWalking()
    {
        Debug.Log("!Hiker stop and turn");
        state = State.Idle;
        animator.SetInteger("State", 0);
        navAgent.isStopped = true;
        // SetDestination enables the agent again before the walk resumes.
        navAgent.enabled = false;
        // The player's position is read once, so the hiker does not track the player during the
        // pause.
        lookPos = player.transform.position;
        IEnumerator ResumeWalkingAfterPause()
        {
            yield return new WaitForSeconds(5);
            state = State.WalkingAcrossBridge;
            animator.SetInteger("State", 1);
            SetDestination(WaypointAcrossBridge);
        }
        StartCoroutine(ResumeWalkingAfterPause());

    }
    #endregion /State Changers

    #region Nav Helpers
    void FaceTarget(Vector3 destination, float speed = 3)
    {
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        // At 60 frames per second with speed 3, each frame blends 0.05 of the remaining turn, so
        // the turn eases out.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, speed * Time.deltaTime);
    }

    void SetDestination(Transform target)
    {
        navAgent.enabled = true;
        navAgent.isStopped = false;
        // This point lies one unit along the waypoint's forward direction.
        lookPos = target.position + target.forward;
        animator.SetInteger("State", 1);
        
        navTarget = target.position;
        navAgent.SetDestination(navTarget);
    }
    #endregion /Nav Helpers
}
