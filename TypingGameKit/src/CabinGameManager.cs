using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Coordinator of both cabin scenes: the player's state, the drive and the truck, the lock box, the
/// talks the characters start through it, hiding with the microphone, the phone call of the night,
/// the progress saved for the main menu, the story start points and the scene ends.
/// </summary>
public class CabinGameManager : GameManager
{
    public enum PlayerState
    {
        Normal,
        Talking,
        TalkingDriving,
        TalkingBasementTable,
        TalkingCouch,
        SittingAtSittablePlace,
        LookAtObject,
        LockBox,
        FishingMinigame,
        OnToilet,
        Driving,
    }

    public enum CabinSceneType
    {
        CabinScene,
        CabinSceneDark,
    }

    public CabinSceneType currentCabinSceneType;
    public PlayerState currentPlayerState;
    [field: SerializeField] public SequenceType CurrentSequence { get; set; } = SequenceType.DrivingToCabin;

    public CabinPlayerController cabinPlayerController => playerController as CabinPlayerController;
    CabinUIManager cabinUIManager => uiManager as CabinUIManager;

    public InputManager inputManager;
    public CabinHouseManager cabinHouseManager;
    public TruckController truckController;

    [Header("Player")]
    [Tooltip("The driver's seat rig, active while the player is in the truck")]
    [SerializeField] GameObject playerDriving;
    [SerializeField] Transform truckExitPoint;
    [Tooltip("Active while the player sits at the fishing spot")]
    [Tooltip("Where the player's view turns when talking to Mike")]
    [SerializeField] Transform mikeLookHere;
    [Tooltip("Player start per CabinSceneSequences value; empty entries keep the scene's position")]
    [SerializeField] Transform[] cabinStartPoints;
    [Tooltip("Player start per CabinSceneDarkChecklist.TestingMode value")]
    [SerializeField] Transform[] darkStartPoints;

    [Header("Characters")]
    public GameObject mikeObject;
    public GameObject hostObject;
    public MikeCabin mikeCabin;
    public MikeFishing mikeFishing;
    [SerializeField] MikeCabinCookController mikeCabinCookController;
    [SerializeField] JengaController jengaController;
    public MikePostEating mikePostEating;
    public MikeAfterHiding mikeAfterHiding;
    public HostFixingSink hostFixingSink;
    public HostDuringHiding hostHiding;
    [SerializeField] CabinHiker cabinHiker;
    [SerializeField] MikeRizzlerController mikeRizzlerController;
    [SerializeField] HikerCabinController hikerCabinController;
    public HostEndGame hostEndGame;
    public MikeEndGame mikeEnd;
    public Nora noraEnd;
    public AtticCat catEndGame;

    [Header("Day")]
    public GameObject keysUI;
    public AudioSource keysAS;
    [SerializeField] Oven oven;
    [SerializeField] CasseroleDish casseroleDish;
    [SerializeField] CabinSittablePlace diningTable;
    [SerializeField] CabinSittablePlace basementTable;
    [SerializeField] float playerCountingDuration = 10f;

    [Header("Night")]
    public AtticDoor atticDoor;
    public Stool stoolScript;
    public Transform stool;
    public BreakDoor breakDoor;
    public CabinDarkHiddenDoor cabinDarkHiddenDoor;
    public CabinDoor basementHiddenDoor;
    public Collider hostConvoTrigger;
    public Collider subUnsafeDoorTrigger;
    public GameObject[] porchLightTrigger;
    [SerializeField] GameObject porchBlocker;
    public GameObject atticBlocker, backDoorBlocker, mainDoorBlocker, mainDoorParent, mainDoorBreakingParent;
    public GameObject truck, outsideLight;
    public GameObject startCallTrigger, noraTextsTrigger, endGameMusicTrigger, disableSpirintTrigger;
    public GameObject mikeStartBreakingDoorTrigger, mikeEndBreakingDoorTrigger;
    [SerializeField] AudioSource snoringAS;
    [SerializeField] AudioSource phoneCallAS;
    [Tooltip("The incoming call screen on the phone")]
    [SerializeField] GameObject callScreen;

    [Header("Microphone")]
    [Tooltip("Peak sample level (0 to 1) heard as a shout while hiding")]
    [SerializeField] float micShoutLevel = 0.5f;

    [Header("Scene End")]
    [SerializeField] float endSceneDelay = 2f;
    [SerializeField] float endSceneFadeDuration = 2f;

    public bool carIsInParkingLot;
    public bool playerTriedCrossingMapEnd;
    public bool fishingDone;
    public bool fishingInfoBoardOpen;
    public bool cabinHikerWalkDone;
    public bool isSittingFishing;
    public bool playerInAttic => CabinPosition.instance.playerArea == CabinPosition.Area.Attic;

    public PlayerPositionInHouse CurrentPlayerPositionInHouse
    {
        get
        {
            switch (cabinHouseManager.playerPositionCabin)
            {
                case CabinHouseManager.PositionCabin.Kitchen: return PlayerPositionInHouse.InKitchen;
                case CabinHouseManager.PositionCabin.LivingRoom: return PlayerPositionInHouse.InLivingRoom;
                default: return PlayerPositionInHouse.NotInAnyRoom;
            }
        }
    }

    bool callRinging;
    bool sceneEnding;
    Vector3 cameraLocalPosition;
    Quaternion cameraLocalRotation;
    Coroutine lookRoutine;
    Coroutine micRoutine;
    Action<Action> endTalk;

