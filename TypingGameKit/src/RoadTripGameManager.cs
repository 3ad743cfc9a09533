/*
 * Runs the road-trip scene: after the start UI it places the car, arms a timer that auto-starts
 * Mike's talk, and fires random road bumps. Requests from MikeInCar come back here to close the
 * phone, set the talking state and turn the camera. Each camera call gets a callback that starts
 * the dialogue in MikeInCar. ConvoOver hands control to MikeInCar.ExitConversation, restores the
 * camera and clickables, and re-arms the auto start until a story conversation reports completion.
 * Bus and deer sightings take a separate path: the camera looks at the object first and the
 * conversation starts five seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using PathCreation;
using PathCreation.Examples;
using PixelCrushers.DialogueSystem;
using UnityEngine.SceneManagement;
using System.Threading.Tasks;
using UnityEngine.UI;

public class RoadTripGameManager : GameManager
{
    [SerializeField] RoadTripUIManager roadTripUIManager;
    [SerializeField] internal InputManager inputManager;
    [SerializeField] RoadTripPlayerController roadTripPlayerController;

    [SerializeField] MikeInCar mikeInCar;

    [SerializeField] RadioMikeCar radioMikeCar;
    [SerializeField] BobbleHeadMikeCar bobbleHeadMikeCar;

    [SerializeField] MikeTruckInLoopScene mikeTruckInLoopScene;

    [SerializeField] AudioMixer audioMixer;
    [SerializeField] AudioSource musicToFade;
    [SerializeField] AudioListener mainAudioListener;
    [SerializeField] AudioSource horrorSound;

    [SerializeField] GameObject schoolBus;

    /// <summary>
    /// Dialogue entry IDs where ConvoPause restarts FirstConvo and FinalConvo after a five-second
    /// break.
    /// </summary>
    [SerializeField] int convoResumePointFirstConvo = 235;
    [SerializeField] int convoResumePointFinalConvo = 172;

    [Header("SFX Control - Final Convo")]
    [SerializeField] float ambienceVolumeFadeOutDuration = 2f;
    [SerializeField] float ambienceTargetVolume = -80;

    [Space(10)]
    [SerializeField] float sfxMusicVolumeFadeInDuration = 5f;
    [SerializeField] float sfxMusicFadeInTargetVolume = 1f;

    [SerializeField] float sfxMusicVolumeFadeOutDuration = 1f;
    [SerializeField] float sfxMusicFadeOutTargetVolume = 0f;

    [Header("Scene End Fade Out")]
    [SerializeField] float sceneFadeOutDuration = 1.5f;

    Coroutine routineAutoStart = null;

    /// <summary>
    /// Seconds the auto-start timer in Update waits before Mike speaks unprompted. It is re-armed
    /// after each ConvoOver until convoCompleted is set.
    /// </summary>
    [SerializeField] float mikeFirstConvoStartDuration = 10f;
    [SerializeField] float conversationTimer = 0;

    [SerializeField] bool autoStartConversation = false;

    /// <summary>
    /// Set only by the callback passed to ExitConversation, and nothing in this class sets it back
    /// to false. After the first story conversation ends, the auto start is no longer re-armed.
    /// </summary>
    [SerializeField] bool convoCompleted = false;

    /// <summary>
    /// Tracks whether InteractPhone last opened the phone. Callers check it before calling
    /// InteractPhone because that call toggles.
    /// </summary>
    [SerializeField] bool phoneUIState = false;

    [SerializeField] RoadTripChecklist roadTripChecklist;

    public float carStartPoint = 10;
    public float speedResetAfterSeconds = 3;

    /// <summary>
    /// Seconds until the next bump, drawn between minBumpRadom and maxBumpRadom (2 to 20).
    /// </summary>
    [SerializeField] float randomTimerForBump = 0;

    float minBumpRadom = 2;
    float maxBumpRadom = 20;

    bool startBump = false;

    [Header("Phone UI")]
    [SerializeField] Phone phoneUI;
    [SerializeField] Text notifHeaderText;
    [SerializeField] Image notificationImageIcon;
    [SerializeField] Sprite rentACabinIcon;

    #region Car Ride Convo
    [SerializeField] bool playerCanSendMessage = false;

    /// <summary>
    /// Opens the Rick chat window when a dock manager exists, sets the notification icon and
    /// header, and posts the first message. It then waits frame by frame until phoneUI reports
    /// paused, loads the reply 2.5 seconds later, and posts the next message 10 seconds after that.
    /// </summary>
    IEnumerator SendRentACabinTexts()
    {
        if (roadTripUIManager.dockManager != null)
        {
            roadTripUIManager.dockManager.OpenChatWindow(ChatWindowType.Rick);
        }

        notificationImageIcon.sprite = rentACabinIcon;
        notifHeaderText.text = "RENTACABIN.COM";

        roadTripUIManager.phoneUI.notifSystem.CreateNotif(0, 0, F2FLocalizedText.GetLocalizedText("ep5_chats", "TextMsg"));
        playerCanSendMessage = false;

        // The flag was cleared just before, so this loop only waits for phoneUI.isPaused.
        while (playerCanSendMessage == false)
        {
            if (phoneUI.isPaused == true)
            {
                playerCanSendMessage = true;
            }
            yield return null;
        }

        yield return new WaitForSeconds(2.5f);
        roadTripUIManager.phoneUI.notifSystem.LoadReply(0, 1, true);

        yield return new WaitForSeconds(10);

        roadTripUIManager.phoneUI.notifSystem.CreateNotif(0, 2, F2FLocalizedText.GetLocalizedText("ep5_chats", "TextMsg"));

    }
    public void TriggerPhoneText()
    {
        StartCoroutine(SendRentACabinTexts());
    }
    #endregion

    #region Enter Exit GAME!
    /// <summary>
    /// Unsubscribing in OnDisable keeps the input manager from calling InteractPhone on a disabled
    /// component.
    /// </summary>
    private void OnEnable()
    {
        inputManager.OnInteractPhone += InteractPhone;
    }

    private void OnDisable()
    {
        inputManager.OnInteractPhone -= InteractPhone;
    }
    #endregion

    private void Start()
    {
        StartCoroutine(StartGame());

        AudioMixerManager.PlayerInside();
    }
    /// <summary>
    /// Waits for the start UI, starts the bump timer, places the car, then arms the auto start. The
    /// checklist's override path is used only when it is set and global testing is enabled;
    /// otherwise the car starts at carStartPoint.
    /// </summary>
    public override IEnumerator StartGame()
    {
        yield return StartCoroutine(roadTripUIManager.StartTheGameUI());

        randomTimerForBump = UnityEngine.Random.Range(minBumpRadom, maxBumpRadom);
        startBump = true;

        if (roadTripChecklist.IsOverridePath() == true && ChecklistAccess.IsGlobalTestingEnabled())
        {
            mikeTruckInLoopScene.InitializeStartCar(roadTripChecklist.GetOverridePath());
        }
        else
        {
            mikeTruckInLoopScene.InitializeStartCar(carStartPoint);
        }

        autoStartConversation = true;

        randomTimerForBump = UnityEngine.Random.Range(minBumpRadom, maxBumpRadom);
        yield return null;
    }
    private void Update()
    {
        // Counts up to mikeFirstConvoStartDuration, then disarms and resets itself, closes the
        // phone if InteractPhone had opened it, and asks Mike to talk. Example: with 10 seconds at
        // 60 fps it fires about 600 frames after arming.
        if (autoStartConversation)
        {
            if (conversationTimer < mikeFirstConvoStartDuration)
            {
                conversationTimer += Time.deltaTime;
            }
            else
            {
                autoStartConversation = false;
                conversationTimer = 0;
                if (phoneUIState == true)
                {
                    InteractPhone();
                }
                mikeInCar.ConvoAutoStart();
            }
        }

        // Once the timer drops below zero a bump fires and a new 2-to-20-second wait is drawn.
        if (startBump)
        {
            if (randomTimerForBump < 0)
            {
                HitARoadBump();
                randomTimerForBump = UnityEngine.Random.Range(minBumpRadom, maxBumpRadom);
            }
            else
            {
                randomTimerForBump -= Time.deltaTime;
            }
        }
    }
    /// <summary>
    /// Ignored while the player is talking. Otherwise it toggles the state flag, camera input and
    /// phone UI together, so the three must stay in step.
    /// </summary>
    void InteractPhone()
    {
        if (playerTalking)
        {
            return;
        }

        phoneUIState = !phoneUIState;
        roadTripPlayerController.ToggleCameraInput();
        roadTripUIManager.InteractPhoneUI();
    }
    /// <summary>
    /// Closes the phone, marks the player talking and turns the camera. The callback starts the
    /// conversation with the enum read here, not whatever currentConvo holds when the callback
    /// runs. A bus conversation also brakes the car and hides the school bus. Clickables stay off
    /// until ConvoOver.
    /// </summary>
    public void TalkToMike()
    {
        if (roadTripUIManager.phoneUI.isPaused)
        {
            roadTripUIManager.phoneUI.ClosePhone();
        }

        playerTalking = true;

        MikeInCar.MikeRoadTripConvoEnum currentEnum = mikeInCar.currentConvo;

        roadTripPlayerController.SetCameraForPlayer(LookAtFromCar.CameraLookAtItems.Mike, () =>
        {
        mikeInCar.TriggerConversration(currentEnum);
        }, false);

        if (currentEnum == MikeInCar.MikeRoadTripConvoEnum.BusConvo)
        {
            Debug.Log("Slow down on bus convo");
            mikeTruckInLoopScene.BrakeOnBusConvo();
            schoolBus.SetActive(false);
        }

        ToggleClickablesInteraction(false);
    }

    /// <summary>
    /// Each sighting runs once: passedBus or passedDeer is checked and set first, and the deer also
    /// sets passedBus so a later bus sighting returns. If that sighting's conversation isn't
    /// complete, the camera looks at the object (with the horror sound for the bus); otherwise, or
    /// for any other enum, it looks at Mike. The auto start is cancelled, the callback stops any
    /// running talk and queues the sighting, and the conversation starts five seconds later.
    /// </summary>
    public void LookAtObjectSpecialEvent(MikeInCar.MikeRoadTripConvoEnum convoEnum)
    {
        if (phoneUIState == true)
        {
            InteractPhone();
        }
        if (roadTripUIManager.phoneUI.isPaused)
        {
            roadTripUIManager.phoneUI.ClosePhone();
        }

        LookAtFromCar.CameraLookAtItems cameraLook = LookAtFromCar.CameraLookAtItems.Mike;

        switch (convoEnum)
        {
            case MikeInCar.MikeRoadTripConvoEnum.BusConvo:

                // A sighting already passed returns before the talk state is set, so it skips the
                // camera and dialogue calls and leaves the auto start as it was.
                if (mikeInCar.passedBus == true)
                {
                    return;
                }

                mikeInCar.passedBus = true;

                if (mikeInCar.busConvoCompleted == false)
                {
                    horrorSound.Play();
                    cameraLook = LookAtFromCar.CameraLookAtItems.Bus;
                }
                break;

            case MikeInCar.MikeRoadTripConvoEnum.DeerConvo:

                if (mikeInCar.passedDeer == true)
                {
                    return;
                }

                mikeInCar.passedBus = true;
                mikeInCar.passedDeer = true;

                if (mikeInCar.deerConvoCompleted == false)
                {
                    cameraLook = LookAtFromCar.CameraLookAtItems.Deer;
                }
                break;
        }

        autoStartConversation = false;
        conversationTimer = 0;
        playerTalking = true;

        roadTripPlayerController.SetCameraForPlayer(cameraLook, () =>
        {
            mikeInCar.SetSpecialSightingEventDialogueForObject(convoEnum);
        }, true);

        StartCoroutine(StartDelayedDialogueForSpecialObjectIn(convoEnum, 5));

        ToggleClickablesInteraction(false);
    }

    /// <summary>
    /// For a bus sighting it brakes and hides the bus, then turns the camera to Mike with a
    /// callback that starts the queued conversation. The car accelerates again
    /// speedResetAfterSeconds later (3 by default).
    /// </summary>
    IEnumerator StartDelayedDialogueForSpecialObjectIn(MikeInCar.MikeRoadTripConvoEnum convoEnum, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (convoEnum == MikeInCar.MikeRoadTripConvoEnum.BusConvo)
        {
            mikeTruckInLoopScene.BrakeOnBusConvo();
            schoolBus.SetActive(false);
        }

        roadTripPlayerController.SetCameraForPlayer(LookAtFromCar.CameraLookAtItems.Mike, () =>
        {
            mikeInCar.TriggerConversration(convoEnum);
        }, false);

        yield return new WaitForSeconds(speedResetAfterSeconds);
        mikeTruckInLoopScene.AccelerateFromStop();
    }

    /// <summary>
    /// Used when a paused conversation resumes: closes the phone and turns to Mike without a
    /// callback, because MikeInCar starts the dialogue itself.
    /// </summary>
    public void MikeTalksToYou()
    {
        if (phoneUIState == true)
        {
            InteractPhone();
        }
        if (roadTripUIManager.phoneUI.isPaused)
        {
            roadTripUIManager.phoneUI.ClosePhone();
        }

        playerTalking = true;
        roadTripPlayerController.SetCameraForPlayer(LookAtFromCar.CameraLookAtItems.Mike, null, false);
    }

    /// <summary>
    /// Cancels the auto start, then turns to Mike. The callback records the bobble-head
    /// conversation, so its exit picks the next story conversation.
    /// </summary>
    public void BobbleHeadDialogue()
    {
        autoStartConversation = false;
        conversationTimer = 0;
        playerTalking = true;
        roadTripPlayerController.SetCameraForPlayer(LookAtFromCar.CameraLookAtItems.Mike, () =>
        {
            mikeInCar.StartDialogueOnObject(MikeInCar.MikeRoadTripConvoEnum.BobbleHeadConvo);
        }, false);
    }

    /// <summary>
    /// Reached one second after the radio starts playing; otherwise the same as BobbleHeadDialogue.
    /// </summary>
    public void RadioDialogue()
    {
        autoStartConversation = false;
        conversationTimer = 0;
        playerTalking = true;
        roadTripPlayerController.SetCameraForPlayer(LookAtFromCar.CameraLookAtItems.Mike, () =>
        {
            mikeInCar.StartDialogueOnObject(MikeInCar.MikeRoadTripConvoEnum.RadioConvo);
        }, false);
    }

    /// <summary>
    /// FinalConvo is checked before ExitConversation, because that call resets currentConvo to
    /// NoConvo. An exit with no convoOver branch (radio, bobble head or NoConvo) leaves
    /// convoCompleted unchanged, so if it is still false the auto start is re-armed. Once the deer
    /// has been passed, the radio is stopped and clickables stay off, since passedDeer is not
    /// cleared in this code.
    /// </summary>
    public void ConvoOver()
    {
        if (mikeInCar.currentConvo == MikeInCar.MikeRoadTripConvoEnum.FinalConvo)
        {
            StartCoroutine(EndScene());
        }

        playerTalking = false;

        mikeInCar.ExitConversation(() =>
        {
            convoCompleted = true;
        });
        roadTripPlayerController.ResumeCameraControlFrom(LookAtFromCar.CameraLookAtItems.Mike);

        if (mikeInCar.passedDeer == true)
        {
            radioMikeCar.StopRadio();
            ToggleClickablesInteraction(false);
        }
        else
        {
            ToggleClickablesInteraction(true);
        }

        // Restores speed after any stop, including the bus brake.
        mikeTruckInLoopScene.AccelerateFromStop();

        if (convoCompleted == false)
        {
            conversationTimer = 0;
            autoStartConversation = true;
        }
    }

    public void StartFromBusAsTesting()
    {
    }

    public void StartFromDeerAsTesting()
    {
    }

    public void StartMusicSFX()
    {
        Debug.Log("Commented Async call");
    }

    /// <summary>
    /// The main audio listener is destroyed only after the awaited playback task completes.
    /// </summary>
    async Task PlayAudioAsync()
    {
        await SceneController.PlayAsyncAudio(musicToFade.clip, sfxMusicVolumeFadeInDuration, sfxMusicFadeInTargetVolume);
        Destroy(mainAudioListener);
    }

    #region Scene End!

    /// <summary>
    /// Waits total 8.1 seconds before Pizzeria loads: 1 before the fade, 1 more before the sound
    /// fade to -80 over 6, then 6.1, just longer than the 6 given to the sound fade.
    /// </summary>
    IEnumerator EndScene()
    {
        yield return new WaitForSeconds(1);

        StartCoroutine(RequestFadeOut(6));
        yield return new WaitForSeconds(1);
        AudioMixerManager.FadeGameSoundToCustom(-80, 6, this);

        yield return new WaitForSeconds(6.1f);
        SceneManager.LoadScene("Pizzeria");
        yield return null;
    }
    #endregion

    /// <summary>
    /// Moves the bobble head and radio between their original layer and a custom layer; false uses
    /// the custom layer and returns early.
    /// </summary>
    public void ToggleClickablesInteraction(bool canInteract)
    {
        if (canInteract == false)
        {
            bobbleHeadMikeCar.GetComponent<SwitchObjectLayer>().SwitchToCustomLayer();
            radioMikeCar.GetComponent<SwitchObjectLayer>().SwitchToCustomLayer();
            return;
        }

        bobbleHeadMikeCar.GetComponent<SwitchObjectLayer>().SwitchToOriginalLayer();
        radioMikeCar.GetComponent<SwitchObjectLayer>().SwitchToOriginalLayer();
    }

    /// <summary>
    /// Releases the camera. For the first or final conversation it also breaks the dialogue for 5
    /// seconds and resumes at the matching entry ID; for other conversations the dialogue isn't
    /// stopped here.
    /// </summary>
    public void ConvoPause()
    {
        playerTalking = false;
        roadTripPlayerController.ResumeCameraControlFrom(LookAtFromCar.CameraLookAtItems.Mike);

        if (mikeInCar.currentConvo == MikeInCar.MikeRoadTripConvoEnum.FirstConvo)
        {
            mikeInCar.MikeDialogueBreak(5, convoResumePointFirstConvo);
        }
        else if (mikeInCar.currentConvo == MikeInCar.MikeRoadTripConvoEnum.FinalConvo)
        {
            mikeInCar.MikeDialogueBreak(5, convoResumePointFinalConvo);
        }
    }

    /// <summary>
    /// Fired by the bump timer: shakes the camera and bobbles the head.
    /// </summary>
    public void HitARoadBump()
    {
        roadTripPlayerController.ShakeCamera();
        bobbleHeadMikeCar.BobbleTheHead();
    }

    #region Async Scene Loading
    /// <summary>
    /// Routes through LoadThroughLoadingScreen, not _LoadSceneAsync.
    /// </summary>
    public void LoadSceneAsync(string sceneName)
    {
        StartCoroutine(LoadThroughLoadingScreen(sceneName));
    }

    IEnumerator _LoadSceneAsync(string sceneName)
    {
        Debug.Log("Starting to load scene: " + sceneName);

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        asyncLoad.allowSceneActivation = false; // Prevent scene from being activated right away

        while (!asyncLoad.isDone)
        {
            Debug.Log("Loading progress: " + (asyncLoad.progress * 100) + "%");

            if (asyncLoad.progress >= 0.9f) // Unity's progress bar jumps up to 0.9 when the async load operation is complete and ready for activation.
            {
                Debug.Log("Scene loading complete. Activating scene...");
                asyncLoad.allowSceneActivation = true; // Allow scene from being activated
            }

            yield return null;
        }
        Debug.Log("Scene fully loaded and activated.");
    }

    /// <summary>
    /// The target scene name reaches the loading screen only through the NextScene PlayerPrefs key,
    /// written before LoadingScreen loads. The loop then waits for that load to finish.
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
    #endregion
}
