/*
 * Drives one Unity character through a small state machine. Public methods, called from the cabin
 * game manager, dialogue or interaction code, set a State and a NavMeshAgent destination, and
 * Update checks each frame whether the agent is near navTarget to switch to a waiting state or
 * turn toward a point. The Animator integer "State" is set to 0 with walking speed 0.8, to 2 with
 * running speed 5, and to 1 whenever movement stops. Two head Rigs are cross-faded by coroutines,
 * so the head aims either at one target or at the host. The make-space path runs in order:
 * MakeSpaceForHost, arrival, FollowHost, then GotToHost after a 0.5 s delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using UnityEngine.Animations.Rigging;

using PixelCrushers.DialogueSystem;


public class MikeAfterHiding : MonoBehaviour, Iinteractable
{
    [Header("Component References")]
    [SerializeField] private Animator animator;
    [SerializeField] private CabinGameManager cabinGameManager;
    [SerializeField] private Rig headRig;
    [SerializeField] private Rig headRigHost;
    [SerializeField] public Transform headTransform;

    private NavMeshAgent navAgent;

    private bool go = false;
    private bool moving = false;
    /// <summary>
    /// Point the character turns to while IdleStanding. It is set one unit in front of a
    /// destination transform, so on arrival he ends up facing the way that transform faces.
    /// </summary>
    private Vector3 lookPos;
    /// <summary>
    /// Snapshot of the destination's position at the moment it was set. Update measures against
    /// this copy, so RunToPlayer stops where the player stood when it was called, even if the
    /// player has since moved.
    /// </summary>
    private Vector3 navTarget;
    [HideInInspector] public bool reachedPos;

    private int maxAnimations = 2;

    public enum State { 
        RunToPlayer,
        IdleStanding,
        GotToHost,
        Talking,
        MakeSpaceForHost,
        WaitSpaceForHost,
        GoToFrontDoor,
        WaitAtFrontDoor
    }
    public State state = State.IdleStanding;

    void Awake()
    {
        // Replaces any Animator assigned in the inspector with the one on this GameObject.
        animator = GetComponent<Animator>();
        navAgent = GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        switch (state)
        {
            case State.IdleStanding:
                FaceTarget(lookPos);
                break;
            case State.MakeSpaceForHost:
                if (Vector3.Distance(navTarget, transform.position) <= 0.3f)
                {
                    moving = false;
                    go = false;
                    animator.SetInteger("State", 1);
                    // Disabling the agent halts it in place. FollowHost then waits 0.5 s before
                    // switching the state to GotToHost, and during that wait WaitSpaceForHost
                    // keeps him turning toward the host.
                    navAgent.enabled = false;
                    state = State.WaitSpaceForHost;
                    FollowHost();
                    LookAtHost();
                }
                break;
            case State.WaitSpaceForHost:
                //faces host
                FaceTarget(cabinGameManager.hostFixingSink.transform.position);
                break;
            case State.RunToPlayer:
                // This threshold is wider than the 0.3 used for waypoints, so he stops short of
                // the player's position instead of walking into it.
                if (Vector3.Distance(navTarget, transform.position) <= 1.2f)
                {
                    moving = false;
                    go = false;
                    state = State.IdleStanding;
                    animator.SetInteger("State", 1);
                    cabinGameManager.MikeAfterHidingTalks();
                    StopMoving();
                    // Over 1.5 s the head blends away from headRig and onto headRigHost.
                    StartCoroutine(_UpdateHeadRig(headRig, 0, 1.5f));
                    StartCoroutine(_UpdateHeadRig(headRigHost, 1, 1.5f));
                }
                break;
            case State.GotToHost:
                if(state == State.GotToHost)
                {
                    // The exact comparison starts the fade only once the weight is fully 1. While
                    // the fade is running the weight sits between 0 and 1, so a new coroutine is
                    // not started every frame.
                    if (headRig.weight == 1)
                    {
                        StartCoroutine(_UpdateHeadRig(headRig, 0, 0.5f));
                    }
                }
                
                // Within 1.5 of the host he stops by targeting his own position, and the timer is
                // reset to intervalBeforeWalk (1 s). Once the host is farther away, the timer
                // counts down and walking resumes only after it reaches 0. For example, if the
                // host steps away, he waits about one second before following.
                if (Vector3.Distance(transform.position, cabinGameManager.hostFixingSink.transform.position) < 1.5)
                {
                    animator.SetInteger("State", 1);
                    navAgent.destination = transform.position;
                    currentWalkTimer = intervalBeforeWalk;
                }
                
                else if (currentWalkTimer <= 0)
                {
                    animator.SetInteger("State", 0);
                    navAgent.destination = cabinGameManager.hostFixingSink.transform.position;
                }

                // The decrement stops once the timer is below zero, so it settles just under 0
                // instead of falling without limit.
                if (currentWalkTimer >= 0)
                {
                    currentWalkTimer -= Time.deltaTime;
                }


                break;
            case State.Talking:
                FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position);
                break;

            case State.GoToFrontDoor:
                if (Vector3.Distance(navTarget, transform.position) <= 0.3f)
                {
                    moving = false;
                    go = false;
                    state = State.WaitAtFrontDoor;
                    animator.SetInteger("State", 1);

                }
                break;
            case State.WaitAtFrontDoor:
                FaceTarget(lookAtMainDoor.position);

                break;
        }
    }

    public void RunToPlayer()
    {
        state = State.RunToPlayer;
        SetDestinationRun(cabinGameManager.playerController.firstPersonController.transform);
        // Clears a static flag on CabinDoor that belongs to the door logic.
        CabinDoor.mikeWillClose = false;
    }

    public void MakeSpaceForHost()
    {
        LookAtHost();
        state = State.MakeSpaceForHost;
        SetDestination(waypointMakeSpaceForHost.transform);
    }
    float intervalBeforeWalk = 1;
    public bool followingHost;
    float currentWalkTimer;
    public void FollowHost()
    {
        StartCoroutine(FollowHostAfterDelay());
    }

    public Transform waypointMakeSpaceForHost;
    public Transform waypointMainDoor;
    public Transform lookAtMainDoor;

    /// <summary>
    /// Does the same as the body of FollowHostAfterDelay, but without the 0.5 s wait. It also
    /// neither sets followingHost nor zeroes the head rigs.
    /// </summary>
    public void FollowHostInstantly()
    {
        animator.SetInteger("State", 0);
        navAgent.enabled = true;
        navAgent.speed = 0.8f;
        navAgent.destination = cabinGameManager.HostPosition();
        state = State.GotToHost;
        navAgent.enabled = true;
        // Layer 0 is Unity's Default layer.
        gameObject.layer = 0;
    }
    public void GoToFrontDoor()
    {
        state = State.GoToFrontDoor;
        SetDestination(waypointMainDoor.transform);
        // The scene end is triggered when he sets off, not when he reaches the door.
        cabinGameManager.EndScene();

    }

    public void LookAtHost()
    {
        StartCoroutine(_UpdateHeadRig(headRig, 0, 0.5f));
        StartCoroutine(_UpdateHeadRig(headRigHost, 1, 0.5f));
    }

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // A click only starts the manager's talk sequence if the player is not already talking.
        if (!cabinGameManager.playerTalking)
        {
            cabinGameManager.MikeAfterHidingTalks();
        }
    }

    private void FaceTarget(Vector3 destination, float speed = 3f)
    {
        Vector3 lookPos = destination - transform.position;
        // Zeroing the height keeps the rotation about the vertical axis, so he never tilts toward
        // targets above or below him.
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        // Each frame covers speed times deltaTime of the remaining angle. At the default 3 and 60
        // fps that is 5 %, which gives an ease-out turn.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, speed * Time.deltaTime);
    }

    public void StopMoving()
    {
        state = State.IdleStanding;
        navAgent.enabled = false;
        animator.SetInteger("State", 1);
    }

    GameObject Iinteractable.gameObject
    {
        get { return this.gameObject; }
    }

    private void SetDestination(Transform target)
    {
        navAgent.enabled = true;
        navAgent.isStopped = false;
        lookPos = target.position + target.forward;
        animator.SetInteger("State", 0);
        navTarget = target.position;
        navAgent.SetDestination(navTarget);
        navAgent.speed = 0.8f;
    }

    private void SetDestinationRun(Transform target)
    {
        navAgent.enabled = true;
        navAgent.isStopped = false;
        lookPos = target.position + target.forward;
        // Animator value 2 is paired with speed 5. SetDestination uses 0 with speed 0.8.
        animator.SetInteger("State", 2);
        navTarget = target.position;
        navAgent.SetDestination(navTarget);
        navAgent.speed = 5f;
      
    }

    public void PlayerTalkToMike()
    {
        // The branch depends on followingHost, which FollowHostAfterDelay sets. Before that, the
        // conversation opens at index 17 and his state, agent and head rigs stay as they are.
        // Afterwards, it opens at index 19 and he also stops, goes to Talking and turns his head
        // rig toward the player.
        if (!followingHost)
        {
            cabinGameManager.playerTalking = true;
        DialogueLua.SetVariable("HideSeekConvoIndex", 17);
            DialogueManager.StartConversation("Hide n Seek");
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            (cabinGameManager.playerController as CabinPlayerController).lookAt = this.headTransform;
            lookPos = cabinGameManager.hostFixingSink.transform.position;
            (cabinGameManager.playerController as CabinPlayerController).sittingCam.enabled = false;
            (cabinGameManager.playerController as CabinPlayerController).sittingCamFov.enabled = false;
            cabinGameManager.uiManager.inCoversation = true;
            cabinGameManager.uiManager.ClearControlsText();
            SubTextManager.GetInstance().HideSubText();
            return;
    }


        cabinGameManager.playerTalking = true;
        DialogueLua.SetVariable("HideSeekConvoIndex", 19);


       DialogueManager.StartConversation("Hide n Seek");
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
        (cabinGameManager.playerController as CabinPlayerController).lookAt = this.headTransform;
        lookPos = cabinGameManager.hostFixingSink.transform.position;
        (cabinGameManager.playerController as CabinPlayerController).sittingCam.enabled = false;
        (cabinGameManager.playerController as CabinPlayerController).sittingCamFov.enabled = false;
        cabinGameManager.uiManager.inCoversation = true;
        cabinGameManager.uiManager.ClearControlsText();
        SubTextManager.GetInstance().HideSubText();
       
        StartCoroutine(_UpdateHeadRig(headRig, 1, 0.5f));
        StartCoroutine(_UpdateHeadRig(headRigHost, 0, 0.5f));
        // Talking makes Update rotate him toward the player's first-person controller.
        state = State.Talking;
        navAgent.enabled = false;
        animator.SetInteger("State", 1);
    }

    IEnumerator FollowHostAfterDelay()
    {
        // Set before the delay, so a conversation started during the 0.5 s already takes the
        // index-19 branch.
        followingHost = true;
        // The weights are snapped to 0 immediately instead of being faded.
        headRig.weight = 0;
        headRigHost.weight = 0;

        yield return new WaitForSeconds(0.5f);



        animator.SetInteger("State", 0);
        navAgent.enabled = true;
        navAgent.speed = 0.8f;
        navAgent.destination = cabinGameManager.HostPosition();
        state = State.GotToHost;
        navAgent.enabled = true;
        gameObject.layer = 0;
        
    }
    

    /// <summary>
    /// Hands the head back from the player to the host with a 0.5 s blend.
    /// </summary>
    public void EndConvo(System.Action firstConvoOver)
    {
        StartCoroutine(_UpdateHeadRig(headRig, 0, 0.5f));
        StartCoroutine(_UpdateHeadRig(headRigHost, 1, 0.5f));
    }

    IEnumerator _UpdateHeadRig(Rig head, float weight, float duration)
    {
        float timer = 0;
        // The blend starts from the rig's current weight, not from 0 or 1, so a fade that
        // interrupts another continues smoothly. Two fades running on the same rig at once both
        // write the weight each frame.
        float initialWeight = head.weight;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            // For example, with duration 0.5 and frames of 0.1 s, t goes 0.2, 0.4 and so on up to
            // 1. Mathf.Lerp clamps t, so the last step cannot overshoot.
            float newWeight = Mathf.Lerp(initialWeight, weight, timer / duration);
            head.weight = newWeight;
            yield return null;
        }
        // Ensures the exact target weight is set even if duration is 0 or less, in which case the
        // loop never runs.
        head.weight = weight;
    }
}
