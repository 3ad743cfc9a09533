/*
 * Drives a wandering hiker NPC in the pizzeria that walks between waypoints, idles with random
 * animations and mumbles until a conversation takes over. Update runs a small state machine:
 * arrival at the nav target starts the idle coroutine Reached while RandomWalking, starts
 * TalkToPlayer while ApproachPlayer, and keeps turning toward lookAt while StopToTalk.
 * Conversations are started by selecting a branch through a Dialogue System Lua variable before
 * StartConversation, and each Exit method undoes the camera, UI, player and head-rig changes its
 * trigger made. hitchHikeConvoDone, set by TalkToPlayer, switches a click from the standing
 * conversation to the sitting final one.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
public class PizzeriaHiker : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private PizzeriaGameManager pizzeriaGameManager;
    [SerializeField]
    private PizzerriaUIManager pizzerriaUIManager;
    [SerializeField]
    private PizzeriaPlayerController pizzeriaPlayerController;
    private NavMeshAgent navMeshAgent;
    public Transform[] waypoints;
    public Transform headTransform;
    public Transform playerPosition;
    public Animator animator;
    public PizzeriaHiker.State state;
    /// <summary>
    /// One-shot latch for the current trip: set when a destination is chosen and cleared on
    /// arrival, so the arrival work in Update runs once rather than every frame the hiker stands at
    /// the target.
    /// </summary>
    private bool go;
    /// <summary>
    /// True from choosing a destination until arrival; the Reached coroutine checks it after each
    /// wait and stops once a new trip has begun.
    /// </summary>
    public bool moving;
    /// <summary>
    /// Point the hiker turns toward after arriving, one unit along the target transform's forward
    /// axis, so he ends up facing the way the waypoint faces.
    /// </summary>
    private Vector3 lookPos;
    private Vector3 navTarget;
    public Rig headRig;
    public Rig headRig2;
    public Rig standingPlayerHeadRig;
    private const string civilianConvoDataBase = "Pizzeria Civilian";
    /// <summary>
    /// Lua variable whose number picks the branch inside the shared "Pizzeria Civilian"
    /// conversation: 5 for the hitch-hike talk, 10 for the standing chat and 11 for the final
    /// sitting chat.
    /// </summary>
    private const string civilianConvoIndexVariable = "PizzeriaCivilianConversation";
    public MikePizzeria mike;
    public Transform farawayTransform;
    public bool walkingOutside;
    public PizzeriaDoor door;
    public bool inConversation;
    public bool hitchHikeConvoDone;
    private Transform lookAt;
    GameObject Iinteractable.gameObject
    {
        get { return base.gameObject; }
    }
    /// <summary>
    /// Called every frame; mumbling is suppressed while inConversation is true and picks up again
    /// on the first frame after it clears.
    /// </summary>
    private void HandleSounds()
    {
        if (!mumbleAudioSource.isPlaying && !inConversation)
        {
            PlayRandomSound();
        }
    }
    private void Start()
    {
        this.navMeshAgent = base.GetComponent<NavMeshAgent>();
        this.animator = base.GetComponent<Animator>();
        this.MoveAtRandom();

        clipsCount = mumblingSounds.Length;
    }

    public AudioClip[] mumblingSounds;
    private int animTime = 4;
    public int maxAnimations = 2;
    private int previousIndex = -1;
    private int clipIndex;
    private int clipsCount;

    [SerializeField]
    private AudioSource mumbleAudioSource;

    /// <summary>
    /// The first draw is kept unless it equals previousIndex, in which case it is drawn again, at
    /// most three more times, before the clip is played as a one-shot.
    /// </summary>
    public void PlayRandomSound()
    {
        // Generate a new random index
        clipIndex = UnityEngine.Random.Range(0, clipsCount);

        // Check if the new index is different from the previous one
        for (int i = 0; i < 3; i++) // Loop up to 3 times to get a different index
        {
            if (clipIndex != previousIndex)
            {
                previousIndex = clipIndex; // Update the previous index
                break; // Exit the loop once a different index is found
            }
            // If the index is the same as the previous one, generate a new one
            clipIndex = UnityEngine.Random.Range(0, clipsCount);
            previousIndex = clipIndex;
        }

        if (clipIndex >= clipsCount)
        {
            clipIndex = 0;
        }

        // Play the selected clip
        mumbleAudioSource.PlayOneShot(mumblingSounds[clipIndex]);
    }

    /// <summary>
    /// Arrival is tested against navTarget with a 0.1 tolerance instead of the agent's remaining
    /// distance; GoToOutside has no branch here, so reaching farawayTransform starts no idle
    /// routine.
    /// </summary>
    private void Update()
    {
        HandleSounds();
        if (this.state == PizzeriaHiker.State.RandomWalking)
        {

            if (Vector3.Distance(this.navTarget, this.transform.position) <= 0.1f)
            {
                FaceTarget(this.lookPos);
                if (this.go)
                {
                    this.moving = false;
                    base.StartCoroutine(this.Reached());
                    this.go = false;
                }
            }
        }
        else if (this.state == PizzeriaHiker.State.ApproachPlayer)
        {
            if (Vector3.Distance(this.navTarget, this.transform.position) <= 0.1f)
            {
                FaceTarget(this.lookPos);
                if (this.go)
                {
                    this.moving = false;
                    this.go = false;
                    this.animator.SetInteger("State", 1);
                    // Clears any pending Reached or other routine before the talk, so no idle
                    // animation overrides the State 1 pose set just above.
                    base.StopAllCoroutines();
                    base.StartCoroutine(this.TalkToPlayer());
                }
            }
        }
        else if (this.state == PizzeriaHiker.State.StopToTalk)
        {
            FaceTarget(lookAt.position);
        }
    }
    /// <summary>
    /// Standing players can only start the first chat, and only before the hitch-hike talk; sitting
    /// players can only start the final chat, and only after it. Either path is blocked while the
    /// UI already reports a conversation.
    /// </summary>
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (pizzeriaGameManager.currentPlayerState == PizzeriaGameManager.PlayerState.Normal && !pizzerriaUIManager.inCoversation)
        {
            if (!hitchHikeConvoDone)
            {
                TriggerConversation();
            }
        }
        else if (pizzeriaGameManager.currentPlayerState == PizzeriaGameManager.PlayerState.Sitting && !pizzerriaUIManager.inCoversation)
        {
            if (hitchHikeConvoDone)
            {
                TriggerConversationFinal();
            }
        }
    }

    public void TriggerConversation()
    {
        // Ends any Reached idle routine first, so it cannot start a new walk once StopToTalk has
        // halted the agent.
        StopAllCoroutines();
        inConversation = true;

        pizzeriaPlayerController.StartTalking();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.DisableControlTextAndItemUse(true);
        pizzerriaUIManager.inCoversation = true;

        pizzeriaPlayerController.lookHere = headTransform;
        pizzeriaPlayerController.firstPersonController.enabled = false;

        StartCoroutine(RigUtility.UpdateHeadRig(standingPlayerHeadRig, 1, 0.5f));

        // The variable has to be set before StartConversation so the conversation opens on branch
        // 10.
        DialogueLua.SetVariable(civilianConvoIndexVariable, 10);
        DialogueManager.StartConversation(civilianConvoDataBase);
        StopToTalk();

        // prevents him from reacting at convo end
        inConversation = true;
        mumbleAudioSource.Stop();
    }

    public void TriggerConversationFinal()
    {
        StopAllCoroutines();
        inConversation = true;

        pizzeriaPlayerController.TriggerTalkingSitting();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.DisableControlTextAndItemUse(true);
        pizzerriaUIManager.inCoversation = true;

        pizzeriaPlayerController.lookHere = headTransform;
        pizzeriaPlayerController.firstPersonController.enabled = false;

        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1, 0.5f));

        DialogueLua.SetVariable(civilianConvoIndexVariable, 11);
        DialogueManager.StartConversation(civilianConvoDataBase);
        StopToTalkSitting();

        // prevents him from reacting at convo end
        inConversation = true;
    }

    /// <summary>
    /// Halts the agent and switches to StopToTalk, so Update turns the hiker toward the standing
    /// player's first-person controller each frame.
    /// </summary>
    public void StopToTalk()
    {
        navMeshAgent.isStopped = true;
        state = State.StopToTalk;
        animator.SetInteger("State", 1);
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        lookAt = pizzeriaGameManager.playerController.firstPersonController.transform;
    }

    public void StopToTalkSitting()
    {
        navMeshAgent.isStopped = true;
        state = State.StopToTalk;
        animator.SetInteger("State", 1);
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        // Same as StopToTalk except the facing target is the sitting-down camera, for
        // conversations held while the player is seated.
        lookAt = (pizzeriaGameManager.playerController as PizzeriaPlayerController).sittingDownCamera.transform;
    }

    /// <summary>
    /// Reverses TriggerConversation: closes the dialogue camera, hands control back to the player,
    /// fades the standing head rig out, then sends the hiker to a new waypoint and restarts
    /// mumbling.
    /// </summary>
    public void ExitConversationStanding()
    {
        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.inCoversation = false;

        StartCoroutine(RigUtility.UpdateHeadRig(standingPlayerHeadRig, 0f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end

        navMeshAgent.isStopped = false;
        pizzerriaUIManager.EnableControlTextAndItemUse();
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();

        inConversation = false;
        MoveAtRandom();
        mumbleAudioSource.Play();
    }

    private void SetDestination(Transform target)
    {
        // Captured before navTarget so that Update's arrival check and FaceTarget work from the
        // same target for this trip.
        this.lookPos = target.position + target.forward;
        this.animator.SetInteger("State", 0);
        this.navTarget = target.position;
        this.navMeshAgent.SetDestination(this.navTarget);
    }

    /// <summary>
    /// Picks a waypoint from index 1 upward and swaps it into slot 0, so the current waypoint is
    /// never chosen twice in a row. Example: [A,B,C,D] with a draw of 2 walks to C and becomes
    /// [C,B,A,D]; the next draw chooses among B, A and D. Needs at least two waypoints.
    /// </summary>
    public void MoveAtRandom()
    {
        this.state = PizzeriaHiker.State.RandomWalking;
        this.go = true;
        int index = UnityEngine.Random.Range(1, this.waypoints.Length);
        this.moving = true;
        Transform waypoint = this.waypoints[index];
        this.SetDestination(waypoint);
        this.waypoints[index] = this.waypoints[0];
        this.waypoints[0] = waypoint;
    }

    public void StartRandomWalk()
    {
        this.StopAllCoroutines();
        this.state = PizzeriaHiker.State.RandomWalking;
        MoveAtRandom();
        this.navMeshAgent.isStopped = false;
    }

    private void FaceTarget(Vector3 destination)
    {
        // Zeroing y keeps the rotation to yaw, so a target higher or lower than the hiker does not
        // tilt him.
        Vector3 direction = destination - this.transform.position;
        direction.y = 0.0f;
        Quaternion targetRotation = Quaternion.LookRotation(direction);
        // Eases toward the target each frame; at 60 fps the factor is 3 / 60 = 0.05 of the
        // remaining angle per frame, which gives a smooth turn rather than a snap.
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, 3f * Time.deltaTime);
    }

    /// <summary>
    /// Plays a random idle pose (State 1 to 5) for 4 seconds, then either walks on or plays a
    /// second pose and calls itself again. Every branch checks moving first, so a walk or approach
    /// started meanwhile ends the chain.
    /// </summary>
    private IEnumerator Reached()
    {
        int randAnim = UnityEngine.Random.Range(1, 6); 
        this.animator.SetInteger("State", randAnim);
        yield return new WaitForSeconds(4f);
        if (!this.moving)
        {
            if(UnityEngine.Random.Range(0, 2) == 0)
            {
                if (!this.moving)
                {
                    this.MoveAtRandom();
                }
                else
                {
                    yield break;
                }
            }
            else
            {
                // Draws from 1 up to maxAnimations - 1; with the default of 2 this is always 1.
                int random = UnityEngine.Random.Range(1, maxAnimations);
                // Matching the pose just shown skips the second pose and restarts the routine
                // straight away.
                if(random == randAnim)
                {
                    StartCoroutine(Reached());
                }
                else
                {
                    animator.SetInteger("State", random);
                    yield return new WaitForSeconds(animTime);
                    if (!this.moving)
                    {
                        StartCoroutine(Reached());
                    }
                    else
                    {
                        yield break;
                    }
                }
            }
            
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// Uses the same arrival latch as random walking, but ApproachPlayer makes Update start
    /// TalkToPlayer on arrival instead of Reached.
    /// </summary>
    public void GoToPlayer()
    {
        this.StopAllCoroutines();
        this.go = true;
        this.moving = true;
        this.state = PizzeriaHiker.State.ApproachPlayer;
        this.SetDestination(playerPosition);
    }
    /// <summary>
    /// After a 1-second pause it waits for the player to stop consuming or talking and for any
    /// running conversation with mike to end, then opens branch 5 with mike frozen and the player
    /// seated. Setting hitchHikeConvoDone routes later clicks to the final conversation.
    /// </summary>
    public IEnumerator TalkToPlayer()
    {
        yield return new WaitForSeconds(1);

        while (pizzeriaGameManager.currentPlayerState == PizzeriaGameManager.PlayerState.Consuming || pizzeriaGameManager.playerTalking)
        {
            yield return null;
        }
        while (pizzerriaUIManager.inCoversation && mike.state == MikePizzeria.State.InConversation)
        {
            yield return null;
        }

        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1, 0.5f));

        DialogueLua.SetVariable(civilianConvoIndexVariable, 5);
        DialogueManager.StartConversation(civilianConvoDataBase);

        mike.LookAtHiker();
        // Animator speed 0 freezes mike's current pose for the length of the talk; his later reset
        // is handled by mike's own methods.
        mike.animator.speed = 0;

        pizzeriaPlayerController.LookHereHiker();
        pizzeriaPlayerController.TriggerTalkingSitting();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzerriaUIManager.DisableControlTextAndItemUse(true);

        inConversation = true;
        hitchHikeConvoDone = true;
    }
    /// <summary>
    /// walkingOutside, once set, lets OpenDoor and CloseDoor act on the door.
    /// </summary>
    public void GoFarAway()
    {
        this.go = true;
        this.moving = true;
        SetDestination(farawayTransform);
        walkingOutside = true;
        // Setting GoToOutside after SetDestination keeps Update from treating the arrival as a
        // random-walk stop.
        this.state = PizzeriaHiker.State.GoToOutside;
    }

    /// <summary>
    /// Ends the hitch-hike talk: fades both head rigs out, resets mike and the player, sends the
    /// hiker outside and hands the next conversation to mike.
    /// </summary>
    public void ExitConversation()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 0f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end

        mike.LookReset();

        pizzeriaPlayerController.LookHereHobo();
        pizzeriaPlayerController.EndTalkingSitting();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzerriaUIManager.EnableControlTextAndItemUse();

        GoFarAway();
        mike.TriggerHikerConversation();
        inConversation = false;
        pizzerriaUIManager.inCoversation = false;
    }
    /// <summary>
    /// Ends the final sitting chat. The agent was halted by StopToTalkSitting, so it is resumed and
    /// enabled before the walk outside starts.
    /// </summary>
    public void ExitConversation2()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 0f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end

        pizzeriaPlayerController.EndTalkingSitting();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.inCoversation = true;
        pizzerriaUIManager.EnableControlTextAndItemUse();

        navMeshAgent.isStopped = false;
        navMeshAgent.enabled= true;
        GoFarAway();
        inConversation = false;
        pizzerriaUIManager.inCoversation = false;
        state = State.GoToOutside;
    }

    /// <summary>
    /// Cross-fades the two head rigs over 0.5 seconds; LookAtPlayer below does the reverse.
    /// </summary>
    public void LookAtMike()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 1f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
    }
    public void LookAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRig2, 0, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
    }

    /// <summary>
    /// Ignored until GoFarAway has run, so this call has no effect before the hiker leaves.
    /// </summary>
    public void OpenDoor()
    {
        if (walkingOutside)
        {
            door.OpenDoorNotInteractible();
        }
    }
    public void CloseDoor()
    {
        if (walkingOutside)
        {
            door.Close();
        }
    }

    public void Wave()
    {
        StartCoroutine(WaveRoutine());
        
    }
    /// <summary>
    /// State 6 lies outside the 1 to 5 poses used by Reached; the hiker returns to State 1 after
    /// one second.
    /// </summary>
    IEnumerator WaveRoutine()
    {
        animator.SetInteger("State", 6);
        yield return new WaitForSeconds(1);
        animator.SetInteger("State", 1);
    }

    public void GoToIdle()
    {
        animator.SetInteger("State", 1);
    }

    public enum State
    {
        RandomWalking,
        ApproachPlayer,
        TalkToPlayer,
        GoToOutside,
        StopToTalk
    }
}
