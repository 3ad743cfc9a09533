/*
 * Walks a character between waypoints on a NavMesh, plays idle animations when it arrives, and
 * keeps mumbling until the player clicks it. Update watches for arrival and starts the Reached
 * coroutine, which either sends the character to a new waypoint through MoveAtRandom or chains
 * more idle animations. TriggerConversation ends that loop with StopAllCoroutines, freezes the
 * agent, locks the player and UI, and starts the dialogue. ExitConversationStanding releases all
 * of these and resumes wandering. The state field decides whether Update tracks the walk target or
 * keeps turning toward the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.AI;
using PixelCrushers.DialogueSystem;

public class Hobo : MonoBehaviour , Iinteractable
{
    public enum State
    {
        RandomWalking,
        StopToTalk
    }

    const string mikeConvoDataBase = "Pizzeria Civilian";
    const string mikeConvoIndexVariable = "PizzeriaCivilianConversation";

    [SerializeField]
    private PizzeriaGameManager pizzeriaGameManager;
    [SerializeField]
    private PizzerriaUIManager pizzerriaUIManager;
    [SerializeField]
    private PizzeriaPlayerController pizzeriaPlayerController;

    private NavMeshAgent navMeshAgent;

    public Transform[] waypoints;

    public Transform playerPosition;

    public Animator animator;

    int animTime = 4;
    public int maxAnimations = 2;

    public State state = State.RandomWalking;
    /// <summary>
    /// MoveAtRandom sets this and arrival clears it, so one arrival starts Reached only once, even
    /// though Update keeps seeing the agent within range.
    /// </summary>
    bool go;

    public bool moving;
    /// <summary>
    /// A point one unit in front of the current waypoint. On arrival the character turns toward it,
    /// so it ends up facing along the waypoint's forward direction.
    /// </summary>
    Vector3 lookPos;

    Vector3 navTarget;

    public Rig headRig;
    public Rig headRig2;
    public Rig standingPlayerHeadRig;

    public MikePizzeria mike;

    public Transform farawayTransform;
    public bool walkingOutside;
    public PizzeriaDoor door;

    [Header("Sounds")]
    [SerializeField] private AudioSource walkingAudioSource;
    [SerializeField] private AudioClip[] footStepsSounds = new AudioClip[6];
    [SerializeField] private AudioSource mumbleAudioSource;
    public AudioClip[] mumblingSounds;
    private int clipIndex;
    private int clipsCount;
    /// <summary>
    /// Starts at -1 so the first PlayRandomSound can never match it.
    /// </summary>
    private int previousIndex = -1;

    public bool inConversation;

    bool playingFootstepSound;

    // Start is called before the first frame update
    void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        MoveAtRandom();
        clipsCount = mumblingSounds.Length;
        PlayRandomSound();
    }

    // Update is called once per frame
    void Update()
    {
        if(state == State.RandomWalking)
        {
            // Arrival means being within 0.1 units of the destination stored by SetDestination.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                playingFootstepSound = false;
                // Target reached 
                FaceTarget(lookPos);
                
                if (go)
                {
                    moving = false;
                    StartCoroutine(Reached());
                    go = false;
                }
            }
        }
        else if(state == State.StopToTalk)
        {
            // Keeps turning toward the player's first-person controller for the whole
            // conversation.
            FaceTarget(pizzeriaGameManager.playerController.firstPersonController.transform.position);
        }

        HandleSounds();
    }

    void HandleSounds()
    {
        // Chains mumbles back to back: whenever a clip ends outside a conversation, another one
        // starts.
        if (mumbleAudioSource.isPlaying == false && inConversation == false)
        {
            PlayRandomSound();
        }
    }

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        //Start Conversation with player, and then make him order
        if (pizzeriaGameManager.currentPlayerState == global::PizzeriaGameManager.PlayerState.Normal && pizzerriaUIManager.inCoversation == false)
        {
            TriggerConversation();
        }
    }

    public void TriggerConversation()
    {
        // Cancels the Reached idle loop and every other coroutine this component runs, including
        // head-rig blends, so none of them moves the character during the talk.
        StopAllCoroutines();
        inConversation = true;
        playingFootstepSound = false;
        pizzeriaPlayerController.StartTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.DisableControlTextAndItemUse(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.LookHereHobo();
        pizzeriaPlayerController.firstPersonController.enabled = false;
        mumbleAudioSource.Stop();
        StartCoroutine(RigUtility.UpdateHeadRig(standingPlayerHeadRig, 1.0f, 1.0f));
        // The conversation index is set before StartConversation, so the value 9 is already in
        // place when the dialogue opens.
        DialogueLua.SetVariable(mikeConvoIndexVariable, 9);

        DialogueManager.StartConversation(mikeConvoDataBase);

        // Freezes the agent and switches Update over to facing the player.
        StopToTalk();
    }

    public void StopToTalk()
    {
        navMeshAgent.isStopped = true;
        state = State.StopToTalk;
        // State 1 is the same value that GoToIdle and the end of a wave set.
        animator.SetInteger("State", 1);
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
    }

    /// <summary>
    /// Reverses TriggerConversation. It hides the dialogue camera, blends the player head rig back,
    /// unfreezes the agent and returns control, then picks a new waypoint and resumes mumbling.
    /// </summary>
    public void ExitConversationStanding()
    {
        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.inCoversation = false;
        StartCoroutine(RigUtility.UpdateHeadRig(standingPlayerHeadRig, 0.0f, 1.0f));
        navMeshAgent.isStopped = false;
        pizzerriaUIManager.EnableControlTextAndItemUse();
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();

        inConversation = false;
        MoveAtRandom();
        mumbleAudioSource.Play();
    }

    void SetDestination(Transform target)
    {
        lookPos = target.position + target.forward;

        // State 0 is set as walking begins; Reached later replaces it with a value from 1 to 5.
        animator.SetInteger("State", 0);

        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
    }

    public void MoveAtRandom()
    {
        state = State.RandomWalking;

        go = true;
        // The integer Random.Range excludes its upper bound, so only indices 1 to Length-1 are
        // drawn and slot 0 is never picked.
        int randomInt = Random.Range(1, waypoints.Length);
       
        moving = true;

        Transform target = waypoints[randomInt];
        SetDestination(target);

        // Swaps the chosen waypoint into slot 0 so it can't be drawn next time. Example: with [A,
        // B, C] and 2 drawn, the character walks to C and the array becomes [C, B, A], so the next
        // draw gives B or A.
        waypoints[randomInt] = waypoints[0];
        waypoints[0] = target;
    }

    public void StartRandomWalk()
    {
        // Drops any running idle loop before restarting the walk, so an old loop doesn't later
        // call MoveAtRandom on top of this one.
        StopAllCoroutines();
        state = State.RandomWalking;
        MoveAtRandom();
        navMeshAgent.isStopped = false;
    }

    /// <summary>
    /// Turns only around the vertical axis because the height difference is zeroed. Slerp with 3 *
    /// deltaTime covers a fraction of the remaining angle each frame, about 5% at 60 fps, so the
    /// turn eases out as it nears the target.
    /// </summary>
    void FaceTarget(Vector3 destination)
    {
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 3 * Time.deltaTime);
    }

    IEnumerator Reached()
    {
        // Gives 1 to 5, since the upper bound is excluded.
        int randAnim = Random.Range(1, 6);

        animator.SetInteger("State" , randAnim);

        yield return new WaitForSeconds(4);

        // MoveAtRandom sets moving again, so if a new walk started during the wait, this loop
        // ends.
        if (!moving)
        {
            // Half the time the character walks on; otherwise it plays another idle animation.
            int decideAnyMove = Random.Range(0, 2);

            if (decideAnyMove == 0)
            {
                if (!moving)
                {
                    MoveAtRandom();
                }
                else yield break;
            }
            else
            {
                // Draws from 1 to maxAnimations-1. With the default of 2 the result is always 1.
                int randomAnim2 = Random.Range(1, maxAnimations);

                // To avoid repeating the same animation, Reached restarts and draws a fresh value
                // from 1 to 5.
                if (randomAnim2 == randAnim)
                {
                    StartCoroutine(Reached());
                }
                else
                {
                    animator.SetInteger("State", randomAnim2);

                    yield return new WaitForSeconds(animTime);

                    if (!moving)
                    {
                        // Each round starts a new Reached coroutine rather than looping, so the
                        // chain continues until a walk begins or the coroutines are stopped.
                        StartCoroutine(Reached());
                    }
                    else yield break;
                }
            }
        }
        else yield break;
    }
    /// <summary>
    /// Ends a seated conversation. It relaxes both head rigs, calls LookReset on mike, turns the
    /// player toward this character and returns controls, but it leaves the dialogue camera on and
    /// inCoversation true.
    /// </summary>
    public void ExitConversation()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0.0f, 1.0f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 0.0f, 1.0f));
        mike.LookReset();

        pizzeriaPlayerController.LookHereHobo();
        pizzeriaPlayerController.EndTalkingSitting();
        
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzerriaUIManager.EnableControlTextAndItemUse();

        inConversation = false;
        mumbleAudioSource.Play();
    }

    /// <summary>
    /// headRig and headRig2 blend in opposite directions, so the head looks at one target at a
    /// time.
    /// </summary>
    public void LookAtMike()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0.0f, 1.0f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 1.0f, 1.0f));
    }

    public void LookAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1.0f, 1.0f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 0.0f, 1.0f));
    }

    /// <summary>
    /// The door actions only take effect while walkingOutside is set.
    /// </summary>
    public void OpenDoor()
    {
        if (walkingOutside)
            door.OpenDoorNotInteractible();
    }

    public void CloseDoor()
    {
        if (walkingOutside)
            door.Close();
    }

    public void Wave()
    {
        StartCoroutine(WaveForOneSecond());
    }

    /// <summary>
    /// Sets State 6 for one second, then the idle State 1.
    /// </summary>
    IEnumerator WaveForOneSecond()
    {
        animator.SetInteger("State", 6);
        yield return new WaitForSeconds(1.0f);
        animator.SetInteger("State", 1);
    }

    public void GoToIdle()
    {
        animator.SetInteger("State", 1);
    }

    /// <summary>
    /// Draws an index from 0 to clipsCount-1 and draws again while it equals previousIndex, at most
    /// three times in the loop. previousIndex always ends as the chosen index, for comparison on
    /// the next call.
    /// </summary>
    public void PlayRandomSound()
    {
        clipIndex = Random.Range(0, clipsCount);
        for (int i = 0; i < 3; i++)
        {
            if(clipIndex != previousIndex)
            {
                previousIndex = clipIndex;
                break;
            }
            else
            {
                clipIndex = Random.Range(0, clipsCount);
                previousIndex = clipIndex;
            }

        }

        if (clipIndex >= clipsCount)
            clipIndex = 0;
        mumbleAudioSource.PlayOneShot(mumblingSounds[clipIndex]);

    }

    GameObject Iinteractable.gameObject => this.gameObject;
}
