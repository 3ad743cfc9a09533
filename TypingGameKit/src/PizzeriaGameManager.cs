/*
 * Runs the pizzeria scene. Start sets audio, traffic and object layers, then starts StartGame,
 * which closes two chat windows, writes progress flags to PlayerPrefs and waits for the intro UI
 * before placing the car. Player input reaches this class as InputManager events (phone, get up,
 * and zoom reused as burp), while dialogue and scene objects call its public methods; most visible
 * changes run inside RequestFadeInAndFadeOut callbacks so they happen while the screen is faded.
 * Sitting, getting up and burping share the wasHoldingSodaCan, canBurp and burp fields. Each
 * OnGetUp += MoveToFPC adds another invocation, so it has to be paired with a removal. EndScene
 * fades sound and picture, then loads the cabin scene through the loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using PathCreation;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PizzeriaGameManager : GameManager
{
    /// <summary>
    /// Within this class only Sitting (ChairClicked) and Normal (MoveToFPC) are assigned; other
    /// values come through ChangePlayerState or the public field.
    /// </summary>
    public enum PlayerState
    {
        Normal,
        Talking,
        Hugging,
        Sitting,
        TalkingSitting,
        Consuming,
    }

    [SerializeField]
    private PizzerriaUIManager pizzeriaUIManager;

    [SerializeField]
    private FirstPersonController firstPersonController;

    [SerializeField]
    private GameObject firstPersonControllerGO;

    [SerializeField]
    private Phone phoneUI;

    [SerializeField]
    private SwitchObjectLayer trashCanLayer;

    [SerializeField]
    private MikeDrivingInPizzeriaScene mikeDriving;

    [SerializeField]
    private AudioSource editorTestStartMusic;

    [SerializeField]
    private TrafficController trafficController;

    [SerializeField]
    private TrafficCars[] traffic;

    [SerializeField]
    private PathCreator splinePath;

    [SerializeField]
    private PizzeriaPlayerController pizzeriaPlayerController;

    [SerializeField]
    public MikePizzeria mikePizzeria;

    [SerializeField]
    internal InputManager inputManager;

    [SerializeField]
    private IndoorAudioHandler indoorAudioHandler;

    private float firstConvoTimer;
    private bool autoStartFirstConvo;
    private bool completedFirstConvo;
    public PlayerState currentPlayerState;

    public GameObject[] truckTriggers;

    public AudioSource cashRegisterAS;

    public PizzeriaChair pizzeriaChair;
    public PizzaBox playerBoxOnCounter;
    public bool playerGotPizza;

    public bool canBurp;
    /// <summary>
    /// Counts zoom presses after CanBurp: press 1 plays burp1, press 2 plays burp2 and starts the
    /// burp conversation.
    /// </summary>
    public int burp;
    public AudioSource burp1;
    public AudioSource burp2;
    public AudioSource keysAS;

    public AudioSource truckStart;
    [SerializeField] UnityEngine.Audio.AudioMixer audioMixer;

    public PizzeriaTruckDoor truckDoor;

    public GameObject keysUI;

    /// <summary>
    /// Loop flag for TextCoroutine: set false before waiting and true once the phone reports
    /// isPaused.
    /// </summary>
    private bool playerCanSendMessage;

    [SerializeField]
    private SwitchObjectLayer truckDoorLayer;

    public Chef chef;
    public PizzeriaHiker hiker;
    public Hobo hobo;

    public NOT_Lonely.Weatherade.SRS_ParticleSystem sRS_ParticleSystem;

    /// <summary>
    /// Flipped by each accepted InteractPhone call, decides whether that call opens or closes the
    /// phone, and is passed on to ToggleCameraInput.
    /// </summary>
    public bool phoneUIState;

    public void ChangePlayerState(PlayerState playerState)
    {
        currentPlayerState = playerState;
    }

    /// <summary>
    /// OnEnable and OnDisable subscribe and unsubscribe as a pair, so the phone handler is attached
    /// only while this component is enabled and is not doubled on re-enable.
    /// </summary>
    private void OnEnable()
    {
        inputManager.OnInteractPhone += InteractPhone;
    }

    private void OnDisable()
    {
        inputManager.OnInteractPhone -= InteractPhone;
    }

    /// <summary>
    /// While the first-person object is inactive, as it is after MoveToTable, trigger entries are
    /// ignored; otherwise a collider tagged Player entering this trigger hands the traffic cars to
    /// the controller again.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!firstPersonControllerGO.activeSelf)
        {
            return;
        }

        if (other.gameObject.tag == "Player")
        {
            trafficController.EnterTraffic(traffic);
        }
    }

    /// <summary>
    /// Both branches wait for StartTheGameUI and then place the car. Only the menu branch consumes
    /// FROM_MENU and, in global testing, turns the intro on and sets StartAtStart before
    /// TestingReset; the other branch resets with whatever testing mode is already set.
    /// </summary>
    public override IEnumerator StartGame()
    {
        phoneUI.allowPhone = false;

        pizzeriaUIManager.dockManager.CloseChatWindow(ChatWindowType.Mike);
        pizzeriaUIManager.dockManager.CloseChatWindow(ChatWindowType.Nora);
        PlayerPrefs.SetInt(PlayerPrefKeys.MOE_PIZZA, 1);

        // Resetting FROM_MENU to 0 means that a later load of this scene that does not come from
        // the menu takes the else branch.
        if (PlayerPrefs.GetInt(PlayerPrefKeys.FROM_MENU) == 1)
        {
            PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 0);

            if (ChecklistAccess.IsGlobalTestingEnabled())
            {
                PizzeriaChecklist.GetInstance().DisableIntro = false;
            }

            yield return StartCoroutine(pizzeriaUIManager.StartTheGameUI());

            mikeDriving.InitializeStartCar();

            if (ChecklistAccess.IsGlobalTestingEnabled())
            {
                PizzeriaChecklist.GetInstance().testingMode = PizzeriaChecklist.TestingMode.StartAtStart;
                PizzeriaChecklist.GetInstance().TestingReset();
                phoneUI.allowPhone = false;
            }
        }
        else
        {
            yield return StartCoroutine(pizzeriaUIManager.StartTheGameUI());
            mikeDriving.InitializeStartCar();
            if (ChecklistAccess.IsGlobalTestingEnabled())
            {
                PizzeriaChecklist.GetInstance().TestingReset();
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!ChecklistAccess.IsGlobalTestingEnabled())
        {
            indoorAudioHandler.SetVolumeOutsideRoom();
        }
        
        // StartGame yields on the intro UI, so the remaining lines of Start run in this same frame
        // before the intro finishes.
        StartCoroutine(StartGame());
        AudioMixerManager.PlayerInside();
        // When no AsyncAudio instance exists, the local editorTestStartMusic source plays instead;
        // FadeOffMusic and both testing-mode methods use the same check to pick the source they
        // fade or stop.
        if (AsyncAudio.GetInstance() == null)
        {
            editorTestStartMusic.Play();
        }

        trafficController.EnterTraffic(traffic);

        // Both objects start on their custom layer; AllowBurpAndGetUp restores the trash can and
        // TakeKeys restores the truck door.
        trashCanLayer.SwitchToCustomLayer();
        truckDoorLayer.SwitchToCustomLayer();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Ignored when the phone is not allowed or a conversation is running. Example: with allowPhone
    /// true and phoneUIState false, a press sets phoneUIState to true, opens the phone UI and calls
    /// ToggleCameraInput(true); the next press closes it and passes false.
    /// </summary>
    public void InteractPhone()
    {
        if (!phoneUI.allowPhone)
        {
            return;
        }

        if (uiManager.inCoversation)
        {
            return;
        }

        phoneUIState = !phoneUIState;
        if (phoneUIState)
        {
            Debug.Log("phone state TRUE");
            pizzeriaUIManager.InteractPhoneUI();
        }
        else
        {
            Debug.Log("phone state false");
            phoneUI.ClosePhone();
        }

        pizzeriaPlayerController.ToggleCameraInput(phoneUIState);
    }


    /// <summary>
    /// The conversation flags are set before the camera turns toward Mike, and the callback given
    /// to SetCameraForPlayer is what starts the talk.
    /// </summary>
    public void TalkToMike()
    {
        uiManager.inCoversation = true;
        playerTalking = true;
        pizzeriaPlayerController.SetCameraForPlayer(LookAtFromCar.CameraLookAtItems.Mike, () =>
        {
            mikePizzeria.PlayerTalkToMike();
        }, false, 2f, true);
    }

    public void ConvoOver()
    {
        playerTalking = false;
        uiManager.inCoversation = false;
        mikePizzeria.EndConvo(() => { });
        pizzeriaPlayerController.ResumeCameraControlFrom(LookAtFromCar.CameraLookAtItems.Mike);
    }

    /// <summary>
    /// Unlike ConvoOver, this does not call ResumeCameraControlFrom, so the camera stays wherever
    /// the caller leaves it.
    /// </summary>
    public void ConvoOverAbrupt()
    {
        playerTalking = false;
        uiManager.inCoversation = false;
        mikePizzeria.EndConvo(() => { });
    }

    /// <summary>
    /// Clears the first-conversation auto-start and its timer, marks the player as talking and
    /// points the camera at the pizzeria with no callback; playerTalking is not cleared here.
    /// </summary>
    public void LookAtObjectSpecialEvent()
    {
        autoStartFirstConvo = false;
        firstConvoTimer = 0;
        playerTalking = true;
        LookAtFromCar.CameraLookAtItems cameraLookAtItems = LookAtFromCar.CameraLookAtItems.Pizzeria;

        pizzeriaPlayerController.SetCameraForPlayer(cameraLookAtItems, null, false, 6);
    }

    /// <summary>
    /// Fades whichever music source is playing, the local one when AsyncAudio is absent, with
    /// FadeToZeroAndReset and argument 10.
    /// </summary>
    public void FadeOffMusic()
    {
        if (AsyncAudio.GetInstance() == null)
        {
            StartCoroutine(FadeAudioSource.FadeToZeroAndReset(editorTestStartMusic, 10));
            return;
        }

        StartCoroutine(FadeAudioSource.FadeToZeroAndReset(AsyncAudio.GetInstance().source, 10));
    }

    /// <summary>
    /// The running dialogue is stopped before the fade. The callback starts the Dialogue System
    /// conversation "Mike Pizzeria Conversations" at entry 93, with this transform as both actor
    /// and conversant.
    /// </summary>
    public void PayFadeOutIn()
    {
        cashRegisterAS.Play();
        DialogueManager.StopConversation();
        StartCoroutine(RequestFadeInAndFadeOut(.5f, 0.5f, 4, () =>
        {
            DialogueManager.StartConversation("Mike Pizzeria Conversations", transform, transform, 93);
        }));
    }

    /// <summary>
    /// The state becomes Sitting at once, and the seat change itself waits for the fade callback.
    /// </summary>
    public void ChairClicked()
    {
        ChangePlayerState(PlayerState.Sitting);
        StartCoroutine(RequestFadeInAndFadeOut(.5f, 0.5f, 1, () => {
            var currentHold = pizzeriaPlayerController.currentHoldingObject;
            bool isHolding = currentHold != null;

            // Cleared on every sit so that a soda flag from an earlier sit does not carry into
            // MoveToTable.
            wasHoldingSodaCan = false;

            if (isHolding && currentHold is SodaPickable)
            {
                (currentHold as SodaPickable).DisableCanWhenSitting(pizzeriaPlayerController, pizzeriaUIManager);

                pizzeriaUIManager.ClearControlsText();
                pizzeriaUIManager.ResetRememberedText();
                pizzeriaUIManager.ClearStoredControlsText();

                wasHoldingSodaCan = true;
            }


            pizzeriaPlayerController.fovZoomPizzeria.enabled = true;
            // MoveToTable reads wasHoldingSodaCan, so it has to run after the soda check above.
            MoveToTable();
            // Only a held object that is not the soda can shows the pizza on the table, so sitting
            // with the soda never places a pizza.
            if (pizzeriaPlayerController.currentHoldingObject != null && !wasHoldingSodaCan)
            {
                pizzeriaPlayerController.pizzaOnTable.SetActive(true);
            }


        }));
    }



    /// <summary>
    /// Swaps the walking player for the seated object and locks the chair. Example: holding the
    /// pizza gives wasHoldingSodaCan false and a held object, so Mike switches from goGetPizza to
    /// goTrashCan and no get-up binding is added. Holding the soda or nothing binds OnGetUp to
    /// MoveToFPC and shows the GetUp prompt.
    /// </summary>
    public void MoveToTable()
    {
        pizzeriaPlayerController.firstPersonController.gameObject.SetActive(false);
        pizzeriaPlayerController.playerSitdownPizzeria.SetActive(true);
        pizzeriaChair.DisableChairUse();
        if (pizzeriaPlayerController.currentHoldingObject != null && !wasHoldingSodaCan)
        {
            mikePizzeria.goGetPizza = false;
            mikePizzeria.goTrashCan = true;
        }
        else
        {
            //Clear Controls When Player used to be holding
            pizzeriaUIManager.ClearControlsText();
            pizzeriaUIManager.ResetRememberedText();
            pizzeriaUIManager.ClearStoredControlsText();
            //Player Is not holding the pizza
            inputManager.OnGetUp += MoveToFPC;
            pizzeriaUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "GetUp"));
        }
        // Until the first sitting conversation is done, Mike is put on layer 0 while the player
        // sits.
        if (!mikePizzeria.sittingConvo1Done)
        {
            mikePizzeria.SetLayer(0);
        }

        if (mikePizzeria.state == MikePizzeria.State.Sitting)
        {
            mikePizzeria.LookReset();
        }
    }


    /// <summary>
    /// All of standing up happens in the fade callback. It removes one OnGetUp subscription first,
    /// then restores first-person control and chooses what Mike does next.
    /// </summary>
    public void MoveToFPC()
    {
        StartCoroutine(RequestFadeInAndFadeOut(.5f, 0.5f, 1, () =>
        {
            wasHoldingSodaCan = false;
            pizzeriaUIManager.ClearControlsText();
            inputManager.OnGetUp -= MoveToFPC;

            //player
            pizzeriaPlayerController.firstPersonController.enabled = true;
            pizzeriaPlayerController.firstPersonController.gameObject.SetActive(true);
            pizzeriaPlayerController.playerSitdownPizzeria.SetActive(false);

            // The chair becomes usable again unless the counter box has disablePlayerChairOnClick
            // set.
            if(!playerBoxOnCounter.disablePlayerChairOnClick)
            {
                pizzeriaChair.EnableChairUse();
            }

            ChangePlayerState(PlayerState.Normal);

            // The branches are checked in order: Mike fetching the pizza comes first, then the
            // burp stage, otherwise Mike only turns to the player if he is sitting.
            if (mikePizzeria.goGetPizza)
            {
                mikePizzeria.GetupFromTable();
            }
            else if (canBurp)
            {
                // After a single burp, Burp is still subscribed and is removed here; after two it
                // is already removed, and removing a handler that is not subscribed leaves the
                // delegate unchanged.
                inputManager.OnZoom -= Burp;
                pizzeriaChair.DisableChairUse();

                mikePizzeria.GetupFromTableTrashCan();

                pizzeriaPlayerController.pizzaOnTable.SetActive(false);

            }
            else
            {
                if (mikePizzeria.state == MikePizzeria.State.Sitting)
                {
                    mikePizzeria.LookAtPlayer();
                }
            }

            (playerController as PizzeriaPlayerController).boxFoldingGuy.ResetAllHeadRigs();

            // Mike stays on layer 0 while he eats and the player has no pizza; in every other case
            // he goes to layer 1.
            if (mikePizzeria.eatingPizza && !playerGotPizza)
            {
                mikePizzeria.SetLayer(0);
                return;
            }
            mikePizzeria.SetLayer(1);

        }));
    }

    /// <summary>
    /// Opens the burp stage: get-up and burp prompts, a 5-second subtitle, zoom rerouted to Burp,
    /// the trash can back on its original layer and the chair locked.
    /// </summary>
    public void AllowBurpAndGetUp()
    {
        inputManager.OnGetUp += MoveToFPC;

        pizzeriaUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "BurpGetUp"));
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "PizzaPerfectFuel"), 5f);

        CanBurp();
        trashCanLayer.SwitchToOriginalLayer();
        pizzeriaChair.DisableChairUse();

    }

    public void TalkToMikeSitDown()
    {
        uiManager.inCoversation = true;
        playerTalking = true;
        pizzeriaPlayerController.SetCameraForPlayer(LookAtFromCar.CameraLookAtItems.Mike, () =>
        {
            mikePizzeria.PlayerTalkToMike();
        }, false, 2f, true);
    }

    

    public void TriggerTexts()
    {
        StartCoroutine(TextCoroutine());
    }

    public void TriggerNoraLastText()
    {
        StartCoroutine(NoraTextCoroutine());
    }

    public void GetUpEnable()
    {
        inputManager.OnGetUp += MoveToFPC;
        pizzeriaUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "GetUp"));
    }
    

    /// <summary>
    /// Once burp reaches 2, Burp unsubscribes itself, so later zoom presses do not reach it.
    /// </summary>
    public void Burp()
    {
        burp++;
        if (burp == 1)
        {
            burp1.Play();
        }
        else if (burp == 2)
        {
            pizzeriaUIManager.ClearControlsText();
            burp2.Play();
            inputManager.OnZoom -= Burp;
            StartCoroutine(BurpConversation());
        }
    }

    /// <summary>
    /// The zoom input is routed to Burp, and the zoom component is turned off at the same time so
    /// that one key does not do both.
    /// </summary>
    public void CanBurp()
    {
        inputManager.OnZoom += Burp;
        pizzeriaPlayerController.fovZoomPizzeria.enabled = false;
        canBurp = true;
    }

    /// <summary>
    /// The get-up binding is removed first, so the player cannot stand during the 2-second wait and
    /// the sitting talk that Mike starts with argument 7.
    /// </summary>
    public IEnumerator BurpConversation()
    {
        inputManager.OnGetUp -= MoveToFPC;
        yield return new WaitForSeconds(2f);
        mikePizzeria.PlayerTalkToMikeSitting(7);
    }

    /// <summary>
    /// In the fade callback the order conversation ends, Mike heads back to the car, other NPCs can
    /// be talked to again, the key sound and UI appear, the truck door becomes usable and control
    /// text is disabled.
    /// </summary>
    public void TakeKeys()
    {
        StartCoroutine(RequestFadeInAndFadeOut(.5f, 0.5f, 1, () =>
        {
            mikePizzeria.ExitOrderConversation();
            mikePizzeria.GoBackToCar();
            mikePizzeria.EnableNPCInteractionAfterGettingKeyFromMike();
            keysAS.Play();
            keysUI.SetActive(true);
            truckDoor.isinteractable = true;
            pizzeriaUIManager.ClearStoredControlsText();
            pizzeriaUIManager.ResetRememberedText();
            pizzeriaUIManager.DisableControlTextAndItemUse();

            truckDoorLayer.SwitchToOriginalLayer();
        }));
    }

    /// <summary>
    /// Mike's coroutines are stopped so none of them runs during the exit sequence.
    /// </summary>
    public void EndScene()
    {
         mikePizzeria.StopAllCoroutines();
         StartCoroutine(EndSceneCO());
    }

    /// <summary>
    /// Timeline: at 0 s the screen fade and the GameVolume mixer fade to -80 start together; at 1.5
    /// s the truck start sound plays; at 2.5 s the cabin scene load begins.
    /// </summary>
    private IEnumerator EndSceneCO()
    {
        StartCoroutine(RequestFadeOut(1.5f));
        StartCoroutine(FadeMixerGroup.StartFade(audioMixer, "GameVolume", 1.5f, -80));
        yield return new WaitForSeconds(1.5f);
        truckStart.Play();
        yield return new WaitForSeconds(1);
        LoadSceneAsync("CabinScene");
    }

    public void EscControlText()
    {
        pizzeriaUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Esc"));
    }

    /// <summary>
    /// Restores movement and control text, ends the talk and hides the dialogue camera; the flag
    /// cleared here is pizzeriaUIManager.inCoversation.
    /// </summary>
    public void ExitCashierConvo()
    {
        playerController.firstPersonController.enabled = true;
        pizzeriaUIManager.EnableControlTextAndItemUse();
        (playerController as PizzeriaPlayerController).EndTalking();
        pizzeriaUIManager.dialogueCamera.SetActive(false);
        pizzeriaUIManager.inCoversation = false;
    }

    /// <summary>
    /// Timeline: the group chat opens if a dock manager exists; after 5 s the first notification;
    /// after 2 more Mike opens his phone and drops to layer 0, with the second notification and the
    /// Esc prompt; after 3 more the third notification. It then waits for the pause check before
    /// the reply, the next notification and Mike closing his phone.
    /// </summary>
    private IEnumerator TextCoroutine()
    {
        //Open Phone
        if (pizzeriaUIManager.dockManager != null)
        {
            pizzeriaUIManager.dockManager.OpenChatWindow(ChatWindowType.Group);
        }

        yield return new WaitForSeconds(5f);
        pizzeriaUIManager.phoneUI.notifSystem.CreateNotif(0, 0, F2FLocalizedText.GetLocalizedText("ep5_chats", "VoiceMsg"));
        yield return new WaitForSeconds(2f);
        mikePizzeria.OpenPhone();

        mikePizzeria.SetLayer(0);
        pizzeriaUIManager.phoneUI.notifSystem.CreateNotif(0, 1, F2FLocalizedText.GetLocalizedText("ep5_chats", "Ugh"));
        pizzeriaUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Esc"));
        yield return new WaitForSeconds(3f);
        pizzeriaUIManager.phoneUI.notifSystem.CreateNotif(0, 2, F2FLocalizedText.GetLocalizedText("ep5_chats", "SoSorry"));
        playerCanSendMessage = false;

        // Polled once per frame; the coroutine does not move past this loop until phoneUI.isPaused
        // becomes true.
        while(!playerCanSendMessage)
        {
            if (phoneUI.isPaused)
            {
                playerCanSendMessage = true;
                pizzeriaUIManager.ClearControlsText();
                mikePizzeria.SetLayer(1);
            }
            yield return null;
        }

        yield return new WaitForSeconds(2f);
        pizzeriaUIManager.phoneUI.notifSystem.LoadReply(0, 3, true);
        yield return new WaitForSeconds(2f);
        pizzeriaUIManager.phoneUI.notifSystem.CreateNotif(1, 0);
        mikePizzeria.ClosePhone();
        mikePizzeria.SetLayer(0);
    }

    /// <summary>
    /// Opens the group chat when a dock manager exists, then posts notification 0,4 after 15
    /// seconds.
    /// </summary>
    private IEnumerator NoraTextCoroutine()
    {
        //Open Phone
        if (pizzeriaUIManager.dockManager != null)
        {
            pizzeriaUIManager.dockManager.OpenChatWindow(ChatWindowType.Group);
        }

        yield return new WaitForSeconds(15f);

        pizzeriaUIManager.phoneUI.notifSystem.CreateNotif(0, 4); //Nora's Last Message
    }

    /// <summary>
    /// Scene changes made here go through the loading screen coroutine, not _LoadSceneAsync.
    /// </summary>
    public void LoadSceneAsync(string sceneName)
    {
        StartCoroutine(LoadThroughLoadingScreen(sceneName));
    }

    /// <summary>
    /// Unity holds an async load at progress 0.9 while allowSceneActivation is false, so reaching
    /// 0.9 is the signal to allow activation; isDone becomes true only after that.
    /// </summary>
    IEnumerator _LoadSceneAsync(string sceneName)
    {
        Debug.Log($"Starting to load scene: {sceneName}");

        // Start loading asynchronously
        AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);

        // Don't allow the scene to activate until loading is complete
        asyncLoad.allowSceneActivation = false;

        // While loading is in progress
        while (!asyncLoad.isDone)
        {
            Debug.Log($"Loading progress: {asyncLoad.progress * 100}%");

            // Check if loading is complete
            if (asyncLoad.progress >= 0.9f)
            {
                Debug.Log("Scene loading complete. Activating scene...");

                // Allow scene activation
                asyncLoad.allowSceneActivation = true;
            }

            // Yield until next frame
            yield return null;
        }

        Debug.Log("Scene fully loaded and activated.");
    }


    /// <summary>
    /// The target name is saved in PlayerPrefs under NextScene, and then the LoadingScreen scene is
    /// loaded in its place.
    /// </summary>
    IEnumerator LoadThroughLoadingScreen(string sceneName)
    {
        PlayerPrefs.SetString("NextScene", sceneName);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("LoadingScreen");
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shares its steps with TestingModeStartInsideWithoutMike except for the two mode calls: truck
    /// triggers are turned off, whichever music source is active stops, the particle system follows
    /// the first-person camera and the phone is allowed.
    /// </summary>
    public void TestingModeStartOutsideAwake()
    {
        mikeDriving.TestingModeStartOutsideAwake();
        pizzeriaPlayerController.TestingModeStartOutsideAwake();
        foreach (GameObject gameObject in truckTriggers)
        {
            gameObject.SetActive(false);
        }

        if (AsyncAudio.GetInstance() == null)
        {
            editorTestStartMusic.Stop();
        }
        else
        {
            AsyncAudio.GetInstance().source.Stop();
        }

        sRS_ParticleSystem.followTarget = (playerController as PizzeriaPlayerController).firstPersonCam;

        phoneUI.allowPhone = true;
    }

    public void TestingModeStartInsideWithoutMike()
    {
        mikeDriving.TestingModeStartInsideWithoutMike();
        pizzeriaPlayerController.TestingModeStartInsideWithoutMike();
        foreach (GameObject gameObject in truckTriggers)
        {
            gameObject.SetActive(false);
        }

        if (AsyncAudio.GetInstance() == null)
        {
            editorTestStartMusic.Stop();
        }
        else
        {
            AsyncAudio.GetInstance().source.Stop();
        }

        sRS_ParticleSystem.followTarget = (playerController as PizzeriaPlayerController).firstPersonCam;
        phoneUI.allowPhone = true;
    }

    /// <summary>
    /// Set in ChairClicked's fade callback, read by MoveToTable and cleared when MoveToFPC runs.
    /// </summary>
    private bool wasHoldingSodaCan;
}
