/*
 * Drives a character at a cabin door. Each frame, Update ends navmesh walks on arrival, chains
 * one-shot animations into follow-up idles, and, while enabled, casts a ray from the mouse
 * position to report whether the player is looking at the character. Public methods, called from
 * scene triggers and events, start sequences: knocking or ringing until a conversation starts,
 * waiting and then walking to the porch for a conversation, walking to the cellar door and kicking
 * it, and screaming then running off. Every animation change goes through ChangeState, which sets
 * currentPlayingAnimString and nextAnimationState for the chaining step.
 * SetPlayerHasReachedStaircase must run before any knocking, because it fills the sound array and
 * volume that knocking reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using UnityEngine.PlayerLoop;

public class HikerCabinController : MonoBehaviour
{
    #region Variables
    #region Inspector Variables
    [Header("Component References")]
    [SerializeField] Animator animator;
    [SerializeField] NavMeshAgent navMeshAgent;
    [SerializeField] UIManager uiManager;

    [Header("External References")]
    [SerializeField] TriggerActionOnInteract hikerConvoTriggerOnDoor;
    [SerializeField] Light revealLight;
    [SerializeField] float revealLightIntensity = 1.96f;
    /// <summary>
    /// These bounds use the float overload of Random.Range, so each gap can be any value in the
    /// range. For example, 3 and 6 can give a gap of 4.37 seconds.
    /// </summary>
    [SerializeField] float knockingDelayMin = 3f;
    [SerializeField] float knockingDelayMax = 6f;
    [SerializeField] float kickingDelayMin = 3f;
    [SerializeField] float kickingDelayMax = 6f;
    /// <summary>
    /// Seconds between starting the kick crossfade and playing the impact sound, so the sound
    /// follows the animation instead of starting with it.
    /// </summary>
    [SerializeField] float kickingSoundDelay = 0.5f;

    [Header("Transform Points")]
    [SerializeField] Transform hikerPorchEvilStuffPoint;
    [SerializeField] Transform hikerCellarDoorWalkPoint;
    [SerializeField] Transform hikerScreamRunAwayPoint;

    [Header("Animation Related")]
    [SerializeField] string idleAnimString;
    [SerializeField] string walkingAnimString;
    [SerializeField] string knockingOnDoorAnimString;
    [SerializeField] string kickingCellarDoorAnimString;
    [SerializeField] string anxiousIdle1AnimString;
    [SerializeField] string anxiousIdle2AnimString;
    [SerializeField] string anxiousIdle3AnimString;
    [SerializeField] string angryIdle1AnimString;
    [SerializeField] string angryIdle2AnimString;
    [SerializeField] string angryIdle3AnimString;
    [SerializeField] string angryIdle4AnimString;
    [SerializeField] string angryIdle5AnimString;
    [SerializeField] string angryIdle6AnimString;
    /// <summary>
    /// Pools for the random follow-up state. Knocks and anxious idles lead to an anxious idle, and
    /// kicks and angry idles lead to an angry idle, so each loop keeps varying.
    /// </summary>
    private State[] anxiousIdleStates = { State.AnxiousIdle1, State.AnxiousIdle2, State.AnxiousIdle3 };
    private State[] angryIdleStates = { State.AngryIdle1, State.AngryIdle2, State.AngryIdle3, State.AngryIdle4, State.AngryIdle5, State.AngryIdle6 };

    [Header("Rigs")]
    [SerializeField] Rig lookAtPlayerRig;

    [Header("AudioRelated")]
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip[] doorKnockSounds;
    [SerializeField] float doorKnockSFXVolume;
    [SerializeField] AudioClip[] doorBellSounds;
    [SerializeField] float doorBellSFXVolume;
    [SerializeField] AudioClip[] cellarDoorKickSounds;
    [SerializeField] float cellarDoorKickVolume;
    [SerializeField] AudioClip[] cellarDoorSFX;
    [SerializeField] float cellarDoorSFXVolume;
    [SerializeField] AudioClip screamSFX;
    [SerializeField] float screamSFXVolume;
    [SerializeField] FootstepSystem footstepSystem;
    [SerializeField] AudioSource footstepSystemAS;
    #endregion
    /// <summary>
    /// SetInteractable moves this object between the Default and Ignore Raycast layers, so whether
    /// the visibility ray can hit it depends on which of those layers this mask includes.
    /// </summary>
    [SerializeField] private LayerMask layerMask;
    private State currentState;
    /// <summary>
    /// State that HandleAnimationExitBehaviour switches to once currentPlayingAnimString has played
    /// through. ChangeState sets it for chaining states, and KnockOnce overrides it afterwards.
    /// </summary>
    private State nextAnimationState;
    private State currentAxiousIdleState;
    private State currentAngryIdleState;
    private bool stopKnocking;
    /// <summary>
    /// Gate for chaining. ChangeState clears it on every call and only chaining states set it
    /// again; it is also cleared when the chain fires, so each animation triggers at most one
    /// follow-up.
    /// </summary>
    private bool canExitTransitionFromAnimation;
    private bool canCheckIfVisibleToPlayer;
    private bool isInteractable;
    private float currentDoorSoundsVolume;
    private string currentPlayingAnimString;
    /// <summary>
    /// Assigned only by SetPlayerHasReachedStaircase; the knocking methods index into it.
    /// </summary>
    private AudioClip[] currentDoorSoundsArray;
    private Transform navTarget;
    private Vector3 lookDirection;
    /// <summary>
    /// Set to true once and never cleared, so the door trigger is switched to the seen-hiker
    /// conversation at most once.
    /// </summary>
    private bool playerHasSeenHiker;
    private bool playerCanSeeHiker;
    private bool playerIsCrouching;
    private bool stopKickingDoor;
    private bool hikerhasDetectedPlayer;
    // used to activate a toggle where when the player is not visible, the player stars Dialogue trigger
    public bool canSuddenlyLookAtPlayer;
    public event Action OnHikerVisible;
    public event Action OnHikerNotVisible;
    public event Action OnStartKickingCellarDoor;
    public event Action OnStartGoingAwayToCellarDoor;
    /// <summary>
    /// Per-walk callback, assigned (not added to) by each SetDestination call and invoked by
    /// StopWalking. It is null for the run-away walk.
    /// </summary>
    public Action OnReachDestination { get; private set; }
    public event Action OnStartConvo;
    public event Action OnEndConvo;
    private bool hasPlayedSawYouThereSFX;
    private bool hasUnlockedLoudAch;
    private enum State
    {
        Idle,
        AnxiousIdle1,
        AnxiousIdle2,
        AnxiousIdle3,
        AngryIdle1,
        AngryIdle2,
        AngryIdle3,
        AngryIdle4,
        AngryIdle5,
        AngryIdle6,
        InConversation,
        KnockingOnDoor,
        GoingToWaypoint,
        KickingCellarDoor
    }

    /// <summary>
    /// Conversation title and Lua variable shared by every StartConvo call. The index passed in is
    /// 1 when the player has not seen the hiker, 2 when they have, and 3 for the porch sequence.
    /// </summary>
    string currentConvoKey = "Hiker at door seq";
    string currentConvoVariable = "HikerConvoIndex";
    #endregion

    
    /// <summary>
    /// Looks up the child footstep system and its AudioSource each time the component is enabled,
    /// replacing whatever the inspector held. ScreamAndRunAwayCor later widens that source's range.
    /// </summary>
    private void OnEnable()
    {
        hikerConvoTriggerOnDoor.gameObject.SetActive(true);
        footstepSystem = GetComponentInChildren<FootstepSystem>();
        footstepSystemAS = footstepSystem.GetComponent<AudioSource>();
    }

 
    /// <summary>
    /// Arrival is checked before animation chaining, so a walk that ends this frame switches to
    /// Idle before the exit check reads the animator.
    /// </summary>
    void Update()
    {
        HandleStateUpdate();
        HandleAnimationExitBehaviour();
        HandleRaycastLogic();
    }


    private void HandleStateUpdate()
    {
        if (currentState == State.GoingToWaypoint)
        {
            // Arrival means within 0.1 units of the target. The state check guarantees navTarget
            // has already been set by SetDestination.
            if (Vector3.Distance(navTarget.position, transform.position) <= 0.1f)
            {
                StopWalking();
            }
        }
    }

    private void HandleRaycastLogic()
    {
        if (canCheckIfVisibleToPlayer)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // The ray only reaches 50 units and only hits colliders on layers in layerMask.
            if (Physics.Raycast(ray, out hit, 50f, layerMask))
            {
                if (hit.collider.gameObject == gameObject)
                {
                    // playerCanSeeHiker still holds the previous frame's result here, because it
                    // is set below. Marking the hiker as seen therefore needs a hit on two
                    // consecutive frames, or an external SetPlayerCanSeeHiker(true), while the
                    // player crouches.
                    if (!playerHasSeenHiker && playerCanSeeHiker && playerIsCrouching)
                    {
                        playerHasSeenHiker = true;
                        hikerConvoTriggerOnDoor.SetActionToTrigger(StartConvoPlayerSeenHiker);
                    }
                    // Visible and not-visible events fire on every checked frame, not only when
                    // visibility changes.
                    OnHikerVisible?.Invoke();
                    playerCanSeeHiker = true;
                }
                else
                {
                    OnHikerNotVisible?.Invoke();
                    playerCanSeeHiker = false;
                }
            }
            else
            {
                OnHikerNotVisible?.Invoke();
                playerCanSeeHiker = false;
            }
        }
    }

    public void SetCheckIfVisibleToPlayer(bool value)
    {
        canCheckIfVisibleToPlayer = value;
    }

    public void SetPlayerHasReachedStaircase(bool hasPlayerReachedStaircase)
    {
        // Before the staircase is reached the door bell is used; after it, knocks.
        currentDoorSoundsArray = hasPlayerReachedStaircase ? doorKnockSounds : doorBellSounds;
        currentDoorSoundsVolume = hasPlayerReachedStaircase ? doorKnockSFXVolume : doorBellSFXVolume;
    }

    public void SetInteractable(bool value)
    {
        isInteractable = value;
        gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }
    public void SetPlayerIsCrouching(bool value)
    {
        playerIsCrouching = value;
    }

    public void SetPlayerCanSeeHiker(bool value)
    {
        playerCanSeeHiker = value;
    }

    /// <summary>
    /// The Lua variable is set before the conversation starts so the conversation can read the
    /// index. StopKnocking runs last and calls StopAllCoroutines, which also cancels the head turn
    /// started just above, so it starts its own head turn afterwards.
    /// </summary>
    void StartConvo(string conversation, string variable, int convoIndex)
    {
        PixelCrushers.DialogueSystem.DialogueLua.SetVariable(variable, convoIndex);
        PixelCrushers.DialogueSystem.DialogueManager.StartConversation(conversation);
        ChangeState(State.Idle, 0.05f);
        LookAtPlayer();
        OnStartConvo?.Invoke();
        StopKnocking();

        // If the phone UI is paused when a conversation starts, it is closed.
        if (uiManager.phoneUI.isPaused)
            uiManager.phoneUI.ClosePhone();
    }

    public void StartConvoPlayerNotSeenHikerYet()
    {
        StartConvo(currentConvoKey, currentConvoVariable, 1);
    }

    public void StartConvoPlayerSeenHiker()
    {
        canSuddenlyLookAtPlayer = false;
        StartConvo(currentConvoKey, currentConvoVariable, 2);
    }

    public void EndConvo()
    {
        OnEndConvo?.Invoke();
        LookAwayFromPlayer();
        hikerConvoTriggerOnDoor.gameObject.SetActive(true);
        HideCursorAfterConvo();
    }

    public void HideCursorAfterConvo()
    {
        StartCoroutine(HideCursorAfterConvoCor());
    }

    /// <summary>
    /// Waits until the end of the current frame before hiding and locking the cursor, so this runs
    /// after the rest of that frame's updates.
    /// </summary>
    private static IEnumerator HideCursorAfterConvoCor()
    {
        yield return new WaitForEndOfFrame();

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// The agent is enabled before SetDestination is called on it. interactable defaults to false,
    /// so every walk started without it puts the hiker on the Ignore Raycast layer.
    /// </summary>
    void SetDestination(Transform target, Action onComplete = null, bool interactable = false)
    {
        navTarget = target;
        ChangeState(State.GoingToWaypoint, 0.05f);
        navMeshAgent.enabled = true;
        lookDirection = target.position + target.forward;
        navMeshAgent.SetDestination(navTarget.position);
        OnReachDestination = onComplete;
        SetInteractable(interactable);
    }

    /// <summary>
    /// Switching to Idle disables the agent, which halts movement. The callback runs last so it can
    /// start a new state or another walk.
    /// </summary>
    void StopWalking()
    {
        ChangeState(State.Idle, 0.05f);
        navMeshAgent.enabled = false;
        OnReachDestination?.Invoke();
    }

    public void ShowSubDidNotFeelSafe()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NotSafeOpenDoor"), 5);
    }

    public void GoToCellarDoorThenDoATantrum()
    {

        OnStartGoingAwayToCellarDoor?.Invoke();

        // On arrival StartKickingCellarDoorRepeatedly runs and starts the kicking loop.
        SetDestination(hikerCellarDoorWalkPoint, StartKickingCellarDoorRepeatedly);

    }

    public void GoToPorchStairsAndSayScaryStuff()
    {
        hikerConvoTriggerOnDoor.SetActionToTrigger(ShowSubDidNotFeelSafe);
        StartCoroutine(GoToPorchStairsAndSayScaryStuffCor());
    }

    /// <summary>
    /// Anxious idles play in place for 7 seconds, then the hiker walks to the porch point. On
    /// arrival anxious idles resume, and HandleConvoHiker starts conversation 3 after 7 more
    /// seconds.
    /// </summary>
    IEnumerator GoToPorchStairsAndSayScaryStuffCor()
    {
        ChangeState(State.AnxiousIdle1, 0.05f);


        yield return new WaitForSeconds(7);

        SetDestination(hikerPorchEvilStuffPoint, () =>
        {
            ChangeState(State.AnxiousIdle1, 0.05f);
            StartCoroutine(HandleConvoHiker());

        });
    }

    IEnumerator HandleConvoHiker()
    {
        yield return new WaitForSeconds(7);

        // The door trigger is hidden so it cannot start another conversation while conversation 3
        // runs; EndConvo re-enables it.
        hikerConvoTriggerOnDoor.gameObject.SetActive(false);

        StartConvo(currentConvoKey, currentConvoVariable, 3);
    }

    public void StartKickingCellarDoorRepeatedly()
    {
        // Arrival only needs to be within 0.1 units and the agent controls the rotation, so the
        // pose is snapped exactly to the point before kicking.
        transform.SetPositionAndRotation(hikerCellarDoorWalkPoint.position, hikerCellarDoorWalkPoint.rotation);

        OnStartKickingCellarDoor?.Invoke();

        ChangeState(State.AngryIdle3);

  
        StartCoroutine(KickingCellarDoorRepeatedlyCor());
     
    }

    /// <summary>
    /// Each pass waits a random time, starts a kick, waits kickingSoundDelay, then plays a random
    /// kick clip. stopKickingDoor is only tested at the top of the loop, so setting it mid-pass
    /// still lets that kick and its sound finish.
    /// </summary>
    IEnumerator KickingCellarDoorRepeatedlyCor()
    {
        while (!stopKickingDoor)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(kickingDelayMin, kickingDelayMax));
            ChangeState(State.KickingCellarDoor, 0.1f);
            yield return new WaitForSeconds(kickingSoundDelay);
            audioSource.PlayOneShot(cellarDoorKickSounds[UnityEngine.Random.Range(0, cellarDoorKickSounds.Length)], cellarDoorKickVolume);

        }
    }

    public void StartMakingDoorSoundsRepeatedly()
    {
        stopKnocking = false;
        if (hikerhasDetectedPlayer)
            LookAtPlayer();
        StartCoroutine(MakeDoorSoundsRepeatedly());
    }

   

    /// <summary>
    /// Each pass waits a random time, knocks and plays a random door sound. The second stopKnocking
    /// check exits right after a sound instead of waiting through another delay.
    /// </summary>
    IEnumerator MakeDoorSoundsRepeatedly()
    {
        while (!stopKnocking)
        {

            yield return new WaitForSeconds(UnityEngine.Random.Range(knockingDelayMin, knockingDelayMax));

            ChangeState(State.KnockingOnDoor, 0.05f);
            audioSource.PlayOneShot(currentDoorSoundsArray[UnityEngine.Random.Range(0, currentDoorSoundsArray.Length)], currentDoorSoundsVolume); ;

            if (stopKnocking)
                break;
         
        }
    }


    /// <summary>
    /// nextAnimationState is set after ChangeState, which picked a random anxious idle, so a single
    /// knock returns to plain Idle instead.
    /// </summary>
    public void KnockOnce()
    {
        ChangeState(State.KnockingOnDoor, 0.05f);
        audioSource.PlayOneShot(currentDoorSoundsArray[UnityEngine.Random.Range(0, currentDoorSoundsArray.Length)], currentDoorSoundsVolume); ;
        LookAtPlayer();
        nextAnimationState = State.Idle;
    }
    

    /// <summary>
    /// StopAllCoroutines ends every loop on this component, including knocking, kicking, the porch
    /// sequence and head-rig tweens. The head turn is started only after that so it is not
    /// cancelled.
    /// </summary>
    public void StopKnocking()
    {
        stopKnocking = true;
        audioSource.Stop();
        StopAllCoroutines();
        audioSource.Stop();
        LookAtPlayer();
    }

    public void ScreamAndRunAway()
    {
        StartCoroutine(ScreamAndRunAwayCor());
    }

    private IEnumerator ScreamAndRunAwayCor()
    {
        audioSource.PlayOneShot(screamSFX, screamSFXVolume);

        // Waits for the full scream clip, so screamSFX must be assigned.
        yield return new WaitForSeconds(screamSFX.length);

        // A larger maximum distance lets the footsteps of the run be heard from further away.
        footstepSystemAS.maxDistance = 15;


        SetDestination(hikerScreamRunAwayPoint);

        // Speed is set after the walk starts and stays at 4 for any later walk.
        navMeshAgent.speed = 4f;
    }

    public void PlayCellarDoorOpenSFX()
    {
        stopKickingDoor = true;

        // The integer overload of Random.Range excludes the upper bound, so only index 0 or 1 is
        // picked. The array needs at least two clips.
        audioSource.PlayOneShot(cellarDoorSFX[UnityEngine.Random.Range(0,2)], cellarDoorSFXVolume);

    }

    /// <summary>
    /// The animation counts as finished when layer 0 shows currentPlayingAnimString at
    /// normalizedTime 1 or more. IsName fails while the animator still reports the previous state
    /// during a crossfade. For example, when a knock finishes, the randomly picked AnxiousIdle2
    /// starts with a 0.2 second crossfade and chooses its own successor.
    /// </summary>
    void HandleAnimationExitBehaviour()
    {
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

        if (info.IsName(currentPlayingAnimString) && info.normalizedTime >= 1.0f && canExitTransitionFromAnimation)
        {
            canExitTransitionFromAnimation = false;
            ChangeState(nextAnimationState, 0.2f);
        }
    }

  

    /// <summary>
    /// Only acts while canSuddenlyLookAtPlayer is true. StopAllCoroutines cancels knocking or
    /// walking sequences before the fast 0.05 second head turn. Each call restarts the 5 second
    /// countdown.
    /// </summary>
    public void LookAtPlayerSuddenly()
    {
        if (canSuddenlyLookAtPlayer)
        {
            hikerhasDetectedPlayer = true;
            StopAllCoroutines();

            StartCoroutine(RigUtility.UpdateHeadRig(lookAtPlayerRig, 1f, .05f));

            ChangeState(State.Idle, 0.05f);
            StartCoroutine(LookAtPlayerSuddenlyCor());
        }
    }

    /// <summary>
    /// After 5 seconds, the achievement is unlocked through steamAch if an instance exists, then
    /// the not-seen conversation (index 1) starts.
    /// </summary>
    IEnumerator LookAtPlayerSuddenlyCor()
    {
        yield return new WaitForSeconds(5f);

        if (steamAch.Instance != null)
        {
            steamAch.Instance.UnlockLoudAch();
        }
        else
        {
            Debug.Log("SteamAch Instance Not Found");
        }
        StartConvoPlayerNotSeenHikerYet();
    }

    void LookAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(lookAtPlayerRig, 1f, .4f));
    }

    void LookAwayFromPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(lookAtPlayerRig, 0, .4f));
    }

    /// <summary>
    /// Every call re-enables the animator at speed 1 and clears the chaining gate. States without a
    /// case, such as InConversation, only update currentState.
    /// </summary>
    void ChangeState(State stateName, float transitionDuration = 0.05f)
    {
        animator.enabled = true;
        animator.speed = 1;
        canExitTransitionFromAnimation = false;
        currentState = stateName;

        switch (currentState)
        {
            case State.Idle:
                // Disabling the agent stops any walk in progress.
                navMeshAgent.enabled = false;
                animator.CrossFade(idleAnimString, transitionDuration);
                break;
            case State.KnockingOnDoor:
                if (hikerhasDetectedPlayer)
                    LookAtPlayer();
                currentPlayingAnimString = knockingOnDoorAnimString;
                // A knock always chains into one of the three anxious idles.
                nextAnimationState = anxiousIdleStates[UnityEngine.Random.Range(0, anxiousIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                animator.CrossFade(knockingOnDoorAnimString, transitionDuration);
                break;
            case State.GoingToWaypoint:
                animator.CrossFade(walkingAnimString, transitionDuration);
                navMeshAgent.enabled = true;
                break;
            case State.KickingCellarDoor:

                currentPlayingAnimString = kickingCellarDoorAnimString;
                nextAnimationState = angryIdleStates[UnityEngine.Random.Range(0, angryIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                animator.CrossFade(kickingCellarDoorAnimString, transitionDuration);
                break;
            case State.AnxiousIdle1:
                // Anxious idles turn the head away from the player; angry idles leave the head rig
                // as it is.
                LookAwayFromPlayer();
                animator.CrossFade(anxiousIdle1AnimString, transitionDuration);
                currentPlayingAnimString = anxiousIdle1AnimString;
                nextAnimationState = anxiousIdleStates[UnityEngine.Random.Range(0, anxiousIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
            case State.AnxiousIdle2:
                LookAwayFromPlayer();
                animator.CrossFade(anxiousIdle2AnimString, transitionDuration);
                currentPlayingAnimString = anxiousIdle2AnimString;
                nextAnimationState = anxiousIdleStates[UnityEngine.Random.Range(0, anxiousIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
            case State.AnxiousIdle3:
                LookAwayFromPlayer();
                animator.CrossFade(anxiousIdle3AnimString, transitionDuration);
                currentPlayingAnimString = anxiousIdle3AnimString;
                nextAnimationState = anxiousIdleStates[UnityEngine.Random.Range(0, anxiousIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
            case State.AngryIdle1:
                animator.CrossFade(angryIdle1AnimString, transitionDuration);
                currentPlayingAnimString = angryIdle1AnimString;
                nextAnimationState = angryIdleStates[UnityEngine.Random.Range(0, angryIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
            case State.AngryIdle2:
                animator.CrossFade(angryIdle2AnimString, transitionDuration);
                currentPlayingAnimString = angryIdle2AnimString;
                nextAnimationState = angryIdleStates[UnityEngine.Random.Range(0, angryIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
            case State.AngryIdle3:
                animator.CrossFade(angryIdle3AnimString, transitionDuration);
                currentPlayingAnimString = angryIdle3AnimString;
                nextAnimationState = angryIdleStates[UnityEngine.Random.Range(0, angryIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
            case State.AngryIdle4:
                animator.CrossFade(angryIdle4AnimString, transitionDuration);
                currentPlayingAnimString = angryIdle4AnimString;
                nextAnimationState = angryIdleStates[UnityEngine.Random.Range(0, angryIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
            case State.AngryIdle5:
                animator.CrossFade(angryIdle5AnimString, transitionDuration);
                currentPlayingAnimString = angryIdle5AnimString;
                nextAnimationState = angryIdleStates[UnityEngine.Random.Range(0, angryIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
            case State.AngryIdle6:
                animator.CrossFade(angryIdle6AnimString, transitionDuration);
                currentPlayingAnimString = angryIdle6AnimString;
                nextAnimationState = angryIdleStates[UnityEngine.Random.Range(0, angryIdleStates.Length)];
                canExitTransitionFromAnimation = true;
                break;
        }
    }

    public void PlayPreMenacingSFX()
    {
        GenericAudioReferences.instance.preMenacingSFX.Play();
    }
    public void PlayMenacingSFX() 
    {
        GenericAudioReferences.instance.menacingSFX.Play();
    }
    public void PlayFkinKiddinMeSFX()
    {
        GenericAudioReferences.instance.fkinKiddinMeSFX.Play();
    }

    public void PlaySawYouThereSFX()
    {
        // Guard so this sound plays only once for the lifetime of this component.
        if(!hasPlayedSawYouThereSFX)
        {
            hasPlayedSawYouThereSFX = true;
            GenericAudioReferences.instance.menacingSFX.Play();
        }
    }

    /// <summary>
    /// Starts the door-bell knocking loop directly and points the door trigger at the not-seen
    /// conversation. The sound array is set first because the loop reads it.
    /// </summary>
    public void TestingModeStartWhenHikerKnocks()
    {
        SetPlayerHasReachedStaircase(false);
        StartMakingDoorSoundsRepeatedly();
        hikerConvoTriggerOnDoor.SetActionToTrigger(StartConvoPlayerNotSeenHikerYet);
    }
}
