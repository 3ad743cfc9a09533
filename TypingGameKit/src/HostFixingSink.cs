/*
 * Drives a host character through a short scripted scene: he hammers at a sink, reacts when found,
 * talks with the player through the dialogue system, then walks off along two waypoints. The State
 * field links the parts. FoundByPlayerCoroutine and PlayerTalkToHost set TalkingToPlayer, which
 * makes Update turn him toward the player. GoDownstairs starts the first leg, and when he arrives
 * Update chains into GoToRoad and sends mikeAfterHiding to the front door. The navmesh agent is
 * off while he talks and is switched back on for each leg.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;

public class HostFixingSink : MonoBehaviour, Iinteractable
{
    /// <summary>
    /// Update reacts only to TalkingToPlayer, GoDownStairs and GoToMainRoad. FixingSink is the
    /// enum's zero value and nothing here assigns it, and Idle ends the walking chain.
    /// </summary>
    public enum State
    {
        FixingSink,
        TalkingToPlayer,
        GoDownStairs, //after convo with player
        GoToMainRoad, //after convo with player optional
        Idle,
    }

    /// <summary>
    /// Supplies the player controller, the playerTalking flag, the UI manager and mikeAfterHiding,
    /// so it must be assigned in the inspector.
    /// </summary>
    [SerializeField] private CabinGameManager cabinGameManager;
    public NavMeshAgent navMeshAgent;
    public Animator animator;
    public Rig headRig;
    public Rig headRigMike;
    public Transform playerLookHere;
    private bool go;
    public bool moving;
    private Vector3 lookPos;
    private Vector3 navTarget;
    public int maxAnimations = 2;
    public SkinnedMeshRenderer meshRenderer;
    public Material[] normalMaterials;
    public Material[] angryMaterials;

    public State state;

    public AudioSource hammerHitAS;
    public AudioClip[] hammerHitClips;
    public AudioSource huhAS;
    public AudioClip[] huhClips;
    public Transform waypointLeaving;
    public Transform waypointMainRoad;
    private bool isWalkingToRoad;


    // Start is called before the first frame update
    public void Start()
    {
        // Start replaces any inspector values for the agent and animator with the components on
        // this object.
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    public void Update()
    {

        if (state == State.TalkingToPlayer)
        {
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position);
        }
        else if (state == State.GoDownStairs)
        {
            // Arrival means a 3D distance of at most 0.1 to the stored navTarget, height included.
            // A waypoint must sit that close to where the agent can stand, or this leg never ends.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                moving = false;
                go = false;
                // The stairs leg hands straight on to the road leg, and Mike is sent to the front
                // door only at this moment.
                GoToRoad();

                cabinGameManager.mikeAfterHiding.GoToFrontDoor();
            }
        }
        else if (state == State.GoToMainRoad)
        {
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                moving = false;
                go = false;
                // Sets animator State 1, the value also used while talking, replacing the 0 that
                // SetDestination set for walking.
                animator.SetInteger("State", 1);
                state = State.Idle;
            }
        }
    }

    GameObject Iinteractable.gameObject => base.gameObject;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // PlayerTalkToHost sets playerTalking, so clicks during a conversation are ignored instead
        // of restarting it.
        if (!cabinGameManager.playerTalking)
        {
            cabinGameManager.HostFixingSinkTalks();
        }
    }

    /// <summary>
    /// Drives headRig toward 0 and headRigMike toward 1, both with 0.5, so the head turns from the
    /// player to Mike. LookAtPlayer does the reverse.
    /// </summary>
    public void LookAtMike()
    {
        //set lookat rig
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0.0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigMike, 1.0f, 0.5f));
    }

    public void LookAtPlayer()
    {
        //set lookat rig
        StartCoroutine(RigUtility.UpdateHeadRig(headRigMike, 0.0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1.0f, 0.5f));
    }

    public void SetNormalMaterial()
    {
        // Replaces the whole shared material array, so each array should match the renderer's slot
        // count.
        meshRenderer.sharedMaterials = normalMaterials;
    }
    public void SetAngryMaterial()
    {
        Debug.Log("SetAngryMaterial");
        meshRenderer.sharedMaterials = angryMaterials;
    }

    public void CrossArms()
    {
        // Animator State 2, distinct from 0 for walking and 1 for idle or talking.
        animator.SetInteger("State", 1 + 1);
    }

    public void PlayHammerHit()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // be drawn. An empty array makes the indexing throw, and PlayHuh picks its clip the same
        // way.
        hammerHitAS.clip = hammerHitClips[Random.Range(0, hammerHitClips.Length)];
        hammerHitAS.Play();
    }

    public void FoundByPlayer()
    {
        //lookat rig set to 1
        StartCoroutine(FoundByPlayerCoroutine());
    }

    /// <summary>
    /// After 0.5 s, in a single frame, fades the hammer audio, plays a huh clip, raises the
    /// player-look rig, triggers StandUp and switches to TalkingToPlayer.
    /// </summary>
    private System.Collections.IEnumerator FoundByPlayerCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        //sink audio down to 0
        StartCoroutine(FadeAudioSource.StartFade(hammerHitAS, 0.1f, 0.0f, 0.0f, null));
        PlayHuh();
        //lookat rig set to 1
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1.0f, 0.5f));

        //standup animation
        animator.SetTrigger("StandUp");
        //confront player
        state = State.TalkingToPlayer;

        // playerController must be a CabinPlayerController, because the as-cast gives null
        // otherwise and the two calls below throw.
        cabinGameManager.playerController.firstPersonController.enabled = false;
        (cabinGameManager.playerController as CabinPlayerController).LookAtHostFixingToilet();

        (cabinGameManager.playerController as CabinPlayerController).StartTalking();

        yield return new WaitForSeconds(1.0f);
    }

    public void PlayHuh()
    {
        huhAS.clip = huhClips[Random.Range(0, huhClips.Length)];
        huhAS.Play();
    }

    /// <summary>
    /// The agent is re-enabled here because PlayerTalkToHost turned it off. Both look rigs drop to
    /// 0 while he walks.
    /// </summary>
    public void GoDownstairs()
    {
        //enable NavMesh
        navMeshAgent.enabled = true;
        state = State.GoDownStairs;
        SetDestination(waypointLeaving);
        //collider naudžiamas, kad interactableSynergy manager galetų žinot  mikas ar ne
        gameObject.layer = LayerMask.NameToLayer("Default");

        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0.0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigMike, 0.0f, 0.5f));

        // Both door flags are cleared for the stairs leg, and GoToRoad sets hostWillClose for the
        // road leg.
        CabinDoor.hostWillClose = false;
        CabinDoor.mikeWillClose = false;
    }

    public void GoToRoad()
    {
        navMeshAgent.enabled = true;
        state = State.GoToMainRoad;
        SetDestination(waypointMainRoad);
        CabinDoor.hostWillClose = true;
        // Nothing in this class clears this flag, so once the road leg has begun every later
        // ContinueWalking resumes it.
        isWalkingToRoad = true;
    }

    /// <summary>
    /// Re-issues the destination of whichever leg was last begun, or restarts the stairs leg if
    /// GoToRoad has never run.
    /// </summary>
    public void ContinueWalking()
    {
        if (!isWalkingToRoad)
        {
            GoDownstairs();
        }
        else
        {
            GoToRoad();
        }
    }

    //Faces towards target xz position
    private void FaceTarget(Vector3 destination)
    {
        // Height is zeroed so the host turns only about the vertical axis.
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        // Slerp by 3 × deltaTime closes a fixed share of the remaining angle each frame, about 5%
        // at 60 fps, so the turn eases out.
        Quaternion targetRotation = Quaternion.LookRotation(lookPos);

        //Smoothly rotate towards target
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 3f * Time.deltaTime);
    }

    /// <summary>
    /// Starts any walking leg: it marks movement, sets animator State 0 and stores navTarget for
    /// Update's arrival test.
    /// </summary>
    private void SetDestination(Transform target)
    {
        go = true;
        moving = true;
        //set look position to be in the direction of the target
        lookPos = target.position + target.forward;

        animator.SetInteger("State", 0);
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
    }

    //convo system
    public void PlayerTalkToHost()
    {
        //player look at
        (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
        cabinGameManager.playerTalking = true;
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1.0f, 1.0f));

        // Set before StartConversation so the conversation can read the value as it starts.
        DialogueLua.SetVariable("HideSeekConvoIndex", 18);
        DialogueManager.StartConversation("Hide n Seek");

        //start
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
        cabinGameManager.uiManager.inCoversation = true;
        //clear controls indicator
        cabinGameManager.uiManager.ClearControlsText();
        //clear subtext
        SubTextManager.GetInstance().HideSubText();

        // This is the same state FoundByPlayerCoroutine sets, so Update keeps turning the host
        // toward the player during the talk.
        state = State.TalkingToPlayer;

        //we freeze host until we have a new plan for him
        //also we want player to move closer for better cinematic
        navMeshAgent.enabled = false;

        animator.SetInteger("State", 1);
    }

    public void EndConvo(System.Action firstConvoOver)
    {
        // Lowers both look rigs to 0 and leaves the state and movement as they are.
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0.0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigMike, 0.0f, 0.5f));
    }
}