    private void OnEnable()
    {
        inputManager.OnInteractPhone += InteractPhone;
        if (currentCabinSceneType == CabinSceneType.CabinSceneDark)
        {
            mikeRizzlerController.OnMikeSitInTruck += MikeDroveOff;
        }
        else if (mikeCabinCookController != null)
        {
            // Mike leaves the cooking once the dish is in the oven, and the oven finishes when he
            // goes to take it out.
            oven.OnCasserolePlacedInOven += mikeCabinCookController.OnCasserolePlacedInOven;
            mikeCabinCookController.OnMikeGoToOven += oven.OvenComplete;
            // Mike answers the player's Jenga turn and pulls his own block when his turn starts.
            jengaController.OnPlayersTurnEnded += mikeCabinCookController.RespondToTurnEnd;
            jengaController.OnMikesTurnStarted += mikeCabinCookController.TakeOutJengaBlock;
        }
    }

    private void OnDisable()
    {
        inputManager.OnInteractPhone -= InteractPhone;
        if (currentCabinSceneType == CabinSceneType.CabinSceneDark)
        {
            mikeRizzlerController.OnMikeSitInTruck -= MikeDroveOff;
        }
        else if (mikeCabinCookController != null)
        {
            oven.OnCasserolePlacedInOven -= mikeCabinCookController.OnCasserolePlacedInOven;
            mikeCabinCookController.OnMikeGoToOven -= oven.OvenComplete;
            jengaController.OnPlayersTurnEnded -= mikeCabinCookController.RespondToTurnEnd;
            jengaController.OnMikesTurnStarted -= mikeCabinCookController.TakeOutJengaBlock;
        }
        StopMicListening();
    }

    void Update()
    {
        // The phone can also be closed by conversations and scripts, so the flag follows it.
        isPaused = uiManager.phoneUI.isPaused;
    }

    #region Game Flow
    /// <summary>
    /// Coming from the menu, START_SEQ picks the story point (CabinSceneSequences in the day scene,
    /// CabinSceneDarkChecklist.TestingMode at night); with global testing on, the checklist picks it.
    /// </summary>
    public override IEnumerator StartGame()
    {
        bool fromMenu = PlayerPrefs.GetInt(PlayerPrefKeys.FROM_MENU) == 1;
        int startSeq = fromMenu ? PlayerPrefs.GetInt(PlayerPrefKeys.START_SEQ, 0) : 0;
        bool testing = ChecklistAccess.IsGlobalTestingEnabled();

        if (currentCabinSceneType == CabinSceneType.CabinScene)
        {
            PlayerPrefs.SetInt(PlayerPrefKeys.WELCOME_TO_WOODBURY, 1);
            ChangePlayerState(PlayerState.Driving);

            if (testing)
            {
                CabinSceneChecklist.GetInstance().TestingSetup();
            }
            else if (startSeq > 0)
            {
                StartCabinSceneAt((CabinSceneSequences)startSeq);
            }

            // The UI clears FROM_MENU itself on a fresh start; it is cleared here for the rest.
            yield return StartCoroutine(cabinUIManager.StartCabinSceneUI());
            PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 0);
        }
        else
        {
            PlayerPrefs.SetInt(PlayerPrefKeys.MIDNIGHT, 1);
            PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 0);
            CabinSceneDarkChecklist.TestingMode start = testing ? CabinSceneDarkChecklist.GetInstance().testingMode : (CabinSceneDarkChecklist.TestingMode)startSeq;

            if (testing)
            {
                CabinSceneDarkChecklist.GetInstance().TestingSetup();
            }
            else
            {
                StartDarkSceneAt(start);
            }

