/*
 * Drives one scripted character through a fixed sequence of scenes: knocking until the bedroom
 * door opens, a reveal, walking to a window, sitting on a bed, standing up, walking out to the
 * front door and finally into a truck. Every pose change goes through ChangeState, which
 * crossfades the Animator, toggles the NavMeshAgent and swaps colliders through SetIsSitting.
 * Conversations go through StartConvo, which writes an index into a Dialogue System Lua variable
 * and then starts the conversation named by currentConvoKey, so the index picks which part plays.
 * Walking uses SetDestination; Update fires the stored arrival callback once within 0.1 units.
 * Most timed steps are nested coroutines, and StopAllCoroutines in the reveal and in
 * StandUpNearBed cancels any still pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Obi;
using PathCreation.Examples;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;


/// <summary>
/// Player clicks arrive through Iinteractable.Clicked and only act while isInteractable is true,
/// which SetInteractable also mirrors in the object's layer.
/// </summary>
public class MikeRizzlerController : MonoBehaviour, Iinteractable
{
    #region External References

    [Header("External References")]
    [SerializeField] CabinGameManager cabinGameManager;
    [SerializeField] CabinDoor bedroomDoor;
    [SerializeField] CabinDoor frontMainDoor;
    [SerializeField] AudioSource woodCreakAS;
    [SerializeField] Light outsideBedroomLight;
    /// <summary>
    /// Both leaving triggers are switched off once the door-end conversation starts, and by the
    /// testing shortcuts.
    /// </summary>
    [SerializeField] GameObject leavingMeConvoTrigger;
    [SerializeField] GameObject enableLeavingMeConvoTrigger;
    /// <summary>
    /// Deactivated two seconds after GoToWindow sends the character off, and by the testing
    /// shortcuts.
    /// </summary>
    [SerializeField] GameObject[] bedroomBlockerColliders;
    /// <summary>
    /// Activated when the front door wait point is reached and deactivated again when
    /// StartFrontDoorRizzConvo runs.
    /// </summary>
    [SerializeField] GameObject frontDoorConvoTrigger;

    #endregion
    [Header("Component References")]
    [SerializeField] Animator animator;

    [SerializeField] NavMeshAgent navMeshAgent;
    [SerializeField] SkinnedMeshRenderer meshRenderer;
    [SerializeField] Collider standingCollider;
    [SerializeField] Collider sittingOnBedCollider;
    [SerializeField] GameObject phone;
    [SerializeField] Renderer phoneScreenRenderer;
    [SerializeField] GameObject phoneLight;


    [Header("Rigs")]

    [SerializeField] Rig standingPlayerRig;
    [SerializeField] Rig sittingPlayerBedRig;
    [SerializeField] Rig lookAtPhoneRig;
    [SerializeField] Rig holdPhoneArmRig;




    #region Transform Points

    [Header("Transform Points")]
    [SerializeField] Transform windowStareOutPoint;
    [SerializeField] Transform standNearBedPoint;
    [SerializeField] Transform sitOnBedPoint;
    [SerializeField] Transform getUpFromBedPoint;
    [SerializeField] Transform doorWalkOutPoint;
    [SerializeField] Transform frontDoorWaitPoint;
    [SerializeField] Transform truckPoint;
    [SerializeField] Transform sitInTruckPoint;

    #endregion

    #region
    [Header("Animation Related Strings")]
    [Header("Animation Strings")]

    [SerializeField] string idleAnimString = "";
    [SerializeField] string walkingAnimString = "";
    [SerializeField] string sittingOnBedAnimString = "";
    [SerializeField] string sittingOnBedTurnedAnimString = "";
    [SerializeField] string knockingOnDoorAnimString = "";
    [SerializeField] string drivingAnimString = "";

    [SerializeField] string huggingAnimString = "";

    /// <summary>
    /// Set by the SittingOnBed and SittingOnBedTurned states, so an InConversation state entered
    /// while sitting keeps the current seated clip instead of the idle one.
    /// </summary>
    string currentSittingAnimString = "";



    #endregion



    [Header("Audio Related")]
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip doorKnockSFX;
    [SerializeField] float doorKnockSFXVolume;
    [SerializeField] AudioClip[] woodCreakSounds;
    [SerializeField] float woodSqueakSFXVolume;






    #region Events

    public event Action OnStartConvo;
    public event Action OnEndConvo;
    /// <summary>
    /// SetDestination assigns this event directly instead of adding to it, so each new walk
    /// replaces any earlier handler, including outside subscribers.
    /// </summary>
    public event Action OnReachDestination;
    public event Action OnMikeRevealComplete;
    public event Action OnMikeWalkingToBed;
    public event Action OnMikeSitOnBed;
    public event Action OnMikeSaysHeWillGetNora;
    public event Action OnMikeGoingToFrontDoor;
    public event Action OnMikeGoingToTruck;
    public event Action OnMikeSitInTruck;

    #endregion



    Action transitionToNextAnimation;
    State currentState;
    /// <summary>
    /// The seated state to return to when a conversation ends, so a turned pose survives the
    /// conversation.
    /// </summary>
    State currentSittingState;
    /// <summary>
    /// Read by HandleAnimationExitBehaviour once currentPlayingAnimString has played through; only
    /// the KnockingOnDoor state arms this.
    /// </summary>
    State nextAnimationState;
    /// <summary>
    /// Only consulted while isPlayerSeated is true; every assignment in this class sets
    /// SittingBedPlayer.
    /// </summary>
    PlayerToLookAt sittingPlayerToLookAt;
    

    Vector3 lookDirection;
    Vector3 rotationTarget;
    Vector3 targetDirection;

    Material originalMaterial;


    string currentConvoKey;
    string currentConvoVariable;
    string currentPlayingAnimString;



    //Flags 
    bool isSitting;
    bool isInteractable;
    GameObject Iinteractable.gameObject => base.gameObject;
    public Transform mikeHead;
    Transform navTarget;
    Transform playerTransform;
    Action currentBarkFunction;
    bool isPlayerSeated;
    bool canExitTransitionFromAnimation;

    bool mikeRevealed;
    bool canSayLeavingMeAlready;
    bool hasConvoStarted;
    bool hasReachedWindow;
    /// <summary>
    /// Paired with currentBarkFunction by HandleConvoBark: the function runs once, on the first
    /// frame the condition holds.
    /// </summary>
    Func<bool> convoBarkStartCondition;
    bool hasCompletedDramaticWindowConvo;
    
    /// <summary>
    /// The index Clicked passes to StartConvo; scripted steps move it forward (4, 7, 8, 10) so the
    /// next click continues the right part of the conversation.
    /// </summary>
    int currentConvoIndex;
    bool canLookAwayFromPhone;
    bool outsideBedroomLightTurnedOn;
    /// <summary>
    /// Clicked uses these two values for its conversation; Start resets them, and StandUpNearBed
    /// switches the state so later clicks talk while looking away.
    /// </summary>
    State onClickedConvoStartState;
    bool onClickedConvoInteractable;
    bool playerHasPhoneOpen;
    bool isMikeSittingOnBed;
    bool mikeHasStartedRizzConvo;
    bool hasStartedFrontDoorRizzConvo;

    





    /// <summary>
    /// Subscribes to the bedroom door before anything else, because the reveal depends on its
    /// OnDoorOpened event.
    /// </summary>
    void Start()
    {
        HandleEventSubscription();
        originalMaterial = meshRenderer.material;
        onClickedConvoInteractable = false;
        onClickedConvoStartState = State.InConversation;
    }

    /// <summary>
    /// The arrival and rotation checks run before the animation exit check, each frame.
    /// </summary>
    void Update()
    {
        HandleStateUpdate();
        HandleAnimationExitBehaviour();
    }

    /// <summary>
    /// Runs the bark function through TryStartConvo until one start succeeds; after that
    /// hasConvoStarted stops further attempts.
    /// </summary>
    void HandleConvoBark()
    {
        if (!hasConvoStarted) { TryStartConvo(convoBarkStartCondition, currentBarkFunction); }
    }

    /// <summary>
    /// Only the first opening counts. StopAllCoroutines ends the KnockDoor loop and any other
    /// pending timer, and the reveal coroutine is only started while the object is active, since
    /// Unity cannot start coroutines on an inactive object.
    /// </summary>
    void BedroomDoor_OnDoorOpened()
    {
        if (!mikeRevealed)
        {
            mikeRevealed = true;
            StopAllCoroutines();
            audioSource.Stop();
            ChangeState(State.Idle);
            GenericAudioReferences.instance.riserTension.Stop();
            AudioMixerManager.PlayerDeepInside();
            if (gameObject.activeInHierarchy) { StartCoroutine(DelayConvoAfterReveal()); }
        }
    }
    void HandleEventSubscription()
    {
        bedroomDoor.OnDoorOpened += BedroomDoor_OnDoorOpened;
    }

    /// <summary>
    /// Arrival is a straight-line check of 0.1 units to navTarget, made only in GoingToWaypoint or
    /// Run. While standing and in InConversation or KnockingOnDoor the body yaws toward the player,
    /// so SetPlayerTransform must have been called before those states.
    /// </summary>
    void HandleStateUpdate()
    {
        if (currentState == State.GoingToWaypoint || currentState == State.Run)
        {
            if (Vector3.Distance(navTarget.position, transform.position) <= 0.1f) { StopWalking(); }
        }

        if (!isSitting)
        {
            if (currentState == State.InConversation || currentState == State.KnockingOnDoor) { UpdateRotationTowardsTarget(playerTransform.position); }
        }

    }

    /// <summary>
    /// Reuses the stored key, variable and index, so what a click starts depends on the last
    /// scripted step that changed currentConvoIndex or onClickedConvoStartState.
    /// </summary>
    public void Clicked(Action removedFromHand = null)
    {
        if (isInteractable)
        {
            StartConvo(currentConvoKey, currentConvoVariable, currentConvoIndex, onClickedConvoInteractable, true, onClickedConvoStartState);

        }

    }
    /// <summary>
    /// While isMikeSittingOnBed is set the requested state is ignored and the seated state is kept.
    /// The Lua variable is written before StartConversation so the conversation can branch on the
    /// index. Once canLookAwayFromPhone is set, every conversation releases the phone look, and
    /// puts the phone away too if standing.
    /// </summary>
    void StartConvo(string conversation, string variable, int convoIndex, bool interactable = false, bool lookAtPlayer = true, State convoStateType = State.InConversation)
    {
        
        Debug.Log("Starting Convo Number" + convoIndex);

        animator.enabled = true;
        if(!isMikeSittingOnBed) {

            ChangeState(convoStateType);
        }
        else
        {
            ChangeState(State.SittingOnBed);
        }

        // An open, paused phone UI is closed so it does not stay over the conversation.
        if (cabinGameManager.uiManager.phoneUI.isPaused)
        {
            cabinGameManager.uiManager.phoneUI.ClosePhone();
        }

        SetInteractable(interactable);
        OnStartConvo?.Invoke();
        DialogueLua.SetVariable(variable, convoIndex);
        DialogueManager.StartConversation(conversation);

        if (lookAtPlayer) { LookAtPlayer(); }

        if (canLookAwayFromPhone)
        {
            if (!isSitting)
            {
                KeepPhoneBackIn();
            }
            LookAwayFromPhone();
        }
    }

    /// <summary>
    /// hasConvoStarted is only set when the condition returns true, so a false condition is simply
    /// retried on a later call.
    /// </summary>
    void TryStartConvo(Func<bool> condition, Action convoFunction)
    {
        if (condition.Invoke())
        {
            convoFunction?.Invoke();
            hasConvoStarted = true;
        }
    }

    /// <summary>
    /// Returns to the remembered seated state or to Idle, restores the player's state, turns off
    /// the bedroom light left on by the reveal, and re-enables the front and bedroom doors. The
    /// last block overrides the argument: while seated on the bed and before StartRizzConvo, the
    /// character keeps looking at the player and stays clickable, so a click starts conversation 4.
    /// </summary>
    public void EndConvoSetMikeInteractable(bool isInteractable = false)
    {
        State stateToSwitchTo = isSitting ? currentSittingState : State.Idle;
        ChangeState(stateToSwitchTo, 0.05f);
        OnEndConvo?.Invoke();

        StartCoroutine(RigUtility.UpdateHeadRig(standingPlayerRig, 0f, 1f));


        if (isPlayerSeated) { cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.SittingAtSittablePlace); }
        else { cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Normal); }

        if (outsideBedroomLightTurnedOn)
        {
            outsideBedroomLight.enabled = false;
            outsideBedroomLightTurnedOn = false;
        }

        if(!frontMainDoor.isInteractable)
        {
            frontMainDoor.SetInteractable(true);
        }

        LookAwayFromPlayer(0.4f);

        SetInteractable(isInteractable);
        bedroomDoor.SetInteractable(true);
        if (isMikeSittingOnBed && !mikeHasStartedRizzConvo)
        {
            LookAtPlayer();
            SetInteractable(true);
        }


        

    }

    /// <summary>
    /// For moveMode values that ChangeState only logs, such as Run, the explicit enable below is
    /// what turns the agent on before SetDestination, which needs an active agent.
    /// </summary>
    void SetDestination(Transform target, Action onComplete = null, bool interactable = false, State moveMode = State.GoingToWaypoint)
    {
        navTarget = target;
        ChangeState(moveMode);
        navMeshAgent.enabled = true;
        lookDirection = target.position + target.forward;
        navMeshAgent.SetDestination(navTarget.position);
        OnReachDestination = onComplete;

        SetInteractable(interactable);
    }

    /// <summary>
    /// While seated on the bed the state is left as it is; otherwise Idle. The agent is disabled
    /// before the callback, so a callback that starts a new walk enables it again through
    /// SetDestination.
    /// </summary>
    void StopWalking()
    {
        if(!isMikeSittingOnBed) {
            ChangeState(State.Idle);
        }
        navMeshAgent.enabled = false;
        OnReachDestination?.Invoke();

    }

    /// <summary>
    /// Interaction is blocked for a fixed 0.5 s in the IsRotating state, which plays the idle clip;
    /// then the state goes to Idle, the callback runs and the interactable flag from before the
    /// call is restored.
    /// </summary>
    void TurnToDirectionThenPerformAction(Transform direction, Action onCompelete = null)
    {
        bool previouslyInteractable = isInteractable;
        SetInteractable(false);
        ChangeState(State.IsRotating);
        navMeshAgent.enabled = false;
        targetDirection = direction.position;
        IEnumerator RotatePlayerThenDoAction()
        {
            yield return new WaitForSeconds(0.5f);
            ChangeState(State.Idle);
            onCompelete?.Invoke();
            SetInteractable(previouslyInteractable);
        }
        StartCoroutine(RotatePlayerThenDoAction());
    }

    /// <summary>
    /// The height difference is zeroed so only yaw changes. The slerp factor 3 × deltaTime closes
    /// about 5% of the remaining angle per frame at 60 fps, giving a smooth turn rather than a
    /// snap.
    /// </summary>
    void UpdateRotationTowardsTarget(Vector3 targetDirection)
    {
        Vector3 rotation = targetDirection - transform.position;
        rotation.y = 0;
        Quaternion lookAtRotation = Quaternion.LookRotation(rotation);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookAtRotation, 3f * Time.deltaTime);
    }

    public void SetCanLookAwayFromPhone(bool value)
    {
        canLookAwayFromPhone = value;
    }

    #region Set Methods

    public void SetPlayerTransform(Transform transform)
    {
        playerTransform = transform;
    }

    /// <summary>
    /// Whatever the value, the seated look target is set to the bed player; LookAtPlayer then
    /// chooses the standing rig when value is false.
    /// </summary>
    public void SetPlayerIsSeated(bool value)
    {
        isPlayerSeated = value;
        sittingPlayerToLookAt = PlayerToLookAt.SittingBedPlayer;
        LookAtPlayer();

    }
    public void SetPlayerHasPhoneOpen(bool value)
    {
        playerHasPhoneOpen = value;
    }
    /// <summary>
    /// Only RizzConvo sets the key and variable; any other type leaves the previous values in
    /// place.
    /// </summary>
    public void SetConvoType(ConversationType convoType)
    {
        if (convoType == ConversationType.RizzConvo)
        {
            currentConvoKey = "Rizz Seq";
            currentConvoVariable = "MikeRizzSeqIndex";
        }

    }

    /// <summary>
    /// Tweens the material's _Color to white over one second and flags the bedroom light so the
    /// next EndConvoSetMikeInteractable turns it off.
    /// </summary>
    void SetMikeToNormalColor()
    {
        meshRenderer.material.DOColor(Color.white, "_Color", 1f);
        //starts volumetrics from other light
        outsideBedroomLight.DOIntensity(0.05f, 1f);
        OnMikeRevealComplete?.Invoke();
        outsideBedroomLightTurnedOn = true;
    }

    /// <summary>
    /// The reverse of SetMikeToNormalColor; TestingMode darkens the character before knocking and
    /// the reveal brightens it again.
    /// </summary>
    void SetMikeToDarkColor()
    {
        meshRenderer.material.DOColor(Color.black, "_Color", 1f);
    }
    /// <summary>
    /// Switching to the Ignore Raycast layer also takes the character out of raycasts, not only
    /// clicks gated by isInteractable.
    /// </summary>
    public void SetInteractable(bool value)
    {
        isInteractable = value;
        gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }

    /// <summary>
    /// Exactly one of the two colliders is enabled at any time after this call.
    /// </summary>
    void SetIsSitting(bool value)
    {
        isSitting = value;
        if (isSitting)
        {
            standingCollider.enabled = false;
            sittingOnBedCollider.enabled = true;
        }
        else
        {
            standingCollider.enabled = true;
            sittingOnBedCollider.enabled = false;
        }
    }

    #endregion

    /// <summary>
    /// The phone look is released first. With the player standing the standing rig is used; with
    /// the player seated the sittingPlayerToLookAt value decides, compared as ints against the
    /// enum.
    /// </summary>
    public void LookAtPlayer()
    {
        LookAwayFromPhone();
        int lookTarget = isPlayerSeated ? (int)sittingPlayerToLookAt : (int)PlayerToLookAt.StandingPlayer;
        switch (lookTarget)
        {
            case (int)PlayerToLookAt.StandingPlayer:

                StartCoroutine(RigUtility.UpdateHeadRig(standingPlayerRig, 1f, 1f));
                break;

            case (int)PlayerToLookAt.SittingBedPlayer:
                StartCoroutine(RigUtility.UpdateHeadRig(sittingPlayerBedRig, 1f, 1f));
                break;
        }
    }
    #region Over the shoulder look or looking at phone

    /// <summary>
    /// Timeline from the call: the phone and its rigs start at 0 s, the screen lights and the index
    /// becomes 7 at 0.5 s, interaction opens at 2.5 s, and at 9.5 s conversation 7 starts by itself
    /// unless the player has their phone open. Clearing isMikeSittingOnBed lets StartConvo use the
    /// requested state.
    /// </summary>
    public void TakeOutPhone()
    {
        isMikeSittingOnBed = false;
        IEnumerator TakeOutPhone()
        {
            phone.SetActive(true);
            StartCoroutine(RigUtility.UpdateHeadRig(holdPhoneArmRig, 1f, 1f));
            StartCoroutine(RigUtility.UpdateHeadRig(lookAtPhoneRig, 1f, 1f));

            yield return new WaitForSeconds(.5f);

            phoneScreenRenderer.material.EnableKeyword("_EMISSION");
            phoneLight.SetActive(true);
            currentConvoIndex = 7;

            OnEndConvo += OnEndConvoAfterTakingOutPhone;
            yield return new WaitForSeconds(2f);
            SetInteractable(true);
            
            yield return new WaitForSeconds(7f);
            if (!playerHasPhoneOpen)
            {
                StartConvo(currentConvoKey, currentConvoVariable, 7, true, true, State.InConversation);
            }
        };

        
        StartCoroutine(TakeOutPhone());
    }

    /// <summary>
    /// Handler added in TakeOutPhone; from the next conversation end onward, StartConvo releases
    /// the phone look.
    /// </summary>
    void OnEndConvoAfterTakingOutPhone()
    {
        canLookAwayFromPhone = true;
    }

    public void LookAtPhone()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(lookAtPhoneRig, 1f, .4f));
    }

    public void LookAwayFromPhone()
    {

        StartCoroutine(RigUtility.UpdateHeadRig(lookAtPhoneRig, 0f, .5f));
    }
    /// <summary>
    /// The arm rig is released over 0.3 s while the phone object is hidden at once.
    /// </summary>
    public void KeepPhoneBackIn()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(holdPhoneArmRig, 0f, .3f));
        phoneScreenRenderer.material.EnableKeyword("_EMISSION");
        phoneLight.SetActive(true);
        phone.SetActive(false);
    }

    /// <summary>
    /// Both player-look rigs are released, since it is not tracked which one is active.
    /// </summary>
    public void LookAwayFromPlayer(float turnDuration = 1f)
    {
        StartCoroutine(RigUtility.UpdateHeadRig(standingPlayerRig, 0f, turnDuration));
        StartCoroutine(RigUtility.UpdateHeadRig(sittingPlayerBedRig, 0f, turnDuration));
    }
    #endregion

    /// <summary>
    /// Returns at once and plays the shared ambience one second later; a StopAllCoroutines before
    /// then cancels it.
    /// </summary>
    public void PlayRizzAmbience()
    {
        IEnumerator PlayRizzAmbienceAfterDelay()
        {
            yield return new WaitForSeconds(1f);
            GenericAudioReferences.instance.rizzAmbience.Play();
        };

        StartCoroutine(PlayRizzAmbienceAfterDelay());
    }

    /// <summary>
    /// Same pattern as PlayRizzAmbience with a 0.5 s delay.
    /// </summary>
    public void PlayMikeAwkwardSFX()
    {
        IEnumerator PlayMikeAwkwardSFXAfterTime()
        {
            yield return new WaitForSeconds(.5f);
            GenericAudioReferences.instance.mikeAwkward.Play();
        };

        StartCoroutine(PlayMikeAwkwardSFXAfterTime());
    }

    /// <summary>
    /// The first knock plays now, then KnockDoor repeats: knocks at 0, 8, 18, 28 s and so on, with
    /// creaks at 8, 10, 18, 20 s, until the reveal. Each knock state returns to Idle through
    /// HandleAnimationExitBehaviour once its clip finishes.
    /// </summary>
    public void StartKnockingDoorRepeatedly()
    {
        audioSource.PlayOneShot(doorKnockSFX, doorKnockSFXVolume);
        ChangeState(State.KnockingOnDoor);
        StartCoroutine(KnockDoor());
    }


    #region Specific Animation Based Methods

    /// <summary>
    /// Runs at most until the window has been reached. The bedroom door is closed two seconds after
    /// setting off, whether or not the window has been reached by then.
    /// </summary>
    public void GoToWindow()
    {
        if (!hasReachedWindow)
        {
            SetDestination(windowStareOutPoint, () =>
            {
                hasReachedWindow = true;
                // Keeps the position and takes the window point's rotation before the timed turn.
                transform.SetLocalPositionAndRotation(transform.localPosition, windowStareOutPoint.rotation);
                TurnToDirectionThenPerformAction(windowStareOutPoint);

            }, interactable: false);

            IEnumerator ClosePlayerDoor()
            {
                yield return new WaitForSeconds(2f);
                bedroomDoor.CloseDoor();
                foreach (GameObject collider in bedroomBlockerColliders) { collider.SetActive(false); }
                bedroomDoor.SetInteractable(true);
            }

            StartCoroutine(ClosePlayerDoor());
        }

    }

    /// <summary>
    /// Only valid between reaching the window and GoToBedThenSitOnBed; conversation 3 plays with
    /// the character looking away.
    /// </summary>
    public void StartWindowConvo()
    {
        if (hasReachedWindow && !hasCompletedDramaticWindowConvo) { StartConvo(currentConvoKey, currentConvoVariable, 3, interactable: false, lookAtPlayer: false, State.InConversationLookingAwayFromPlayer); }
    }

    /// <summary>
    /// The walk ends at standNearBedPoint, then the character is placed on sitOnBedPoint.
    /// isMikeSittingOnBed is set here, after StopWalking has already gone to Idle; from now on
    /// StartConvo keeps the seated state.
    /// </summary>
    public void GoToBedThenSitOnBed()
    {
        hasCompletedDramaticWindowConvo = true;

        OnMikeWalkingToBed?.Invoke();

        SetDestination(standNearBedPoint, () =>
        {

            isMikeSittingOnBed = true;
            transform.SetPositionAndRotation(sitOnBedPoint.position, sitOnBedPoint.rotation);
            sittingPlayerToLookAt = PlayerToLookAt.SittingBedPlayer;
            ChangeState(State.SittingOnBed);
            LookAtPlayer();

            IEnumerator AllowIntroRizzAfterTime()
            {
                yield return new WaitForSeconds(2f);
                // currentConvoIndex is set to 4 after this start, so later clicks replay this part
                // until another step moves the index.
                StartConvo(currentConvoKey, currentConvoVariable, 4, interactable: true, lookAtPlayer: true, State.InConversation);
                currentConvoIndex = 4;


                OnMikeSitOnBed?.Invoke();
                SetInteractable(true);

            }

            StartCoroutine(AllowIntroRizzAfterTime());

        }, false);
    }

    /// <summary>
    /// mikeHasStartedRizzConvo stops EndConvoSetMikeInteractable from keeping the character
    /// clickable on the bed from here on.
    /// </summary>
    public void StartRizzConvo()
    {
        mikeHasStartedRizzConvo = true;
        transform.SetPositionAndRotation(sitOnBedPoint.position, sitOnBedPoint.rotation);
        sittingPlayerToLookAt = PlayerToLookAt.SittingBedPlayer;
        ChangeState(State.SittingOnBed);
        LookAtPlayer();

        StartConvo(currentConvoKey, currentConvoVariable, 5, interactable: false, lookAtPlayer: true, State.InConversation);
    }
    /// <summary>
    /// currentSittingState becomes SittingOnBedTurned, so later conversation ends return to the
    /// turned pose.
    /// </summary>
    public void TurnWhileSittingOnBed()
    {
        ChangeState(State.SittingOnBedTurned, 0.2f);
        currentConvoIndex = 7;


    }
    /// <summary>
    /// After the conversation ends: at 5 s the character turns and looks back, and at 8 s
    /// conversation 6 starts.
    /// </summary>
    public void EndConvoSayAwkwardStuffAfterTime()
    {
        EndConvoSetMikeInteractable();
        LookAwayFromPlayer();
        IEnumerator SwitchConvoAfterTime()
        {
            yield return new WaitForSeconds(5f);
            LookAtPlayer();
            TurnWhileSittingOnBed();
            yield return new WaitForSeconds(3f);

            StartConvo(currentConvoKey, currentConvoVariable, 6, interactable: false, lookAtPlayer: true, State.InConversation);
        }
        StartCoroutine(SwitchConvoAfterTime());
    }

    /// <summary>
    /// StopAllCoroutines cancels pending timers such as TakeOutPhone's automatic conversation or
    /// the awkward-switch timer. Later clicks start conversation 8 while looking away.
    /// </summary>
    public void StandUpNearBed()
    {
        isMikeSittingOnBed = false;
        StopAllCoroutines();
        transform.SetPositionAndRotation(getUpFromBedPoint.position, getUpFromBedPoint.rotation);
        ChangeState(State.Idle);
        currentConvoIndex = 8;
        onClickedConvoStartState = State.InConversationLookingAwayFromPlayer;
        SetInteractable(true);
        SetIsSitting(false);
        canLookAwayFromPhone = true;
    }

    /// <summary>
    /// On arrival the bedroom door is opened regardless of its interaction setting, conversation 9
    /// starts, and both leaving triggers are turned off.
    /// </summary>
    public void GoToDoorEndThenSayEmoStuff()
    {
        LookAwayFromPlayer();

        SetDestination(doorWalkOutPoint, () =>
        {
           
            bedroomDoor.OpenDoor(overrideInteraction: true);
            StartConvo(currentConvoKey, currentConvoVariable, 9, interactable: false, lookAtPlayer: true, State.InConversation);
            leavingMeConvoTrigger.SetActive(false);
            enableLeavingMeConvoTrigger.SetActive(false);
        }, interactable: false);
    }

    /// <summary>
    /// The front door is locked out until EndConvoSetMikeInteractable re-enables it. One second
    /// after setting off the index becomes 10 and clicks are allowed; the trigger for the next
    /// conversation only appears on arrival.
    /// </summary>
    public void GoToFrontDoorThenMoreRizz()
    {
        frontMainDoor.SetInteractable(false);

        SetDestination(frontDoorWaitPoint, () =>
        {

            frontDoorConvoTrigger.SetActive(true);
        }, interactable: false);
        IEnumerator GoToFrontDoorThenMoreRizzAfterTime()
        {
            yield return new WaitForSeconds(1f);
            currentConvoIndex = 10;
            OnMikeGoingToFrontDoor?.Invoke();
            SetInteractable(true);
        }

        StartCoroutine(GoToFrontDoorThenMoreRizzAfterTime());
    }

    /// <summary>
    /// The flag makes this run once even if the trigger fires again, and the active check avoids
    /// starting coroutines on an inactive object.
    /// </summary>
    public void StartFrontDoorRizzConvo()
    {
        frontMainDoor.SetInteractable(false);

        if (gameObject.activeInHierarchy && !hasStartedFrontDoorRizzConvo)
        {
            hasStartedFrontDoorRizzConvo = true;
            StartConvo(currentConvoKey, currentConvoVariable, 11, interactable: false, lookAtPlayer: true, State.InConversation);
            frontDoorConvoTrigger.SetActive(false);
        }
    }


    /// <summary>
    /// On arrival both colliders are disabled, and the character is parented to sitInTruckPoint
    /// with a zero local pose so it moves with that point. OnMikeGoingToTruck fires right away,
    /// OnMikeSitInTruck only on arrival.
    /// </summary>
    public void GoToTruck()
    {
        Debug.Log("Called Go To Truck");
        SetDestination(truckPoint, () =>
        {
            standingCollider.enabled = false;
            sittingOnBedCollider.enabled = false;
            transform.SetParent(sitInTruckPoint);
            transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
            ChangeState(State.Driving);

            OnMikeSitInTruck?.Invoke();
        }, interactable: false); ;


        OnMikeGoingToTruck?.Invoke();
    }

    #endregion

    /// <summary>
    /// The arrival callback is cleared before StopWalking so a walk in progress, such as to the
    /// window, does not finish its action. Setting isSitting makes InConversation use
    /// currentSittingAnimString and stops HandleStateUpdate from turning toward the player.
    /// </summary>
    public void SetBarkLeavingMeAlready()
    {
        OnReachDestination = null;
        StopWalking();
        bedroomDoor.SetInteractable(false);
        SetIsSitting(true);

        StartConvo(currentConvoKey, currentConvoVariable, 2, interactable: false, lookAtPlayer: true, State.InConversation);
    }

    /// <summary>
    /// If the window was never reached the full walk repeats; otherwise only the timed turn runs.
    /// </summary>
    public void TryGoingBackToWindow()
    {
        if (!hasReachedWindow) { GoToWindow(); }
        else
        {
            TurnToDirectionThenPerformAction(windowStareOutPoint);
        }
    }

    #region Misc Methods

    /// <summary>
    /// Returns an enumerator that the caller has to run with StartCoroutine; after the given
    /// seconds the state goes back to InConversation.
    /// </summary>
    public IEnumerator HugPlayer(float seconds)
    {
        ChangeState(State.HuggingPlayer);
        yield return new WaitForSeconds(seconds);
        ChangeState(State.InConversation);
    }
    /// <summary>
    /// Checks animator layer 0: a normalizedTime of 1 or more means the clip has played once
    /// through. The flag is cleared before ChangeState, so the follow-up state is entered only
    /// once.
    /// </summary>
    void HandleAnimationExitBehaviour()
    {


        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsName(currentPlayingAnimString) && stateInfo.normalizedTime >= 1f)
        {
            if (canExitTransitionFromAnimation)
            {
                canExitTransitionFromAnimation = false;
                ChangeState(nextAnimationState);
            }
        }
    }


    /// <summary>
    /// Every call clears the exit flag, so any state change cancels a pending return from a
    /// one-shot clip. currentState is updated even for values with no case, such as Run, which only
    /// log.
    /// </summary>
    void ChangeState(State stateName, float transitionDuration = 0.05f)
    {
        canExitTransitionFromAnimation = false;
    
        animator.enabled = true;
        animator.speed = 1f;

        currentState = stateName;
        switch (currentState)
        {
            
            case State.Idle:
            case State.InConversationLookingAwayFromPlayer:
            case State.IsRotating:

                SetIsSitting(false);
                animator.CrossFade(idleAnimString, transitionDuration);
                navMeshAgent.enabled = false;

                break;

            case State.GoingToWaypoint:

                SetIsSitting(false);
                animator.CrossFade(walkingAnimString, transitionDuration);
                navMeshAgent.enabled = true;
                break;

            // No SetIsSitting here, so a conversation keeps whatever posture the character is
            // already in.
            case State.InConversation:
                string animString = isSitting ? currentSittingAnimString : idleAnimString;

                animator.CrossFade(animString, transitionDuration);
                navMeshAgent.enabled = false;
                break;

            case State.GoingToPlayer:
                SetIsSitting(false);
                navMeshAgent.enabled = true;
                animator.CrossFade(walkingAnimString, transitionDuration);
                break;



            case State.SittingOnBed:
                currentSittingAnimString = sittingOnBedAnimString;
                currentSittingState = State.SittingOnBed;
                SetIsSitting(true);
                animator.CrossFade(sittingOnBedAnimString, transitionDuration);

                break;

            case State.SittingOnBedTurned:
                currentSittingAnimString = sittingOnBedTurnedAnimString;
                currentSittingState = State.SittingOnBedTurned;

                SetIsSitting(true);
                animator.CrossFade(sittingOnBedTurnedAnimString, transitionDuration);
                break;

            case State.KnockingOnDoor:
                SetIsSitting(false);
                LookAtPlayer();
                currentPlayingAnimString = knockingOnDoorAnimString;
                nextAnimationState = State.Idle;
                canExitTransitionFromAnimation = true;
                animator.CrossFade(knockingOnDoorAnimString, transitionDuration);
                break;

            // Driving sets the clip name but does not arm the exit flag, so it keeps playing until
            // another state is chosen.
            case State.Driving:
                currentPlayingAnimString = drivingAnimString;                
                animator.CrossFade(drivingAnimString, transitionDuration);
                break;

            case State.HuggingPlayer:
                LookAwayFromPlayer();
                animator.CrossFade(huggingAnimString, transitionDuration);
                break;
            default:
                Debug.Log("Mike Change State Called with Wrong state " + stateName);
                break;


        }


    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Mike Collided with "+ collision.transform.name);
    }
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so three clips give an index of 0 to 2.
    /// </summary>
    public void PlayRandomWoodenSqueakSFX()
    {
        if(woodCreakSounds.Length> 0) 
        {
            woodCreakAS.PlayOneShot(woodCreakSounds[UnityEngine.Random.Range(0, woodCreakSounds.Length)],woodSqueakSFXVolume);
           
        }
        else { Debug.Log("Wood SFX not assigned");}
    }
    #endregion

    #region IEnumerators

    /// <summary>
    /// Brightens at 1.5 s and starts conversation 1 at 2 s, then locks the bedroom door until a
    /// conversation end unlocks it.
    /// </summary>
    IEnumerator DelayConvoAfterReveal()
    {
        yield return new WaitForSeconds(1.5f);
        SetMikeToNormalColor();
        yield return new WaitForSeconds(.5f);
        StartConvo(currentConvoKey, currentConvoVariable, 1, interactable: false, lookAtPlayer: true, State.InConversation);
        mikeRevealed = true;
        bedroomDoor.SetInteractable(false);
    }
    /// <summary>
    /// The mikeRevealed check only runs once per 10 s cycle; the reveal also stops this loop at
    /// once through StopAllCoroutines.
    /// </summary>
    IEnumerator KnockDoor()
    { 
        while (!mikeRevealed)
        {
            yield return new WaitForSeconds(8f);
            ChangeState(State.KnockingOnDoor);
            audioSource.PlayOneShot(doorKnockSFX, doorKnockSFXVolume);
            PlayRandomWoodenSqueakSFX();

            yield return new WaitForSeconds(2f);
            PlayRandomWoodenSqueakSFX();
        }
    }
    #endregion


    /// <summary>
    /// ChangeState has a case for every value except Run, which only logs; Run is still accepted as
    /// an arrival state by HandleStateUpdate.
    /// </summary>
    enum State
    {
        Idle,
        InConversation,
        GoingToWaypoint,
        GoingToPlayer,
        InConversationLookingAwayFromPlayer,
        Run,
        IsRotating,
        SittingOnBed,
        SittingOnBedTurned,
        KnockingOnDoor,
        Driving,
        HuggingPlayer
    }


    #region TestingMode

    /// <summary>
    /// Starts the knocking sequence after an 8 s delay through TestingMode.
    /// </summary>
    public void TestingModeStartOnBed()
    {
        StartCoroutine(TestingMode());
    }

    /// <summary>
    /// Sets the flags and objects that the earlier scenes would have left behind, then starts the
    /// front door walk 2 s later.
    /// </summary>
    public void TestingModeStartWhenMikeGoesToTruck()
    {
        transform.SetPositionAndRotation(doorWalkOutPoint.position, doorWalkOutPoint.rotation);
        currentConvoIndex = 10;
        SetPlayerIsSeated(false);
        SetIsSitting(false);
        ChangeState(State.Idle);
        isMikeSittingOnBed = false;
        mikeHasStartedRizzConvo = true;
        mikeRevealed = true;
        foreach (var item in bedroomBlockerColliders)
        {
            item.SetActive(false);
        }
        enableLeavingMeConvoTrigger.SetActive(false);
        leavingMeConvoTrigger.SetActive(false);
        bedroomDoor.OpenDoor(true);

        IEnumerator FrontDoorTest()
        {
            yield return new WaitForSeconds(2f);
            LookAwayFromPlayer();
            GoToFrontDoorThenMoreRizz();
        }

        StartCoroutine(FrontDoorTest());

    }

    /// <summary>
    /// Deactivating the object disables Update and means later coroutine starts are skipped by the
    /// active checks.
    /// </summary>
    public void TestingModeStartWhenHikerKnocks()
    {
        leavingMeConvoTrigger.SetActive(false);
        foreach (var item in bedroomBlockerColliders)
        {
            item.SetActive(false);
        }
        enableLeavingMeConvoTrigger.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The conversation type is set here, since StartConvo needs the key and variable that
    /// SetConvoType provides.
    /// </summary>
    IEnumerator TestingMode()
    {
        yield return new WaitForSeconds(8f);
        SetConvoType(ConversationType.RizzConvo);
        StartKnockingDoorRepeatedly();
        SetMikeToDarkColor();
    }

    #endregion
}
