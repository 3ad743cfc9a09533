/*
 * Runs one character through a scripted sequence, with a single State value that Update checks
 * every frame: walking away from a window to hide, a jumpscare approach toward the player, a
 * numbered tour of waypoints, and finally leaving by road and trail. Movement methods set the
 * state and call SetDestination, which records navTarget and lookPos. Update then detects arrival
 * within 0.1 units of navTarget and picks the next state. touringIndex is shared by
 * SetTourNextPoint, Update's per-stop branches and PlayerTalkToHost, which hands it to the
 * dialogue system. cabinGameManager supplies the player position, the companion character, the
 * fridge and the dialogue UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using PixelCrushers.DialogueSystem;
using System;
/// <summary>
/// The Iinteractable click handler does nothing. Conversations with this character start through
/// PlayerTalkToHost.
/// </summary>
public class Host : MonoBehaviour, Iinteractable
{
    [SerializeField] CabinGameManager cabinGameManager;
    NavMeshAgent navMeshAgent;
    public Animator animator;

    public Rig headRig;
    public Rig headRigMike;
    /// <summary>
    /// Update has no branch for AtTheWindow or Hiding, so nothing happens per frame in those
    /// states.
    /// </summary>
    public enum State
    {
        AtTheWindow,
        WalkAway,
        Hiding,
        JumpscareMoveToPlayer,
        JumpscareTalkToPlayer,
        TourGoingToNextPoint,
        WaitForPlayer,
        TourTalking,
        ReachedTourPoint,
        LookingInFridge,
        LookingInLight,
        LeavingAfterTour,
        LeftAfterTour
    }
    public int maxAnimations = 2;
   

    public Transform playerLookHere;
    /// <summary>
    /// Set by SetDestination and cleared on arrival, so Reached runs once per destination.
    /// </summary>
    bool go;
    public bool moving;
    /// <summary>
    /// A point one unit along the target waypoint's forward axis. Facing it on arrival turns the
    /// character toward the waypoint's own facing.
    /// </summary>
    Vector3 lookPos;
    Vector3 navTarget;
    public AudioSource footsteps;
    public Transform headTransform;
    public Light stairsLight;

    public State state;

    public void Start()
    {
        // Overwrites any Animator assigned in the inspector with the one on this GameObject.
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
    }


    public Transform walkAwayFromWindowWayPoint;

    [SerializeField] Transform jumpscareWaypoint1;
    [SerializeField] Transform jumpscareWaypoint2;
    [SerializeField] Transform jumpscareLookAtPoint2;
    [SerializeField] float speedToWaypoint1 = 6f;
    [SerializeField] float speedToWaypoint2 = 4f;
    /// <summary>
    /// True during the first leg of the jumpscare approach; StartJumpscare sets it.
    /// </summary>
    bool goingToWaypoint1;
    bool rotateToPlayer;
    bool reachedPos;
    float currentWalkTimer;
    float intervalBeforeWalk = 1f;
    bool talkingToHost;

    /// Tour ////
    [Header("Tour")]
    public Transform waypointUpstairsBathroom;
    public Transform waypointMikeBedroom;
    public Transform waypointBalcony;
    public Transform waypointStoreRoom;
    public Transform waypointKitchenFridge;
    public Transform waypointBasementLight;
    public Transform lookInBasementLight;
    float lookInBasementLightTimer;
    public bool basementLightTurnedOn;
    public Transform waypointBasement;
    public Transform waypointBasementmike;
    public Transform lookAtBasementMike;
    public Transform waypointBasementStairs;
    public Transform waypointFrontEntrance;
    public Transform lookInKitchenFridge;
    float lookInFridgeTimer;
    public Transform waypointLeaving;
    public Transform waypointMainRoad;
    public Transform waypointRightTrail;
    bool reachedMainRoad;
    /// <summary>
    /// Also read in WaitForPlayer to tell whether a pause happened on the way to the basement
    /// light.
    /// </summary>
    public Transform nextTourDestination;
    /// <summary>
    /// Tour stop number, 1 to 9, each mapped to a waypoint in SetTourNextPoint. It is passed to
    /// dialogue as TouringIndex.
    /// </summary>
    public int touringIndex;

    public LightSwitch basementLightSwitch;
    /// <summary>
    /// True while the character is stopped because the player fell behind. PlayerTalkToHost uses it
    /// to pick the HostPostJumpscareIndex 2 conversation.
    /// </summary>
    bool waitingForPlayer;
    /// <summary>
    /// Single-use flag, so each arrival or trigger allows one tour conversation to start.
    /// </summary>
    bool tourConversation;
    public void Update()
    {

        // On arrival the character switches to Hiding and deactivates its GameObject, which also
        // stops its Update.
        if (state == State.WalkAway)
        {
            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                FaceTarget(lookPos);
                state = State.Hiding;
                if (go)
                {
                    moving = false;
                    Reached();
                    go = false;
                }
                gameObject.SetActive(false);
            }

        }
        else if (state == State.JumpscareMoveToPlayer)
        {

            // The agent was disabled in StartJumpscare, so the transform is moved directly. The
            // first leg goes at 6 units/s until within 0.5 units; the second goes at 4 units/s
            // until within 0.1. At 60 fps the first leg moves 0.1 units per frame.
            if (goingToWaypoint1)
            {
                float singleStep = 6f * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, jumpscareWaypoint1.position, singleStep);
                FaceTarget(jumpscareWaypoint1.position);
                if (Vector3.Distance(jumpscareWaypoint1.position, transform.position) <= 0.5f)
                {
                    goingToWaypoint1 = false;
                }
            }
            else
            {
                float singleStep = 4f * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, jumpscareWaypoint2.position, singleStep);
                FaceTarget(jumpscareLookAtPoint2.position);
                if (Vector3.Distance(jumpscareWaypoint2.position, transform.position) <= 0.1f)
                {
                    // Root motion lets the talk animation drive position from here on.
                    state = State.JumpscareTalkToPlayer;
                    animator.SetInteger("State", 1);
                    animator.applyRootMotion = true;
                }
            }




        }
        else if (state == State.JumpscareTalkToPlayer)
        {
            FaceTarget(Camera.main.transform.position);
        }



        else if (state == State.TourGoingToNextPoint)
        {

            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                FaceTarget(lookPos);
                state = State.ReachedTourPoint;
                if (go)
                {
                    moving = false;

                    Reached();
                    go = false;
                }
                // Per-stop side effects on arrival. Stops 2 and 3 send the companion somewhere.
                // Stop 5 opens the fridge and starts the fridge look. Stop 6 starts the light look
                // once, because basementLightTurnedOn guards it.
                if (touringIndex == 2)
                {
                    cabinGameManager.mikeCabin.GoToBedroomWindow();
                }
                else if (touringIndex == 3)
                {
                    cabinGameManager.mikeCabin.GoToBalcony();
                }
                else if (touringIndex == 5)
                {
                    state = State.LookingInFridge;
                    
                    cabinGameManager.cabinHouseManager.cabinFridge.fridgeDoor.OpenDoor(true);
                    // With the agent disabled, it no longer steers the character during the look.
                    // SetTourNextPoint and GoToBasementLight turn it back on.
                    navMeshAgent.enabled = false;
                }
                else if (touringIndex == 6)
                {
                    if (!basementLightTurnedOn)
                    {
                        basementLightTurnedOn = true;
                        state = State.LookingInLight;
                        navMeshAgent.enabled = false;
                    }
                }
            }

            // Runs in the same frame as the arrival check above, so a far player overrides a
            // fridge or light state just set. Resetting basementLightTurnedOn lets the light step
            // run again at the next arrival. Example: arriving at stop 6 with the player 7 units
            // away goes straight to WaitForPlayer.
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) > 6f)
            {
                navMeshAgent.enabled = false;
                animator.SetInteger("State", 1);
                if (state == State.LookingInLight)
                {
                    basementLightTurnedOn = false;
                }
                state = State.WaitForPlayer;
                waitingForPlayer = true;
                cabinGameManager.HostTalks();
            }
        }
        else if (state == State.WaitForPlayer)
        {

            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position);
            if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 3f)
            {
                waitingForPlayer = false;
                // Resumes the basement-light walk if that was interrupted. Otherwise
                // SetTourNextPoint(false) sends the character to the current stop again without
                // advancing. Example: paused at index 4 resumes to waypointStoreRoom.
                if (touringIndex == 6 && nextTourDestination == waypointBasementLight)
                {
                    GoToBasementLight();
                }
                else
                {
                    SetTourNextPoint(false);
                }
            }
        }
        else if (state == State.TourTalking)
        {
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position);
        }
        else if (state == State.ReachedTourPoint)
        {
            // Each stop has its own distance the player must come within before the tour
            // conversation starts, from 1 unit at stop 8 to 3 at stop 9. Stops 2 and 3 have no
            // threshold, so no conversation starts from here at those stops.
            FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position);
            if (touringIndex == 1)
            {
                if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 1.5f)
                {
                    state = State.TourTalking;
                    tourConversation = true;
                    cabinGameManager.HostTalks();
                }
            }
            else if (touringIndex == 4)
            {
                if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 1.75f)
                {
                    state = State.TourTalking;
                    tourConversation = true;
                    cabinGameManager.HostTalks();
                }
            }
            else if (touringIndex == 5)
            {
                if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 2f)
                {
                    state = State.TourTalking;
                    tourConversation = true;
                    cabinGameManager.HostTalks();
                }
            }
            else if (touringIndex == 6)
            {
                if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 1.5f)
                {
                    state = State.TourTalking;
                    tourConversation = true;
                    cabinGameManager.HostTalks();
                }
            }
            else if (touringIndex == 7)
            {
                if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 1.5f)
                {
                    state = State.TourTalking;
                    tourConversation = true;
                    cabinGameManager.HostTalks();
                }
            }
            else if (touringIndex == 8)
            {
                if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 1f)
                {
                    state = State.TourTalking;
                    tourConversation = true;
                    cabinGameManager.HostTalks();
                }
            }
            else if (touringIndex == 9)
            {
                if (Vector3.Distance(transform.position, cabinGameManager.PlayerPosition()) < 3f)
                {
                    state = State.TourTalking;
                    tourConversation = true;
                    cabinGameManager.HostTalks();
                }
            }

        }
        else if (state == State.LookingInFridge)
        {
            FaceTarget(lookInKitchenFridge.position);
            lookInFridgeTimer += Time.deltaTime;
            // After just over a second the door closes and the state returns to ReachedTourPoint,
            // where stop 5's 2-unit check starts the conversation.
            if(lookInFridgeTimer > 1f)
            {
                cabinGameManager.cabinHouseManager.cabinFridge.fridgeDoor.CloseDoor();
                state = State.ReachedTourPoint;
            }
        }
        else if (state == State.LookingInLight)
        {
            lookInBasementLightTimer += Time.deltaTime;
            // After just over a second the switch is turned on. With touringIndex still 6,
            // SetTourNextPoint(false) then heads to waypointBasement.
            if(lookInBasementLightTimer> 1f)
            {
                basementLightSwitch.TurnOn(true);
                SetTourNextPoint(false);
            }

        }
        else if (state == State.LeavingAfterTour)
        {
            // Arrival at the leaving waypoint raises touringIndex one past its current value
            // before the conversation, so dialogue sees a different TouringIndex than at the last
            // stop.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                FaceTarget(lookPos);
                tourConversation = true;
                touringIndex++;
                state = State.TourTalking;
                cabinGameManager.HostTalks();
                if (go)
                {
                    moving = false;
                    Reached();
                    go = false;
                }

            }
        }
        else if(state == State.LeftAfterTour)
        {
            if (Vector3.Distance(navTarget, transform.position) <= 0.1)
            {
                // Two legs: the first arrival, at the main road, starts the trail leg; the second,
                // at the trail, deactivates the character.
                if (!reachedMainRoad)
                {
                    reachedMainRoad = true;
                    GoToTrail();
                }
                else
                {
                    gameObject.SetActive(false);
                }

            }
        }
    }

    /// <summary>
    /// Waits 1 s and starts walking. After 3 more seconds it snaps into the hidden pose, whether or
    /// not it arrived. If arrival already deactivated the GameObject, Unity stops this coroutine
    /// first.
    /// </summary>
    public void WalkAwayFromWindow()
	{
        StartCoroutine(WalkAwayFromWindowFun());
    }

    IEnumerator WalkAwayFromWindowFun()
    {
        yield return new WaitForSeconds(1f);
        state = State.WalkAway;
        SetDestination(walkAwayFromWindowWayPoint);
        yield return new WaitForSeconds(3f);
        navMeshAgent.enabled = false;
        TestingStandbehindDoor();
        
    }



	void Iinteractable.Clicked(Action removedFromHand)
	{
		
	}
	/// <summary>
	/// Always copies the walk-away waypoint's local rotation, whatever destination was reached, and
	/// sets animator State 1.
	/// </summary>
	void Reached()
	{
		transform.localEulerAngles = walkAwayFromWindowWayPoint.localEulerAngles;
		animator.SetInteger("State", 1);
	}

	/// <summary>
	/// Puts the character in its hidden position unless it is already in Hiding.
	/// </summary>
	public void CheckIfHiding()
	{
        if(state != State.Hiding)
        {
            TestingStandbehindDoor();
        }
	}

	/// <summary>
	/// Animator State 2 plays during the approach. The agent is disabled because Update moves the
	/// transform itself. A head rig weight of 1 turns the head fully.
	/// </summary>
	public void StartJumpscare()
	{
        state = State.JumpscareMoveToPlayer;
        animator.SetInteger("State", 2);
        navMeshAgent.enabled = false;
        goingToWaypoint1 = true;
        headRig.weight = 1f;
	}


    /// <summary>
    /// By default this advances to the next stop; passing false re-targets the current one. An
    /// index outside 1 to 9 leaves nextTourDestination unchanged, so the previous waypoint is sent
    /// again. Example: index 10 would re-send waypointFrontEntrance. It also clears both static
    /// CabinDoor flags, which GoToRoad sets.
    /// </summary>
    public void SetTourNextPoint(bool nextPoint = true)
    {
        navMeshAgent.enabled = true;
        state = State.TourGoingToNextPoint;

        if (nextPoint)
        {
            touringIndex += 1;
        }
        if (touringIndex == 1)
        {
            Debug.Log("SetTourNextPoint");
            nextTourDestination = waypointUpstairsBathroom;
        }
        else if(touringIndex == 2)
        {
            nextTourDestination = waypointMikeBedroom;
        }
        else if (touringIndex == 3)
        {
            nextTourDestination = waypointBalcony;
        }
        else if (touringIndex == 4)
        {
            nextTourDestination = waypointStoreRoom;
        }
        else if (touringIndex == 5)
        {
            nextTourDestination = waypointKitchenFridge;
        }
        else if (touringIndex == 6)
        {
            nextTourDestination = waypointBasement;
        }
        else if (touringIndex == 7)
        {
            nextTourDestination = waypointBasementmike;
        }
        else if (touringIndex == 8)
        {
            nextTourDestination = waypointBasementStairs;
        }
        else if (touringIndex == 9)
        {
            nextTourDestination = waypointFrontEntrance;
        }
        SetDestination(nextTourDestination);
        cabinGameManager.mikeCabin.GoToHost();
        headRig.weight = 0f;

        CabinDoor.mikeWillClose = false;
        CabinDoor.hostWillClose = false;
    }
    /// <summary>
    /// Forces touringIndex to 6, so the arrival branch for stop 6 runs the light look.
    /// </summary>
    public void GoToBasementLight()
    {
        navMeshAgent.enabled = true;
        state = State.TourGoingToNextPoint;
        nextTourDestination = waypointBasementLight;
        SetDestination(nextTourDestination);
        cabinGameManager.mikeCabin.GoToHost();
        headRig.weight = 0f;
        touringIndex = 6;
    }

    public void GoToLeaving()
    {
        navMeshAgent.enabled = true;
        state = State.LeavingAfterTour;
        SetDestination(waypointLeaving);
        
    }

    /// <summary>
    /// Sets both CabinDoor flags to true, the opposite of SetTourNextPoint.
    /// </summary>
    public void GoToRoad()
    {
        navMeshAgent.enabled = true;
        state = State.LeftAfterTour;
        SetDestination(waypointMainRoad);
        CabinDoor.hostWillClose = true;
        CabinDoor.mikeWillClose = true;
    }

    public void GoToTrail()
    {
        navMeshAgent.enabled = true;
        state = State.LeftAfterTour;
        SetDestination(waypointRightTrail);
    }

    /// <summary>
    /// Starts two coroutines at once, one fading the player rig out and one fading the companion
    /// rig in. LookAtPlayer does the reverse.
    /// </summary>
    public void LookAtMike()
	{
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigMike, 1f));
    }
    public void LookAtPlayer()
	{
        StartCoroutine(RigUtility.UpdateHeadRig(headRigMike, 0f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f));
    }



    public void ShowLight()
	{
		StartCoroutine(Show());
	}

    public void HideLight()
	{
		StartCoroutine(Hide());
	}

	/// <summary>
	/// The timer is used directly as the Lerp factor, so the intensity rises from 0 to 0.1 over
	/// about one second. The last line sets the exact end value.
	/// </summary>
	IEnumerator Show()
	{
		stairsLight.gameObject.SetActive(true);
		stairsLight.intensity = 0f;
		var timer = 0f;
		while (timer < 1f)
		{
			timer += Time.deltaTime;
			stairsLight.intensity = Mathf.Lerp(0f, 0.1f, timer);
			yield return null;
		}
		stairsLight.intensity = 0.1f;
	}

	/// <summary>
	/// The mirror of Show. The light object is deactivated only after its intensity reaches 0.
	/// </summary>
	IEnumerator Hide()
	{
		var timer = 0f;
		while (timer < 1f)
		{
			timer += Time.deltaTime;
			stairsLight.intensity = Mathf.Lerp(0.1f, 0f, timer);
			yield return null;
		}
		stairsLight.intensity = 0f;
		stairsLight.gameObject.SetActive(false);
	}

	public void ShowLight2()
	{
		StartCoroutine(FadeInBasementLight());
	}

	public void HideLight2()
	{
		StartCoroutine(FadeOutBasementLight());
	}

	/// <summary>
	/// Same fade as Show and Hide, applied to basementLight.
	/// </summary>
	IEnumerator FadeInBasementLight()
	{
		basementLight.gameObject.SetActive(true);
		basementLight.intensity = 0f;
		var timer = 0f;
		while (timer < 1f)
		{
			timer += Time.deltaTime;
			basementLight.intensity = Mathf.Lerp(0f, 0.1f, timer);
			yield return null;
		}
		basementLight.intensity = 0.1f;
	}

	IEnumerator FadeOutBasementLight()
	{
		var timer = 0f;
		while (timer < 1f)
		{
			timer += Time.deltaTime;
			basementLight.intensity = Mathf.Lerp(0.1f, 0f, timer);
			yield return null;
		}
		basementLight.intensity = 0f;
		basementLight.gameObject.SetActive(false);
	}

	/// <summary>
	/// Zeroing y keeps the turn to yaw only. Slerping by 3 × deltaTime closes about 5% of the
	/// remaining angle per frame at 60 fps, so one call turns only part of the way.
	/// </summary>
	void FaceTarget(Vector3 destination)
	{
		Vector3 lookPos = destination - transform.position;
		lookPos.y = 0;
		Quaternion rotation = Quaternion.LookRotation(lookPos);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 3f * Time.deltaTime);
	}

	/// <summary>
	/// Animator State 0 plays while walking. The agent must be enabled first; callers that disabled
	/// it re-enable it before calling.
	/// </summary>
	void SetDestination(Transform target)
	{
		go = true;
		moving = true;
		lookPos = target.position + target.forward;
		animator.SetInteger("State", 0);
		navTarget = target.position;
		navMeshAgent.SetDestination(navTarget);
	}



    /// <summary>
    /// Starts the tour conversation without a distance check.
    /// </summary>
    public void TriggerHostTalk()
	{
        state = State.TourTalking;
        tourConversation = true;
        cabinGameManager.HostTalks();
    }
    public void PlayPointAnimation()
    {
        animator.SetTrigger("Point");
    }

    public SkinnedMeshRenderer meshRenderer;
    public Material normalMaterial;
    public Material upsetMaterial;
    public Light basementLight;
    /// <summary>
    /// Swaps the whole renderer material between the two assigned materials.
    /// </summary>
    public void SetMaterial(bool isUpset)
    {
        if (isUpset)
        {
            meshRenderer.material = upsetMaterial;
        }
        else
        {
            meshRenderer.material = normalMaterial;
        }
    }
    /// <summary>
    /// Three cases. While waiting, the post-jumpscare dialogue runs with index 2. In TourTalking,
    /// the tour dialogue runs with TouringIndex, but only if tourConversation is still set. In any
    /// other state, the post-jumpscare dialogue runs with index 1. The controls text and subtitle
    /// are cleared in every case.
    /// </summary>
    public void PlayerTalkToHost()
    {
        if (waitingForPlayer)
        {
            waitingForPlayer = false;

            (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
            cabinGameManager.playerTalking = true;
            StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
            DialogueLua.SetVariable("HostPostJumpscareIndex", 2);
            DialogueManager.StartConversation("Creepy Man Nodes");

            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            cabinGameManager.uiManager.inCoversation = true;
        }
        else if(state == State.TourTalking)
        {
            if (tourConversation)
            {
                tourConversation = false;
                (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
                cabinGameManager.playerTalking = true;
                StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
                DialogueLua.SetVariable("TouringIndex", touringIndex);
                DialogueManager.StartConversation("Creepy Man Tour");

                cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
                cabinGameManager.uiManager.inCoversation = true;
            }
        }
        else
        {

            (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
            cabinGameManager.playerTalking = true;
            StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
            DialogueLua.SetVariable("HostPostJumpscareIndex", 1);
            DialogueManager.StartConversation("Creepy Man Nodes");

            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
            cabinGameManager.uiManager.inCoversation = true;
        }
        cabinGameManager.uiManager.ClearControlsText();
        SubTextManager.GetInstance().HideSubText();
    }

    /// <summary>
    /// Fades the head rig back to 0; firstConvoOver is not used.
    /// </summary>
    public void EndConvo(Action firstConvoOver)
	{
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f, 1f));
    }

	/// <summary>
	/// Sets Hiding, snaps to the walk-away waypoint's rotation and position, then deactivates the
	/// GameObject.
	/// </summary>
	public void TestingStandbehindDoor()
	{
		state = State.Hiding;
		transform.localEulerAngles = walkAwayFromWindowWayPoint.localEulerAngles;
		animator.SetInteger("State", 1);
		transform.position = walkAwayFromWindowWayPoint.position;
		gameObject.SetActive(false);
	}
}