            // The hiker start runs its own monologue and fade instead of the night intro.
            if (start != CabinSceneDarkChecklist.TestingMode.StartWhenHikerKnocks)
            {
                yield return StartCoroutine(cabinUIManager.StartCabinSceneDarkUI());
            }
        }
    }

    public void ChangePlayerState(PlayerState playerState)
    {
        currentPlayerState = playerState;
    }

    public Vector3 PlayerPosition()
    {
        if (currentPlayerState == PlayerState.Driving || currentPlayerState == PlayerState.TalkingDriving)
        {
            return playerDriving.transform.position;
        }
        return playerController.firstPersonController.transform.position;
    }

    /// <summary>
    /// The tour host by day; the host at the sink once he is about at night.
    /// </summary>
    public Vector3 HostPosition()
    {
        if (hostFixingSink.gameObject.activeInHierarchy)
        {
            return hostFixingSink.transform.position;
        }
        return cabinHouseManager.host.transform.position;
    }

    public Vector3 GetRVPosition()
    {
        return truckController.transform.position;
    }

    void InteractPhone()
    {
        // While the night call rings, the phone key hangs up.
        if (callRinging)
        {
            EndCall();
            return;
        }

        TogglePhone();
    }
    #endregion

    #region Truck
    public void MoveToTruck()
    {
        if (currentPlayerState != PlayerState.Normal)
        {
            return;
        }

        ChangePlayerState(PlayerState.Driving);
        StartCoroutine(RequestFadeInAndFadeOut(.5f, .5f, .5f, () =>
        {
            playerController.firstPersonController.gameObject.SetActive(false);
            playerDriving.SetActive(true);
            truckController.TurnOnCar();
            // Mike rides along unless he has already gone for the cooler.
            if (!mikeCabin.leftTruck)
            {
                mikeCabin.HarperGotIn();
            }
            uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Drive"));
        }));
    }

    /// <summary>
    /// The get-up key: leaves the lock box view, or gets out of the truck once it has stopped.
    /// </summary>
    public void MoveToFPC()
    {
        if (currentPlayerState == PlayerState.LockBox)
        {
            StartCoroutine(LeaveLockBox());
            return;
        }

        if (currentPlayerState != PlayerState.Driving || truckController.rvState != TruckController.RVState.StoppedRV)
        {
            return;
        }

        ChangePlayerState(PlayerState.Normal);
        StartCoroutine(RequestFadeInAndFadeOut(.5f, .5f, .5f, () =>
        {
            uiManager.ClearControlsText();
            // Parked at the cabin the truck is shut down completely.
            truckController.TurnOffCar(carIsInParkingLot);
            playerDriving.SetActive(false);
            FirstPersonController firstPersonController = playerController.firstPersonController;
            firstPersonController.transform.SetPositionAndRotation(truckExitPoint.position, truckExitPoint.rotation);
            firstPersonController.gameObject.SetActive(true);
            firstPersonController.enabled = true;
            if (!mikeCabin.leftTruck)
            {
                mikeCabin.HarperGotOut();
            }
        }));
    }

    /// <summary>
    /// The first stop inside the parking zone ends the drive; the lock box is next.
    /// </summary>
    public void CarStopped()
    {
        if (carIsInParkingLot && CurrentSequence == SequenceType.DrivingToCabin)
        {
            CurrentSequence = SequenceType.OpeningLockBox;
        }
    }

    public void CarParkedInParkingZone()
    {
        carIsInParkingLot = true;
    }

    public void CarLeftParkingZone()
    {
        carIsInParkingLot = false;
        if (CurrentSequence == SequenceType.OpeningLockBox)
        {
            CurrentSequence = SequenceType.DrivingToCabin;
        }
    }

    /// <summary>
    /// Driving past the edge of the map: Mike, riding along, worries about getting lost.
    /// </summary>
    public void EndOfTheMap()
    {
        playerTriedCrossingMapEnd = true;
        if (mikeCabin.state == MikeCabin.State.SittingInTruck)
        {
            MikeTalks();
        }
    }

    public void ReEnterMap()
    {
        playerTriedCrossingMapEnd = false;
    }
    #endregion

    #region Lock Box
    /// <summary>
    /// The view moves from the player's eyes to the lock box and the cursor works the dials; the
    /// get-up key brings the view back.
    /// </summary>
    public void LockBoxClicked()
    {
        if (currentPlayerState != PlayerState.Normal || playerTalking)
        {
            return;
        }

        ChangePlayerState(PlayerState.LockBox);
        CurrentSequence = SequenceType.OpeningLockBox;
        playerController.firstPersonController.enabled = false;

        Transform playerCamera = playerController.firstPersonController.playerCamera.transform;
        cameraLocalPosition = playerCamera.localPosition;
        cameraLocalRotation = playerCamera.localRotation;
        playerCamera.DOMove(LockBox.instance.cameraMovePoint.position, .5f);
        playerCamera.DORotateQuaternion(LockBox.instance.cameraMovePoint.rotation, .5f);

        LockBox.instance.boxCollider.enabled = false;
        CursorModeUtility.ShowCursor();
        uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "SpaceGetBack"));
    }

    IEnumerator LeaveLockBox()
    {
        ChangePlayerState(PlayerState.Normal);
        uiManager.ClearControlsText();
        CursorModeUtility.HideCursor();

        Transform playerCamera = playerController.firstPersonController.playerCamera.transform;
        playerCamera.DOLocalMove(cameraLocalPosition, .5f);
        playerCamera.DOLocalRotateQuaternion(cameraLocalRotation, .5f);
        yield return new WaitForSeconds(.5f);

        // Once the key is taken the box has nothing more to offer.
        LockBox.instance.boxCollider.enabled = !LockBox.instance.cabinDoor.hasKey;
        playerController.firstPersonController.enabled = true;
    }
    #endregion

    #region Talks
    /// <summary>
    /// Mike starts the talk (PlayerTalkToMike picks his line from his state).
    /// </summary>
    public void MikeTalks()
    {
        if (BeginTalk())
        {
            cabinPlayerController.lookAt = mikeLookHere;
            endTalk = mikeCabin.EndConvo;
            mikeCabin.PlayerTalkToMike(true);
        }
    }

    public void TalkToMike()
    {
        if (BeginTalk())
        {
            cabinPlayerController.lookAt = mikeLookHere;
            endTalk = mikeCabin.EndConvo;
            mikeCabin.PlayerTalkToMike();
        }
    }

    public void MikeFishingTalks()
    {
        // The third carp ends the fishing; Mike's carp talk leads to the cooking.
        if (FishingRod.carpCaught > 2)
        {
            fishingDone = true;
        }

        if (BeginTalk())
        {
            endTalk = mikeFishing.EndConvo;
            mikeFishing.PlayerTalkToMike();
        }
    }

    /// <summary>
    /// Also reached every frame from some of Mike's states; ignored while a talk runs.
    /// </summary>
    public void MikPostEatingTalks()
    {
        if (BeginTalk())
        {
            endTalk = mikePostEating.EndConvo;
            mikePostEating.PlayerTalkToMike();
        }
    }

    public void MikeAfterHidingTalks()
    {
        if (BeginTalk())
        {
            endTalk = mikeAfterHiding.EndConvo;
            mikeAfterHiding.PlayerTalkToMike();
        }
    }

    public void HostTalks()
    {
        if (BeginTalk())
        {
            endTalk = cabinHouseManager.host.EndConvo;
            cabinHouseManager.host.PlayerTalkToHost();
        }
    }

    public void HostFixingSinkTalks()
    {
        if (BeginTalk())
        {
            endTalk = hostFixingSink.EndConvo;
            hostFixingSink.PlayerTalkToHost();
        }
    }

    public void HostEndTalks()
    {
        if (BeginTalk())
        {
            hostEndGame.PlayerTalkToHost();
        }
    }

    /// <summary>
    /// Nora asks every frame while the player is near the open door; her state ends that.
    /// </summary>
    public void NoraTalks()
    {
        if (noraEnd.state == Nora.State.Talking || !BeginTalk())
        {
            return;
        }

        noraEnd.state = Nora.State.Talking;
        noraEnd.PlayerTalkToNora();
    }

    /// <summary>
    /// The end of a day talk with Mike or the host (the conversation's end, wired in the scene, as the
    /// other scene managers' ConvoOver): the partner goes on with what the talk interrupted and the
    /// player gets the truck, the walk or the fishing spot back.
    /// </summary>
    public void ConvoOver()
    {
        playerTalking = false;
        uiManager.inCoversation = false;
        if (currentPlayerState == PlayerState.TalkingDriving)
        {
            ChangePlayerState(PlayerState.Driving);
        }
        else if (currentPlayerState == PlayerState.Talking)
        {
            ChangePlayerState(PlayerState.Normal);
            if (!isSittingFishing)
            {
                playerController.firstPersonController.enabled = true;
            }
        }
        endTalk?.Invoke(null);
        endTalk = null;
    }

    bool BeginTalk()
    {
        if (playerTalking)
        {
            return false;
        }

        if (uiManager.phoneUI.isPaused)
        {
            uiManager.phoneUI.ClosePhone();
        }
        return true;
    }

    /// <summary>
    /// End of a hide-and-seek talk: the character who had it goes on and the player gets the couch or
    /// the walk back. When Mike has gone to hide, the get-up key starts the player's count.
    /// </summary>
    public void ConvoOverPostEating()
    {
        playerTalking = false;
        uiManager.inCoversation = false;
        endTalk?.Invoke(null);
        endTalk = null;

        if (currentPlayerState == PlayerState.TalkingCouch)
        {
            ChangePlayerState(PlayerState.SittingAtSittablePlace);
            cabinPlayerController.sittingCam.enabled = true;
            cabinPlayerController.sittingCamFov.enabled = true;
        }
        else
        {
            ChangePlayerState(PlayerState.Normal);
            playerController.firstPersonController.enabled = true;
        }

        if (mikePostEating.state == MikePostEating.State.GoToCloset)
        {
            inputManager.OnGetUp -= StartPlayerCounting;
            inputManager.OnGetUp += StartPlayerCounting;
        }
    }

    /// <summary>
    /// End of a talk of the night's end (the host through the house, Nora at the door): the player
    /// is free to move and talk again.
    /// </summary>
    public void ConvoOverEndGame()
    {
        playerTalking = false;
        uiManager.inCoversation = false;
        ChangePlayerState(PlayerState.Normal);
        if (hostEndGame.isActiveAndEnabled)
        {
            hostEndGame.EndConvo(null);
        }
        noraEnd.EndConvo(null);
    }

    /// <summary>
    /// The player closes their eyes and counts while Mike hides in the closet.
    /// </summary>
    public void StartPlayerCounting()
    {
        inputManager.OnGetUp -= StartPlayerCounting;
        StartCoroutine(PlayerCounting());
    }

    IEnumerator PlayerCounting()
    {
        uiManager.ClearControlsText();
        playerController.firstPersonController.enabled = false;
        cabinUIManager.eyesUI.CloseEyes();
        yield return new WaitForSeconds(playerCountingDuration);

        mikePostEating.TeleportToCloset();
        cabinUIManager.eyesUI.OpenEyes();
        playerController.firstPersonController.enabled = true;
        GenericAudioReferences.instance.hideAndSeek2.Play();
        cabinHouseManager.SubForMikeHiding();
    }

    /// <summary>
    /// Turns the player's view towards the host (or the basement door) for the given seconds, at the
    /// given turn speed. A new call restarts it.
    /// </summary>
    public void LookAtHost(float duration, float speed = 10f)
    {
        LookAt(hostEndGame.playerLookHere, duration, speed);
    }

    public void LookAtBasementDoor(float duration, float speed)
    {
        LookAt(cabinHouseManager.basementDoor.transform, duration, speed);
    }

    void LookAt(Transform target, float duration, float speed)
    {
        if (lookRoutine != null)
        {
            StopCoroutine(lookRoutine);
        }
        lookRoutine = StartCoroutine(LookAtRoutine(target, duration, speed));
    }

    IEnumerator LookAtRoutine(Transform target, float duration, float speed)
    {
        FirstPersonController firstPersonController = playerController.firstPersonController;
        firstPersonController.enabled = false;
        Transform playerCamera = firstPersonController.playerCamera.transform;

        for (float timer = 0f; timer < duration; timer += Time.deltaTime)
        {
            Quaternion look = Quaternion.LookRotation(target.position - playerCamera.position);
            playerCamera.rotation = Quaternion.Slerp(playerCamera.rotation, look, Time.deltaTime * speed);
            yield return null;
        }

        lookRoutine = null;
        // A caught player stays without control.
        if (!DeathManager.instance.isDead)
        {
            firstPersonController.enabled = true;
        }
    }
    #endregion

    #region Day Steps
    /// <summary>
    /// The fishing board fills the screen until the get-up key closes it.
    /// </summary>
    public void OpenFishingBoardUI()
    {
        fishingInfoBoardOpen = true;
        cabinUIManager.OpenFishingInfoBoard();
        playerController.firstPersonController.enabled = false;
        ChangePlayerState(PlayerState.LookAtObject);
        inputManager.OnGetUp += CloseFishingBoardUI;
    }

    void CloseFishingBoardUI()
    {
        inputManager.OnGetUp -= CloseFishingBoardUI;
        cabinUIManager.CloseFishingInfoBoard();
        playerController.firstPersonController.enabled = true;
        ChangePlayerState(PlayerState.Normal);
        fishingInfoBoardOpen = false;
    }

    public void MakeHikerWalk()
    {
        cabinHiker.gameObject.SetActive(true);
        cabinHiker.WalkAcrossBridge();
    }

    /// <summary>
    /// Mike has finished his plate: the hide-and-seek Mike takes his place.
    /// </summary>
    public void SetMikePostEating()
    {
        Transform cookingMike = mikeCabinCookController.transform;
        mikePostEating.transform.SetPositionAndRotation(cookingMike.position, cookingMike.rotation);
        mikeCabinCookController.gameObject.SetActive(false);
        mikePostEating.gameObject.SetActive(true);
    }

    /// <summary>
    /// Mike waits unlit in his bedroom and cannot be clicked, until the player sees him.
    /// </summary>
    public void SetMikeForBedroomJumpscare()
    {
        mikePostEating.LightingTurnOff();
        mikePostEating.SetInteractable(false);
    }
    #endregion

    #region Hiding
    // While the player hides, a shout into the microphone gives them away.
    public void MicHidingSetup()
    {
        ListenToMic(mikePostEating.PlayerDetectedUnderstairs);
    }

    public void MicHidingDisable()
    {
        StopMicListening();
    }

    public void MicHidingSetupEndgameBasement()
    {
        ListenToMic(hostEndGame.MicShouted);
    }

    public void MicHidingDisableEndgameBasement()
    {
        StopMicListening();
    }

    public void MicHidingSetupEndgameCloset()
    {
        ListenToMic(hostEndGame.MicShouted);
    }

    public void MicHidingDisableEndgameCloset()
    {
        StopMicListening();
    }

    void ListenToMic(Action onShout)
    {
        StopMicListening();
        // Without a microphone hiding is silent.
        if (Microphone.devices.Length > 0)
        {
            micRoutine = StartCoroutine(MicListening(onShout));
        }
    }

    IEnumerator MicListening(Action onShout)
    {
        AudioClip micClip = Microphone.Start(null, true, 1, 44100);
        float[] samples = new float[1024];

        while (true)
        {
            yield return null;
            int position = Microphone.GetPosition(null) - samples.Length;
            if (position < 0)
            {
                continue;
            }

            micClip.GetData(samples, position);
            float peak = 0f;
            foreach (float sample in samples)
            {
                peak = Mathf.Max(peak, Mathf.Abs(sample));
            }

            if (peak >= micShoutLevel)
            {
                onShout();
            }
        }
    }

    void StopMicListening()
    {
        if (micRoutine == null)
        {
            return;
        }

        StopCoroutine(micRoutine);
        micRoutine = null;
        Microphone.End(null);
    }
    #endregion

    #region Night Steps
    public void StopSnoring()
    {
        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(snoringAS, 1f));
    }

    /// <summary>
    /// The phone rings loud enough for the host to hear; the phone key hangs up.
    /// </summary>
    public void StartCall()
    {
        callRinging = true;
        phoneCallAS.Play();
        callScreen.SetActive(true);
        uiManager.phoneUI.CallingLeanPulse();
        uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "EscToHangUp"));
    }

    /// <summary>
    /// Ends the call and takes the hang-up hint away from the player.
    /// </summary>
    public void EndCall()
    {
        EndCallDontAffectPlayer();
        uiManager.ClearControlsText();
    }

    public void EndCallDontAffectPlayer()
    {
        callRinging = false;
        phoneCallAS.Stop();
        callScreen.SetActive(false);
    }

    /// <summary>
    /// Rick's third batch of texts arrives, with its sting.
    /// </summary>
    public void SendRickTexts3()
    {
        NotifSystem notifSystem = uiManager.phoneUI.notifSystem;
        int rick = notifSystem.characters.FindIndex(character => character.characterName == Character.CharacterName.Rick);
        notifSystem.CreateNotif(rick, 2);
        if (uiManager.dockManager != null)
        {
            uiManager.dockManager.OpenChatWindow(ChatWindowType.Rick);
        }
        GenericAudioReferences.instance.rickText3Recieved.Play();
    }

    public void MakePorchAreaAccessible()
    {
        porchBlocker.SetActive(false);
        foreach (GameObject trigger in porchLightTrigger)
        {
            trigger.SetActive(true);
        }
    }

    /// <summary>
    /// Mike has driven off: after a fade to black the night moves on to the hiker at the door.
    /// </summary>
    void MikeDroveOff()
    {
        StartCoroutine(MikeDroveOffRoutine());
    }

    IEnumerator MikeDroveOffRoutine()
    {
        AudioMixerManager.FadeGameSoundToCustom(-80f, endSceneFadeDuration, this);
        yield return StartCoroutine(RequestFadeOut(endSceneFadeDuration));
        mikeRizzlerController.gameObject.SetActive(false);
        StartHikerSequence();
    }

    void StartHikerSequence()
    {
        CurrentSequence = SequenceType.HikerSequence;
        PlayerPrefs.SetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 1);
        cabinUIManager.ShowHikerSequenceMonologueAfterTime(() =>
        {
            hikerCabinController.gameObject.SetActive(true);
            hikerCabinController.TestingModeStartWhenHikerKnocks();
        });
    }
    #endregion

    #region Scene End
    public void EndScene()
    {
        if (sceneEnding)
        {
            return;
        }

        sceneEnding = true;
        StartCoroutine(EndSceneRoutine());
    }

    IEnumerator EndSceneRoutine()
    {
        // Mike has started towards the front door before the screen goes black.
        yield return new WaitForSeconds(endSceneDelay);
        cabinUIManager.ForceClosePhone();
        AudioMixerManager.FadeGameSoundToCustom(-80f, endSceneFadeDuration, this);
        yield return StartCoroutine(RequestFadeOut(endSceneFadeDuration));
        LoadSceneAsync(SceneNameKeys.CABIN_DARK_SCENE);
    }

    /// <summary>
    /// Mike has broken the door in: the night fades out over everything and the epilogue texts lead
    /// on to the next scene.
    /// </summary>
    public void EndDarkScene()
    {
        if (sceneEnding)
        {
            return;
        }

        sceneEnding = true;
        StartCoroutine(EndDarkSceneRoutine());
    }

    IEnumerator EndDarkSceneRoutine()
    {
        yield return new WaitForSeconds(endSceneDelay);
        EndCall();
        cabinUIManager.ForceClosePhone();
        playerController.firstPersonController.enabled = false;
        AudioMixerManager.FadeGameSoundToCustom(-80f, endSceneFadeDuration, this);
        yield return StartCoroutine(cabinUIManager.FadeOutBlackScreen2(endSceneFadeDuration));
        cabinUIManager.epilogueUIManager.StartEpilogue();
    }
    #endregion

    #region Story Start Points
    void StartCabinSceneAt(CabinSceneSequences point)
    {
        switch (point)
        {
            case CabinSceneSequences.StartOutside: TestingModeStartOutsideAwake(); break;
            case CabinSceneSequences.StartInsideBeforeFridgeStocking: TestingModeStartInsideBeforeFridgeStocking(); break;
            case CabinSceneSequences.StartInsideAfterFridgeStocking: TestingModeStartInsideAfterFridgeStocking(); break;
            case CabinSceneSequences.StartInsideBeforeHostScare: TestingModeStartInsideBeforeHostScare(); break;
            case CabinSceneSequences.StartAfterHostTour: TestingModeStartAfterHostTour(); break;
            case CabinSceneSequences.StartAfterShower: TestingModeStartAfterShower(); break;
            case CabinSceneSequences.StartFishing: TestingModeStartFishing(); break;
            case CabinSceneSequences.StartAfterFishing: TestingModeStartNearFishingArea(); break;
            case CabinSceneSequences.StartInKitchen: TestingModeStartInKitchen(); break;
            case CabinSceneSequences.StartInKitchenAfterOvenStart: TestingModeStartInKitchenAfterOvenStart(); break;
            case CabinSceneSequences.StartOnDiningTableAfterOvenStart: TestingModeStartOnDiningTableAfterOvenStart(); break;
            case CabinSceneSequences.StartOnBasementTableAfterOvenStart: TestingModeStartOnBasementTable(); break;
            case CabinSceneSequences.StartInKitchenAfterOvenComplete: TestingModeStartInKitchenAfterOvenComplete(); break;
            case CabinSceneSequences.StartBeforeMikeJumpscare: TestingModeStartBeforeMikeJumpscare(); break;
            case CabinSceneSequences.StartHiding: TestingModeStartHiding(); break;
            case CabinSceneSequences.StartMikeHiding: TestingModeMikeHiding(); break;
            case CabinSceneSequences.StartAfterCatJumpscare: TestingModeAfterCatJumpscare(); break;
        }
    }

    void StartDarkSceneAt(CabinSceneDarkChecklist.TestingMode point)
    {
        switch (point)
        {
            case CabinSceneDarkChecklist.TestingMode.StartOnBed: TestingModeStartOnBed(); break;
            case CabinSceneDarkChecklist.TestingMode.StartWhenMikeGoesToTruck: TestingModeStartWhenMikeGoesToTruck(); break;
            case CabinSceneDarkChecklist.TestingMode.StartWhenHikerKnocks: TestingModeStartWhenHikerKnocks(); break;
            case CabinSceneDarkChecklist.TestingMode.StartHostAtDoor: TestingModeStartHostAtDoor(); break;
            case CabinSceneDarkChecklist.TestingMode.StartHostHittingDoor: TestingModeStartHostHittingDoor(); break;
            case CabinSceneDarkChecklist.TestingMode.StartHostInBasement: TestingModeStartHostInBasement(); break;
            case CabinSceneDarkChecklist.TestingMode.StartHostOutsideBedroomDoor: TestingModeStartHostBreakingDoor(); break;
        }
    }

    /// <summary>
    /// Every day start after the drive: the truck parked at the cabin and the player out of it, at
    /// the point's start position.
    /// </summary>
    void StartOutOfTruck(CabinSceneSequences point, SequenceType sequence)
    {
        truckController.TestingModeStartOutsideAwake();
        carIsInParkingLot = true;
        playerDriving.SetActive(false);
        playerController.firstPersonController.gameObject.SetActive(true);
        playerController.firstPersonController.enabled = true;
        PlacePlayer(cabinStartPoints, (int)point);
        ChangePlayerState(PlayerState.Normal);
        CurrentSequence = sequence;

        if (point != CabinSceneSequences.StartOutside)
        {
            cabinHouseManager.mainDoor.hasKey = true;
        }
    }

    /// <summary>
    /// A start point is optional: without one the player stays where the scene put them.
    /// </summary>
    void PlacePlayer(Transform[] startPoints, int index)
    {
        if (index < startPoints.Length && startPoints[index] != null)
        {
            FirstPersonController firstPersonController = playerController.firstPersonController;
            firstPersonController.transform.SetPositionAndRotation(startPoints[index].position, startPoints[index].rotation);
            firstPersonController.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// From the end of the fishing on, the cooking Mike (and later the hide-and-seek Mike) is the one
    /// in the scene.
    /// </summary>
    void SetActiveMike(MonoBehaviour mike)
    {
        mikeCabin.gameObject.SetActive(mike == mikeCabin);
        mikeFishing.gameObject.SetActive(mike == mikeFishing);
        mikeCabinCookController.gameObject.SetActive(mike == mikeCabinCookController);
        mikePostEating.gameObject.SetActive(mike == mikePostEating);
    }

    void SetFishingDone()
    {
        fishingDone = true;
        FishingRod.carpCaught = 3;
        cabinHouseManager.TestingModeAfterFishing();
    }

    public void TestingModeStartOutsideAwake()
    {
        StartOutOfTruck(CabinSceneSequences.StartOutside, SequenceType.OpeningLockBox);
        mikeCabin.HarperGotOut();
    }

    public void TestingModeStartInsideBeforeFridgeStocking()
    {
        StartOutOfTruck(CabinSceneSequences.StartInsideBeforeFridgeStocking, SequenceType.StockingFridge);
        cabinHouseManager.TestingModeStartInsideBeforeFridgeStocking();
        mikeCabin.TestingSetAtPuttingDownCooler();
    }

    public void TestingModeStartInsideAfterFridgeStocking()
    {
        StartOutOfTruck(CabinSceneSequences.StartInsideAfterFridgeStocking, SequenceType.StockingFridge);
        cabinHouseManager.TestingModeStartInsideAfterFridgeStocking();
        mikeCabin.TestingStartInToilet();
    }

    public void TestingModeStartInsideBeforeHostScare()
    {
        StartOutOfTruck(CabinSceneSequences.StartInsideBeforeHostScare, SequenceType.TouringWithHost);
        cabinHouseManager.TestingModeStartInsideBeforeHostScare();
        mikeCabin.TestingBeforeHostScare();
    }

    public void TestingModeStartAfterHostTour()
    {
        StartOutOfTruck(CabinSceneSequences.StartAfterHostTour, SequenceType.TouringWithHost);
        cabinHouseManager.TestingModeAfterHostTour();
        mikeCabin.TestingAfterHostTour();
    }

    public void TestingModeStartAfterShower()
    {
        StartOutOfTruck(CabinSceneSequences.StartAfterShower, SequenceType.StartAfterShower);
        cabinHouseManager.TestingModeAfterShower();
        mikeCabin.TestingAfterShower();
    }

    public void TestingModeStartFishing()
    {
        StartOutOfTruck(CabinSceneSequences.StartFishing, SequenceType.Fishing);
        cabinHouseManager.TestingModeStartFishing();
        mikeCabin.TestingFishing();
    }

    public void TestingModeStartNearFishingArea()
    {
        StartOutOfTruck(CabinSceneSequences.StartAfterFishing, SequenceType.Fishing);
        SetFishingDone();
        SetActiveMike(mikeCabinCookController);
        mikeCabinCookController.TestingModeStartNearFishingArea();
    }

    public void TestingModeStartInKitchen()
    {
        StartOutOfTruck(CabinSceneSequences.StartInKitchen, SequenceType.Cooking);
        SetFishingDone();
        SetActiveMike(mikeCabinCookController);
        mikeCabinCookController.TestingModeStartInKitchen();
    }

    public void TestingModeStartInKitchenAfterOvenStart()
    {
        StartOutOfTruck(CabinSceneSequences.StartInKitchenAfterOvenStart, SequenceType.PickingBoardGame);
        SetFishingDone();
        SetActiveMike(mikeCabinCookController);
        mikeCabinCookController.TestingModeStartInKitchenAfterOvenStart();
        oven.TestingModeStartInKitchenAfterOvenStart(casseroleDish.transform);
    }

    public void TestingModeStartOnDiningTableAfterOvenStart()
    {
        StartOutOfTruck(CabinSceneSequences.StartOnDiningTableAfterOvenStart, SequenceType.PlayingJenga);
        SetFishingDone();
        SetActiveMike(mikeCabinCookController);
        oven.TestingModeStartInKitchenAfterOvenStart(casseroleDish.transform);
        mikeCabinCookController.TestingModeStartOnDiningTableAfterOvenStart();
        diningTable.TestingModeStartOnDiningTableAfterOvenStart();
        ChangePlayerState(PlayerState.SittingAtSittablePlace);
    }

    public void TestingModeStartOnBasementTable()
    {
        StartOutOfTruck(CabinSceneSequences.StartOnBasementTableAfterOvenStart, SequenceType.PlayingOuija);
        SetFishingDone();
        SetActiveMike(mikeCabinCookController);
        oven.TestingModeStartInKitchenAfterOvenStart(casseroleDish.transform);
        mikeCabinCookController.TestingModeStartOnBasementTable();
        basementTable.TestingModeStartOnBasementTableAfterOvenStart();
        ChangePlayerState(PlayerState.SittingAtSittablePlace);
    }

    public void TestingModeStartInKitchenAfterOvenComplete()
    {
        StartOutOfTruck(CabinSceneSequences.StartInKitchenAfterOvenComplete, SequenceType.Cooking);
        SetFishingDone();
        SetActiveMike(mikeCabinCookController);
        mikeCabinCookController.TestingModeStartInKitchenAfterOvenComplete();
        oven.TestingModeStartInKitchenAfterOvenComplete(casseroleDish.transform);
    }

    public void TestingModeStartBeforeMikeJumpscare()
    {
        StartOutOfTruck(CabinSceneSequences.StartBeforeMikeJumpscare, SequenceType.Eating);
        SetFishingDone();
        SetActiveMike(mikePostEating);
        mikePostEating.GoToBedroom();
        cabinHouseManager.mikeBedroomJumpscare = true;
    }

    public void TestingModeStartHiding()
    {
        StartOutOfTruck(CabinSceneSequences.StartHiding, SequenceType.PlayingHidenSeek);
        SetFishingDone();
        SetActiveMike(mikePostEating);
        mikePostEating.TestingModeStartHiding();
    }

    public void TestingModeMikeHiding()
    {
        StartOutOfTruck(CabinSceneSequences.StartMikeHiding, SequenceType.PlayingHidenSeek);
        fishingDone = true;
        SetActiveMike(mikePostEating);
        cabinHouseManager.TestingModeInsideBedroom();
        mikePostEating.TestingModeStartMikeHiding();
    }

    public void TestingModeAfterCatJumpscare()
    {
        StartOutOfTruck(CabinSceneSequences.StartAfterCatJumpscare, SequenceType.PlayingHidenSeek);
        fishingDone = true;
        SetActiveMike(mikePostEating);
        cabinHouseManager.TestingModeInsideBedroomCatJumpscare();
        mikePostEating.TestingModeAfterCatJumpscare();
    }

    /// <summary>
    /// The night's own start: on the bed, with Mike knocking at the bedroom door.
    /// </summary>
    public void TestingModeStartOnBed()
    {
        CurrentSequence = SequenceType.RizzSequence;
        PlacePlayer(darkStartPoints, (int)CabinSceneDarkChecklist.TestingMode.StartOnBed);
        cabinHouseManager.TestingModeStartOnBed();
        mikeRizzlerController.TestingModeStartOnBed();
    }

    public void TestingModeStartWhenMikeGoesToTruck()
    {
        CurrentSequence = SequenceType.RizzSequence;
        PlacePlayer(darkStartPoints, (int)CabinSceneDarkChecklist.TestingMode.StartWhenMikeGoesToTruck);
        cabinHouseManager.TestingModeStartOnBed();
        mikeRizzlerController.TestingModeStartWhenMikeGoesToTruck();
    }

    public void TestingModeStartWhenHikerKnocks()
    {
        PlacePlayer(darkStartPoints, (int)CabinSceneDarkChecklist.TestingMode.StartWhenHikerKnocks);
        cabinHouseManager.TestingModeStartOnBed();
        mikeRizzlerController.TestingModeStartWhenHikerKnocks();
        StartHikerSequence();
    }

    public void TestingModeStartHostAtDoor()
    {
        StartHostPart(CabinSceneDarkChecklist.TestingMode.StartHostAtDoor, SequenceType.HostAtDoor);
        hostEndGame.TestingModeStartHostAtDoor();
        // Reaching the door on his own would have switched the talk trigger on.
        hostConvoTrigger.gameObject.SetActive(true);
    }

    public void TestingModeStartHostHittingDoor()
    {
        StartHostPart(CabinSceneDarkChecklist.TestingMode.StartHostHittingDoor, SequenceType.HostHittingDoor);
        hostEndGame.TestingModeStartHostHittingDoor();
    }

    public void TestingModeStartHostInBasement()
    {
        StartHostPart(CabinSceneDarkChecklist.TestingMode.StartHostInBasement, SequenceType.HostHittingDoor);
        hostEndGame.TestingModeStartHostInBasement();
    }

    public void TestingModeStartHostBreakingDoor()
    {
        StartHostPart(CabinSceneDarkChecklist.TestingMode.StartHostOutsideBedroomDoor, SequenceType.HostHittingDoor);
        hostEndGame.TestingModeStartBreakingDoor();
    }

    /// <summary>
    /// The host's part of the night: Mike has left, the hiker is gone and the host is about.
    /// </summary>
    void StartHostPart(CabinSceneDarkChecklist.TestingMode point, SequenceType sequence)
    {
        CurrentSequence = sequence;
        PlayerPrefs.SetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 1);
        PlacePlayer(darkStartPoints, (int)point);
        cabinHouseManager.TestingModeStartOnBed();
        mikeRizzlerController.TestingModeStartWhenHikerKnocks();
        hikerCabinController.gameObject.SetActive(false);
        hostEndGame.gameObject.SetActive(true);
    }
    #endregion
}
