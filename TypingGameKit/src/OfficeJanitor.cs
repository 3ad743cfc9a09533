/*
 * Drives a scripted janitor character through a fixed sequence: he walks to a restroom stall and
 * hides, jumps out at the player when the jumpscare is triggered, holds a forced conversation,
 * then wanders between cleaning points. The sequence begins when StartJanitorSequence is called or
 * when the checklist testing flags are set. ChangeState writes the enum value to the animator and
 * starts the handler for that state, and most handlers end by calling ChangeState again, so states
 * chain through coroutines rather than Update. Update only does per-frame work: camera locking,
 * turning toward the player, and detecting arrival at a cleaning point. Clicks and thrown objects
 * that hit the janitor start short random conversations, which pause the wander loop until
 * ExitConversation runs.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using Random = UnityEngine.Random;

public class OfficeJanitor : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private OfficeLayoutGameManager officeLayoutGameManager;

    [SerializeField]
    private OfficeLayoutUIManager officeLayoutUIManager;

    [SerializeField]
    private OfficeLayoutPlayerController officeLayoutPlayerController;

    [SerializeField]
    private OfficeLayoutChecklist officeLayoutChecklist;

    [SerializeField]
    private FirstPersonController firstPersonController;

    [SerializeField]
    private PhoneNoBattery phoneNoBatteryUI;

    /// <summary>
    /// During the jumpscare each entry is switched to its custom layer, and each is switched back
    /// to its original layer when the post-jumpscare talk ends; a null entry would throw in either
    /// loop.
    /// </summary>
    [SerializeField]
    private SwitchObjectLayer[] interactablesToDisable = new SwitchObjectLayer[6];

    [SerializeField]
    private Camera dialogueCamera;

    [SerializeField]
    private AllOfficeToiletsManager allOfficeToiletsManager;

    [SerializeField]
    private SkinnedMeshRenderer skinnedMeshRenderer;

    [SerializeField]
    private MeshRenderer broomMeshRenderer;

    [SerializeField]
    private GameObject phoneCallTrigger;

    [SerializeField]
    private TableManager tableManager;

    [SerializeField]
    private Camera playerCamera;

    [SerializeField]
    private GameObject jumpscareTrigger;

    /// <summary>
    /// Disabled until the sequence starts, and disabled again while the jumpscare moves the
    /// transform directly, so the agent does not fight the manual movement.
    /// </summary>
    private NavMeshAgent navMeshAgent;

    /// <summary>
    /// Arrival tolerance used only for the walk to the stall; cleaning-point arrival uses a fixed
    /// 0.1 instead.
    /// </summary>
    [SerializeField]
    private float reachDistance = 0.4f;

    [SerializeField]
    private float conversationRange = 2;

    /// <summary>
    /// Duration in seconds of a FaceTarget turn, not a speed.
    /// </summary>
    [SerializeField]
    private float faceTargetRotationSeconds = 0.4f;

    [SerializeField]
    private Light jumpscareLight;

    /// <summary>
    /// Multiplied by deltaTime as a Lerp factor each frame; at 15 and 60 fps the camera closes 25%
    /// of the remaining angle per frame.
    /// </summary>
    [SerializeField]
    private float lockedJumpscareCameraSnapSpeed = 15;

    [SerializeField]
    private GameObject antiPlayerPushCapsule;

    public Animator animator;

    public Rig headRig;

    public Transform playerLookHere;
    public Transform lockPointL;
    public Transform lockPointR;
    [SerializeField]
    private Transform lockPointParent;

    public State currentState;

    /// <summary>
    /// The integer value of each member is written to the animator, so reordering members changes
    /// which animation each state plays.
    /// </summary>
    public enum State
    {
        WaitIdle,
        WalkTowardsStall,
        JumpscareMoveToPlayer,
        JumpscareTalkToPlayer,
        WalktowardsCleaningPoint,
        CleanFloor
    }

    public bool moving;
    /// <summary>
    /// Set when a new cleaning destination is chosen and cleared on arrival, so arrival starts the
    /// cleaning coroutine once per trip even though Update checks distance every frame.
    /// </summary>
    private bool go;

    [Header("Transform Points")]
    [SerializeField]
    private Transform janitorStartPosition;
    [SerializeField]
    private List<JanitorPoints> janitorPoints;

    [SerializeField]
    private float speedToPoint1 = 6;
    [SerializeField]
    private float speedToPoint2 = 4;

    /// <summary>
    /// Shared by both random conversation pickers; -1 means no conversation has been picked yet.
    /// </summary>
    private int lastRandomConvoIndex = -1;
    [Range(0, 3)]
    [SerializeField]
    private int playerStallIndex;
    [Header("Cleaning Setup")]
    [SerializeField]
    private Transform[] cleaningPoints;
    private Vector3 lookPos;
    /// <summary>
    /// The last destination passed to SetDestination; the stall walk and the cleaning walk both
    /// measure arrival against it.
    /// </summary>
    private Vector3 navTarget;

    private int stateParam;

    bool goingToWaypoint1;
    bool goingToWaypoint2;

    bool rotating;

    bool handlingJumpscare;
    /// <summary>
    /// True when the player could not see both lock points at jumpscare time; while true, Update
    /// turns the player camera toward playerLookHere every frame.
    /// </summary>
    bool lockedJumpscare;

    bool talkingPostJumpscare;
    bool playFootStepSounds;
    [SerializeField]
    private GameObject footstepSystem;

    public bool canTalk;

    bool sequenceStarted;

    bool playingCleaningAnim;

    /// <summary>
    /// True during a random conversation; blocks a second conversation and keeps the cleaning loop
    /// from moving on.
    /// </summary>
    bool stopToTalk;

    /// <summary>
    /// Set 2.5 seconds into the post-jumpscare wait; while true, Update turns the janitor toward
    /// the player and skips the cleaning-arrival check.
    /// </summary>
    bool stopToTalkUnlockedJumpscare;

    [SerializeField]
    private float preJumpscareSoundDelay = 0.5f;
    [SerializeField]
    [Range(0, 1)]
    private float hummingVolumeWhenWalkingTowardsTheStall = 0.12f;

    public bool disablePhoneAccess;

    [Header("Sounds")]
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip[] footStepsSounds = new AudioClip[6];

    [SerializeField]
    private float heartBeatSoundDelay;
    [SerializeField]
    private float gaspSoundDelay;
    [SerializeField]
    private float awkwardSoundDelay;
    [SerializeField]
    private AudioSource hummingAudioSource;
    [SerializeField]
    private AudioClip hummingSound;
    /// <summary>
    /// Original volumes are cached at start because the stall walk lowers them and the end of the
    /// post-jumpscare conversation restores them.
    /// </summary>
    float originalHummingVolume;

    [SerializeField]
    private AudioSource doorAS;
    [SerializeField]
    [Range(0, 1)]
    private float doorOpenVolumeWhenWalkingTowardsTheStall = 0.15f;
    float originalDoorOpenVolume;

    public void Start()
    {
        originalHummingVolume = hummingAudioSource.volume;
        originalDoorOpenVolume = doorAS.volume;

        footstepSystem.gameObject.SetActive(false);

        navMeshAgent = GetComponent<NavMeshAgent>();
        antiPlayerPushCapsule.SetActive(false);
        // The agent stays off until StartJanitorSequence, so the janitor does not path anywhere
        // while idle at his placed position.
        navMeshAgent.enabled = false;
        sequenceStarted = false;

        animator = GetComponent<Animator>();
        stateParam = Animator.StringToHash("state");

        headRig.weight = 0;
        jumpscareLight.intensity = 0;

        // Probe blending stays off until the post-jumpscare conversation ends and
        // EnableBlendProbes runs.
        DisableBlendProbes();



        jumpscareTrigger.SetActive(false);

        hummingAudioSource.loop = true;
        hummingAudioSource.clip = hummingSound;
        hummingAudioSource.Stop();

        // Jumpscare test mode: place the janitor at the stall point and arm the trigger directly,
        // skipping the walk from the start position unless the walk test flag is also set.
        if (officeLayoutChecklist.testingJumpscare && ChecklistAccess.IsGlobalTestingEnabled())
        {
            jumpscareTrigger.SetActive(true);
            transform.SetPositionAndRotation(janitorPoints[playerStallIndex].JanitorStallPoint.position, janitorPoints[playerStallIndex].JanitorStallPoint.rotation);

            AssignPlayerStall(playerStallIndex);


            if (!officeLayoutChecklist.testingWalkTowardsRestroom && ChecklistAccess.IsGlobalTestingEnabled())
            {
                // Here the agent is still disabled, because StartJanitorSequence has not run in
                // this branch.
                ChangeState(State.WalkTowardsStall);
            }
        }


        if (officeLayoutChecklist.testingWalkTowardsRestroom && ChecklistAccess.IsGlobalTestingEnabled())
        {
            StartJanitorSequence();
        }
    }

    public void StartJanitorSequence()
    {
        // Guards against a second call teleporting the janitor back to the start and starting a
        // second walk coroutine.
        if (sequenceStarted)
        {
            return;
        }

        sequenceStarted = true;
        navMeshAgent.enabled = true;
        jumpscareTrigger.SetActive(true);
        transform.SetPositionAndRotation(janitorStartPosition.position, janitorStartPosition.rotation);
        ChangeState(State.WalkTowardsStall);
    }

    private void Update()
    {
        // The locked case pulls the camera toward the janitor each frame until
        // ExitPostJumpscareConversation clears the flag.
        if (lockedJumpscare)
        {
            Vector3 targetDirection = playerLookHere.position - playerCamera.transform.position;
            playerCamera.transform.rotation = Quaternion.Lerp(playerCamera.transform.rotation, Quaternion.LookRotation(targetDirection), Time.deltaTime * lockedJumpscareCameraSnapSpeed);
        }

        if (stopToTalk)
        {
            FaceTargetInsideUpdate(firstPersonController.transform.position);
        }

        if (stopToTalkUnlockedJumpscare)
        {
            Vector3 toPlayer = firstPersonController.transform.position - transform.position;
            toPlayer.y = 0;
            // Angle is measured on the horizontal plane because the y of the offset is zeroed; the
            // janitor only turns while the player is more than 25 degrees off his forward.
            float angleToPlayer = Vector3.Angle(transform.forward, toPlayer);

            if (angleToPlayer > 25)
            {
                FaceTargetInsideUpdate(firstPersonController.transform.position);
            }

        }

        else if (currentState == State.WalktowardsCleaningPoint)
        {
            // Fixed 0.1 tolerance; if the agent stops further than this from the point, the
            // cleaning coroutine never starts.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                FaceTargetInsideUpdate(lookPos);

                if (go)
                {
                    moving = false;
                    StartCoroutine(PlayCleaningAnimationOnReaching());
                    go = false;
                }
            }
        }

    }

    /// <summary>
    /// Stores the stall index and moves the lock point parent to that stall's first jumpscare
    /// point, so the visibility check at jumpscare time uses points near where the janitor will
    /// appear.
    /// </summary>
    public void AssignPlayerStall(int index)
    {
        playerStallIndex = index;

        if (officeLayoutChecklist.testingJumpscare && ChecklistAccess.IsGlobalTestingEnabled())
        {
            transform.SetPositionAndRotation(janitorPoints[playerStallIndex].JanitorStallPoint.position, janitorPoints[playerStallIndex].JanitorStallPoint.rotation);
        }
        lockPointParent.transform.position = janitorPoints[playerStallIndex].JumpscarePoint1.position;
    }
    public void TriggerJumpscare()
    {
        ChangeState(State.JumpscareMoveToPlayer);
    }

    /// <summary>
    /// Sets the animator parameter to the enum value, then starts the state's handler; several
    /// handlers overwrite that parameter right away, for example WalktowardsCleaningPoint writes 1
    /// after this writes 4.
    /// </summary>
    private void ChangeState(State newState)
    {
        currentState = newState;
        int index = (int)newState;
        animator.SetInteger(stateParam, index);

        switch (newState)
        {
            case State.WaitIdle:
                WaitIdle();
                break;

            case State.WalkTowardsStall:
                StartCoroutine(WalkTowardsStall());
                break;

            case State.JumpscareMoveToPlayer:
                StartCoroutine(JumpscareMoveToPlayer());
                break;

            case State.JumpscareTalkToPlayer:
                StartCoroutine(PostJumpscareConvo());
                break;

            case State.WalktowardsCleaningPoint:
                WalktowardsCleaningPoint();
                break;

            case State.CleanFloor:
                CleanFloor();
                break;
        }
    }

    void WaitIdle()
    {
        navMeshAgent.isStopped = true;
        animator.SetInteger(stateParam, 0);
    }

    /// <summary>
    /// Walks on the navmesh to the chosen stall point, then hides the body and broom so the janitor
    /// is unseen inside the stall until the jumpscare shows them again.
    /// </summary>
    IEnumerator WalkTowardsStall()
    {
        // Door and humming volumes are lowered for this walk only; ExitPostJumpscareConversation
        // restores the cached originals.
        doorAS.volume = doorOpenVolumeWhenWalkingTowardsTheStall;
        hummingAudioSource.volume = hummingVolumeWhenWalkingTowardsTheStall;
        hummingAudioSource.Play();

        navMeshAgent.isStopped = false;
        animator.SetInteger(stateParam, 1);
        SetDestination(janitorPoints[playerStallIndex].JanitorStallPoint);
        StartCoroutine(PlayFootstepsCoroutine());

        // Polls each frame until within reachDistance of the stall point.
        while (Vector3.Distance(navTarget, transform.position) > reachDistance)
        {
            yield return null;
        }

        skinnedMeshRenderer.enabled = false;
        broomMeshRenderer.enabled = false;

        hummingAudioSource.Stop();

        // Clearing this flag ends the footstep loop after its current wait finishes.
        playFootStepSounds = false;
        
        // lookPos is one unit along the stall point's forward, so the janitor turns to match the
        // stall point's facing.
        FaceTarget(lookPos);

        ChangeState(State.WaitIdle);

        moving = false;

    }

    /// <summary>
    /// Moves the janitor to the player in two straight legs without the navmesh, then starts the
    /// post-jumpscare conversation state.
    /// </summary>
    IEnumerator JumpscareMoveToPlayer()
    {
        disablePhoneAccess = true;
        PlayJumpscareSounds();

        skinnedMeshRenderer.enabled = true;
        broomMeshRenderer.enabled = true;
        officeLayoutPlayerController.LookHereJanitor();
        canTalk = true;
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Talking);

        jumpscareTrigger.SetActive(false);

        // Raycasts skip the janitor during the jumpscare; ExitPostJumpscareConversation restores
        // the Default layer.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        goingToWaypoint1 = true;
        animator.SetInteger("State", 2);

        // The agent is disabled so writes to transform.position below are not overridden by
        // navmesh movement.
        navMeshAgent.enabled = false;

        headRig.weight = 1;

        var jumpscarePoints = janitorPoints[playerStallIndex];

        float speed = speedToPoint1;

        // Runs alongside the movement loops: it chooses between the locked and unlocked jumpscare
        // and fades in the light.
        StartCoroutine(HandleJumpscareElements());

        while (goingToWaypoint1)
        {
            // At speedToPoint1 = 6 and 60 fps each frame moves 0.1 units toward the first point.
            float step = speed * Time.deltaTime;

            transform.position = Vector3.MoveTowards(transform.position, jumpscarePoints.JumpscarePoint1.position, step);

            if (Vector3.Distance(jumpscarePoints.JumpscarePoint1.position, transform.position) <= 0.05f)
            {
                goingToWaypoint1 = false;
                goingToWaypoint2 = true;
            }

            yield return null;
        }
        speed = speedToPoint2;

        while (goingToWaypoint2)
        {
            float step = speed * Time.deltaTime;

            transform.position = Vector3.MoveTowards(transform.position, jumpscarePoints.JumpscarePoint2.position, step);

            // Turns toward the look-at point every frame of this leg; calls made while a turn is
            // running return at once.
            FaceTarget(jumpscarePoints.JumpscareLookAtPoint.position);

            if (Vector3.Distance(jumpscarePoints.JumpscarePoint2.position, transform.position) <= 0.03f)
            {
                // The agent is re-enabled and stopped at the second point so later states can use
                // isStopped and SetDestination.
                navMeshAgent.enabled = true;    
                navMeshAgent.isStopped = true;
                animator.SetInteger(stateParam, 0);
                goingToWaypoint2 = false;
            }

            yield return null;
        }

        ChangeState(State.JumpscareTalkToPlayer);
    }



    /// <summary>
    /// Resumes navmesh walking and picks the next cleaning point; the walk animation value 1
    /// replaces the 4 that ChangeState wrote.
    /// </summary>
    void WalktowardsCleaningPoint()
    {
        canTalk = true;
        navMeshAgent.isStopped = false;
        animator.SetInteger(stateParam, 1);
        MoveToRandomCleaningPoint();
    }

    void CleanFloor()
    {
        canTalk = true;
        animator.SetInteger(stateParam, 3);
        navMeshAgent.isStopped = true;
    }

    /// <summary>
    /// Runs once per jumpscare because of the handlingJumpscare guard; decides whether the player's
    /// view must be forced, then raises the light.
    /// </summary>
    private IEnumerator HandleJumpscareElements()
    {
        if (handlingJumpscare)
        {
            yield break;
        }
        handlingJumpscare = true;

        foreach(var i in interactablesToDisable)
        {
            i.SwitchToCustomLayer();
        }
        Vector3 viewportPosL = playerCamera.WorldToViewportPoint(lockPointL.position);
        Vector3 viewportPosR = playerCamera.WorldToViewportPoint(lockPointR.position);

        // Viewport x and y between 0 and 1 mean on screen, and z above 0 means in front of the
        // camera; only when both lock points pass all of these is the player left in control, with
        // the capsule that stops the janitor pushing the player.
        if (viewportPosL.x > 0 && viewportPosL.x < 1 && viewportPosL.y > 0 && viewportPosL.y < 1 && viewportPosL.z > 0 && viewportPosR.x > 0 && viewportPosR.x < 1 && viewportPosR.y > 0 && viewportPosR.y < 1 && viewportPosR.z > 0)
        {
            lockedJumpscare = false;
            antiPlayerPushCapsule.SetActive(true);
        }
        else
        {
            // Otherwise player input is turned off and Update swings the camera to the janitor.
            firstPersonController.enabled = false;
            lockedJumpscare = true;
        }

        yield return new WaitForSeconds(1);

        float targetIntensity = 0.6f;
        float duration = 3;
        float timer = 0;

        // Linear ramp from 0 to 0.6 over 3 seconds; at 1.5 seconds the intensity is 0.3, and the
        // last frame, where timer reaches 3, sets exactly 0.6.
        while (timer < duration)
        {
            timer += Time.deltaTime;
            float intensity = Mathf.Lerp(0, targetIntensity, timer / duration);
            jumpscareLight.intensity = intensity;
            yield return null;
        }

        handlingJumpscare = false;
    }

    /// <summary>
    /// Waits 5 seconds, with the janitor starting to turn toward the player at 2.5 seconds, then
    /// waits until the player is within conversationRange before starting the forced conversation.
    /// </summary>
    IEnumerator PostJumpscareConvo()
    {
        officeLayoutUIManager.DisableControlTextAndItemUse(true);
        navMeshAgent.isStopped = true;

        animator.SetInteger(stateParam, 0);

        float waitTime = 5;

        StartCoroutine(StartRotatingTowardsPlayerAfter(2.5f));

        yield return new WaitForSeconds(waitTime);

        bool withinConvoRange = false;
        withinConvoRange = Vector3.Distance(transform.position, firstPersonController.transform.position) <= conversationRange;

        // Polls every frame with no time limit; the conversation starts only once the player comes
        // close enough.
        while (!withinConvoRange)
        {
            if (Vector3.Distance(transform.position, firstPersonController.transform.position) <= conversationRange)
            {
                withinConvoRange = true;
            }

            yield return null;
        }

        // Turning in Update stops here so the timed FaceTarget turn below, or none in the locked
        // case, decides the final facing.
        stopToTalkUnlockedJumpscare = false;

        if (!lockedJumpscare)
        {
            // The second argument is a duration, so this turn takes 5 seconds.
            FaceTarget(firstPersonController.transform.position, 5);
            StartCoroutine(TalkToPlayerPostJumpscare());
        }

        else
        {
            StartCoroutine(TalkToPlayerPostJumpscare());
        }
    }

    IEnumerator StartRotatingTowardsPlayerAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        stopToTalkUnlockedJumpscare = true;
    }

    /// <summary>
    /// Starts the scripted conversation and keeps easing the camera toward the janitor until
    /// ExitPostJumpscareConversation clears talkingPostJumpscare.
    /// </summary>
    private IEnumerator TalkToPlayerPostJumpscare()
    {
        firstPersonController.enabled = false;
        talkingPostJumpscare = true;
        officeLayoutPlayerController.LookHereJanitor();
        canTalk = true;
        officeLayoutGameManager.officeLayoutUIManager.SetYellowDialogueCanvas();

        //Set the dialogue variable
        if (officeLayoutPlayerController.currentHoldingObject != null)
        {
            //Player is holding something
            if (officeLayoutPlayerController.currentHoldingObject.GetComponent<CoffeeCup>() == null)
            {
                //Player is not holding coffee
                DialogueLua.SetVariable("OfficeConversations", 3);
            }
            else
            {
                // 2 is chosen only when the held object has a CoffeeCup component; an empty hand
                // and any other object both choose 3.
                DialogueLua.SetVariable("OfficeConversations", 2);
            }
        }
        else
        {
            DialogueLua.SetVariable("OfficeConversations", 3);
        } 

        DialogueManager.StartConversation("First Conversation at Office");
        officeLayoutGameManager.uiManager.inCoversation = true;
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Talking);
        dialogueCamera.gameObject.SetActive(true);
        while (talkingPostJumpscare)
        {
            Vector3 targetDirection = playerLookHere.position - playerCamera.transform.position;
            // The snap speed keeps the locked case tight, while the unlocked case uses a softer
            // factor of 4.
            float rotationSpeed = lockedJumpscare ? lockedJumpscareCameraSnapSpeed : 4;
            playerCamera.transform.rotation = Quaternion.Lerp(playerCamera.transform.rotation, Quaternion.LookRotation(targetDirection), Time.deltaTime * rotationSpeed);
            yield return null;
        }
    }

    /// <summary>
    /// Ends the forced conversation: returns control, restores audio, layers, lighting and
    /// interactables, marks the restroom as used, and sends the janitor off to clean.
    /// </summary>
    public void ExitPostJumpscareConversation()
    {
        disablePhoneAccess = false;

        doorAS.volume = originalDoorOpenVolume;

        footstepSystem.gameObject.SetActive(true);

        talkingPostJumpscare = false;

        stopToTalkUnlockedJumpscare = false;

        antiPlayerPushCapsule.SetActive(false);

        // The layer is set to Default here and again 0.5 seconds later by ConversationTimeout.
        gameObject.layer = LayerMask.NameToLayer("Default");

        officeLayoutGameManager.officeLayoutUIManager.inCoversation = false;
        
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Walking);
        
        officeLayoutPlayerController.ResetToDefaultZoom();
        officeLayoutUIManager.EnableControlTextAndItemUse();
        
        dialogueCamera.gameObject.SetActive(false);
        
        StartCoroutine(ConversationTimeout());
        
        firstPersonController.enabled = true;

        EnableBlendProbes();
        jumpscareLight.enabled = false;
        // The agent must be enabled before the ChangeState below, since WalktowardsCleaningPoint
        // sets isStopped and a destination on it.
        navMeshAgent.enabled = true;

        lockedJumpscare = false;

        hummingAudioSource.volume = originalHummingVolume;
        hummingAudioSource.Play();

        ResetLook();

        tableManager.usedRestroom = true;

        foreach (var i in interactablesToDisable)
        {
            i.SwitchToOriginalLayer();
        }

        phoneCallTrigger.gameObject.SetActive(true);
        ChangeState(State.WalktowardsCleaningPoint);
    }


    public void LookAtPlayer()
    {
        // Weight 1 makes the head follow the rig target; the call below with weight 0 releases it.
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1, 0.5f));
    }

    public void ResetLook()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0, 0.5f));
    }

    private void FaceTarget(Vector3 destination, float rotationSpeed)
    {
        StartCoroutine(FaceTargetCoroutine(destination, rotationSpeed, null));
    }

    private void FaceTarget(Vector3 destination)
    {
        StartCoroutine(FaceTargetCoroutine(destination, faceTargetRotationSeconds, null));
    }

    void FaceTarget(Vector3 destination, System.Action callback)
    {
        StartCoroutine(FaceTargetCoroutine(destination, faceTargetRotationSeconds, callback));
    }

    /// <summary>
    /// Turns about the vertical axis only, because the y of the direction is zeroed. A call made
    /// while another turn runs exits at once without invoking its callback.
    /// </summary>
    private IEnumerator FaceTargetCoroutine(Vector3 destination, float seconds, System.Action callback)
    {
        if (rotating)
        {
            yield break;

        }

        rotating = true;

        Vector3 direction = destination - transform.position;
        direction.y = 0;
        Quaternion targetRotation = Quaternion.LookRotation(direction);

        float timer = 0;

        while (timer < seconds)
        {
            // Slerping from the current rotation by timer / seconds makes the turn close in faster
            // as time passes; the rotation is then set to the exact target after the loop.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, timer / seconds);
            timer += Time.deltaTime;
            yield return null;
        }

        transform.rotation = targetRotation;
        rotating = false;
        callback?.Invoke();
    }

    void FaceTargetInsideUpdate(Vector3 destination)
    {
        Vector3 direction = destination - transform.position;
        direction.y = 0;
        Quaternion targetRotation = Quaternion.LookRotation(direction);
        // A frame-rate-scaled step: at 60 fps the factor is 0.05, so each frame closes 5% of the
        // remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 3 * Time.deltaTime);
    }

    /// <summary>
    /// Records lookPos for the facing turn on arrival and navTarget for the arrival checks, then
    /// sends the agent there.
    /// </summary>
    void SetDestination(Transform target)
    {
        moving = true;
        lookPos = target.position + target.forward;
        animator.SetInteger("State", 1);

        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
    }


    /// <summary>
    /// Clicks are ignored while the phone is in use; otherwise a random conversation starts.
    /// </summary>
    public void Clicked(System.Action removedFromHand = null)
    {
        if (phoneNoBatteryUI.UsingPhone)
        {
            return;
        }

        StartRandomConversation();
    }

    #region RANDOM CONVERSATIONS
    /// <summary>
    /// Stops the janitor, freezes the player and starts a randomly chosen conversation;
    /// ExitConversation undoes this.
    /// </summary>
    private void StartRandomConversation()
    {
        if (stopToTalk)
        {
            return;
        }

        if (phoneNoBatteryUI.UsingPhone)
        {
            phoneNoBatteryUI.ClosePhoneInConversation();
        }

        stopToTalk = true;
        hummingAudioSource.Pause();
        firstPersonController.enabled = false;
        // The janitor is taken off the raycast layer during the talk so clicks do not reach him;
        // ConversationTimeout restores the Default layer 0.5 seconds after the talk ends.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        navMeshAgent.isStopped = true;

        animator.SetInteger(stateParam, 0);

        officeLayoutUIManager.DisableControlTextAndItemUse(true);
        officeLayoutGameManager.officeLayoutUIManager.SetYellowDialogueCanvas();

        //Get index

        int index = Random.Range(4, 8);

        // Up to four re-rolls to avoid repeating the last conversation; if the last check still
        // matches, the final roll is used and lastRandomConvoIndex stays unchanged.
        for (int i = 0; i < 4; i++)
        {
            if (index == lastRandomConvoIndex)
            {
                index = Random.Range(4, 8);
            }

            else
            {
                lastRandomConvoIndex = index;
                break;
            }
        }

        DialogueLua.SetVariable("OfficeConversations", index);

        DialogueManager.StartConversation("First Conversation at Office");

        dialogueCamera.gameObject.SetActive(true);
        officeLayoutPlayerController.LookHereJanitor();
        officeLayoutGameManager.uiManager.inCoversation = true;
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Talking);
    }

    /// <summary>
    /// Same flow as StartRandomConversation, started when a thrown object hits the janitor and
    /// drawing from a separate range of conversation values.
    /// </summary>
    void StartRandomHitConvo()
    {
        Debug.Log("Starting Random Hit Convo");

        if (stopToTalk)
        {
            return;
        }

        if (phoneNoBatteryUI.UsingPhone)
        {
            phoneNoBatteryUI.ClosePhoneInConversation();
        }

        stopToTalk = true;
        hummingAudioSource.Pause();
        firstPersonController.enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        navMeshAgent.isStopped = true;

        animator.SetInteger(stateParam, 0);

        officeLayoutUIManager.DisableControlTextAndItemUse(true);
        officeLayoutGameManager.officeLayoutUIManager.SetYellowDialogueCanvas();

        //Get index

        int index = Random.Range(17,21);

        for (int i = 0; i < 4; i++)
        {
            if (index == lastRandomConvoIndex)
            {
                index = Random.Range(17, 21);
            }

            else
            {
                lastRandomConvoIndex = index;
                break;
            }
        }

        DialogueLua.SetVariable("OfficeConversations", index);

        DialogueManager.StartConversation("First Conversation at Office");

        dialogueCamera.gameObject.SetActive(true);
        officeLayoutPlayerController.LookHereJanitor();
        officeLayoutGameManager.uiManager.inCoversation = true;
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Talking);
    }

    /// <summary>
    /// Resumes the activity that the conversation interrupted: walking resumes the agent with
    /// animation 1, cleaning keeps the agent stopped with animation 3, and any other state writes
    /// -1.
    /// </summary>
    public void ExitConversation()
    {
        int animState = -1;

        if(currentState == State.WalktowardsCleaningPoint)
        {
            animState = 1;
            navMeshAgent.isStopped = false;
        }

        else if(currentState == State.CleanFloor)
        {
            animState = 3;
        }

        animator.SetInteger(stateParam, animState);
     
        firstPersonController.enabled = true;      
        officeLayoutGameManager.uiManager.inCoversation = false;
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Walking);
        officeLayoutUIManager.EnableControlTextAndItemUse();
        dialogueCamera.gameObject.SetActive(false);
        officeLayoutPlayerController.ResetToDefaultZoom();
        StartCoroutine(ConversationTimeout());

        hummingAudioSource.Play();

        stopToTalk = false;
    }

    
    IEnumerator ConversationTimeout()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.layer = LayerMask.NameToLayer("Default");
    }
    #endregion


    #region WALK TO RANDOM CLEANING POINT
    /// <summary>
    /// Runs once per arrival because of the playingCleaningAnim guard: cleans for a random 5 to 6
    /// seconds, waits out any conversation in progress, then walks to another point.
    /// </summary>
    IEnumerator PlayCleaningAnimationOnReaching()
    {
        if (playingCleaningAnim)
        {
            yield break;
        }

        playingCleaningAnim = true;

        // ChangeState(CleanFloor) writes 5 to the animator; the next line replaces it with the
        // cleaning animation value 3.
        ChangeState(State.CleanFloor);

        animator.SetInteger(stateParam, 3);

        float timeToWait = Random.Range(5f, 6f);

        yield return new WaitForSeconds(timeToWait);

        // Keeps the janitor in place until ExitConversation clears stopToTalk, so he does not walk
        // off mid-conversation.
        while (stopToTalk)
        {
            yield return null;
        }


        playingCleaningAnim = false;

        ChangeState(State.WalktowardsCleaningPoint);
    }

    /// <summary>
    /// Picks any point except slot 0, then swaps the chosen point into slot 0 so it cannot be
    /// picked next time. For example, with [A,B,C,D] and a roll of 2 the array becomes [C,B,A,D]
    /// and the next pick is from B, A or D. The array needs at least two points.
    /// </summary>
    public void MoveToRandomCleaningPoint()
    {
        go = true;
        int destination = Random.Range(1, cleaningPoints.Length);
        moving = true;
        Transform nextPoint = cleaningPoints[destination];

        SetDestination(nextPoint);

        cleaningPoints[destination] = cleaningPoints[0];
        cleaningPoints[0] = nextPoint;
    }
    #endregion

    #region MATERIAL STUFF
    void EnableBlendProbes()
    {
        skinnedMeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;
        skinnedMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.BlendProbes;

        broomMeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;
        broomMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.BlendProbes;
    }

    void DisableBlendProbes()
    {
        skinnedMeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        skinnedMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        broomMeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        broomMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }
    #endregion

    private void PlayJumpscareSounds()
    {
        // Each sound starts after its own delay, measured from the same moment, so their order
        // comes from the inspector values.
        GenericAudioReferences.instance.jumpscare1.PlayDelayed(preJumpscareSoundDelay);
        GenericAudioReferences.instance.gasp.PlayDelayed(gaspSoundDelay);
        GenericAudioReferences.instance.mikeAwkward.PlayDelayed(awkwardSoundDelay);
        StartCoroutine(HeartBeatAndFade());
    }

    /// <summary>
    /// Starts the heartbeat after its delay, lets it play for 2 seconds, then hands the source to
    /// FadeAudioSource to fade it out.
    /// </summary>
    private IEnumerator HeartBeatAndFade()
    {
        yield return new WaitForSeconds(heartBeatSoundDelay);
        GenericAudioReferences.instance.nonFatalHeartbeat.Play();
        yield return new WaitForSeconds(2);
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(GenericAudioReferences.instance.nonFatalHeartbeat,3,0));
    }

    /// <summary>
    /// Plays a random step clip and waits 0.5 seconds plus that clip's length; a 0.4-second clip
    /// gives 0.9 seconds between steps. The flag is only checked after both waits, so a step
    /// already scheduled can still play once it has been cleared.
    /// </summary>
    IEnumerator PlayFootstepsCoroutine()
    {
        if (playFootStepSounds)
        {
            yield break;
        }

        playFootStepSounds = true;

        while (playFootStepSounds)
        {
            int clipIndex = Random.Range(0, footStepsSounds.Length);
            audioSource.clip = footStepsSounds[clipIndex];
            audioSource.Play();
            yield return new WaitForSeconds(0.5f);

            yield return new WaitForSeconds(audioSource.clip.length);
        }
    }

    /// <summary>
    /// Reacts only to the Holdable the player threw most recently, while the player controller
    /// still flags the throw as recent; any other collision is logged and ignored.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        Holdable potentiallyHit = collision.gameObject.GetComponent<Holdable>();

        if(potentiallyHit == null)
        {
            Debug.Log("Collided with NON-HOLDABLE :o ");
            return;
        }

        if (officeLayoutPlayerController.playerhasRecentlyThrown && officeLayoutPlayerController.lastThrowHoldable == potentiallyHit)
        {
            Debug.Log("Collided with HOLDABLE can or cup :)");

            // A 2-second cooldown stops one bouncing object from starting repeated hit
            // conversations.
            if (canStartHitConvo)
            {
                canStartHitConvo = false;
                StartRandomHitConvo();
                StartCoroutine(HitConvoCooldown());
                
            }
        }
    }

    bool canStartHitConvo = true;
    IEnumerator HitConvoCooldown()
    {
        yield return new WaitForSeconds(2);
        canStartHitConvo = true;

    }

    GameObject Iinteractable.gameObject { get { return gameObject; } }

    [System.Serializable]
    public class JanitorPoints
    {
        public Transform JanitorStallPoint;
        public Transform JumpscarePoint1;
        public Transform JumpscarePoint2;
        public Transform JumpscareLookAtPoint;
    }
}
