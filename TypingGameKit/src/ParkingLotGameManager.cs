using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Parking lot: intro, a phone call during the elevator ride (hanging up brings Mike's text), the
/// ambience rising when the doors open, and the scene end at Mike's truck.
/// </summary>
public class ParkingLotGameManager : GameManager
{
    public enum PlayerState
    {
        Normal,
        Talking,
    }

    public PlayerState currentPlayerState;

    [SerializeField] ParkingLotUIManager parkingLotUIManager;
    public ParkingLotPlayerController parkingLotPlayerController;
    [SerializeField] internal InputManager inputManager;
    [SerializeField] ParkingLotManager parkingLotManager;

    [Header("Phone Call")]
    [SerializeField] AudioSource phoneRingAS;
    public AudioSource hangUpAS;
    [SerializeField] float callDelayAfterIntro = 4f;
    public float mikeNotifWaitTimeAfterHangUp = 3f;

    [Header("Audio")]
    [SerializeField] float ambienceFadeDuration = 2f;
    [SerializeField] float sceneFadeOutDuration = 1.5f;

    public bool introDone;
    public bool isPhoneRinging;
    bool sceneEnding;

    private void OnEnable()
    {
        inputManager.OnInteractPhone += InteractPhone;
    }

    private void OnDisable()
    {
        inputManager.OnInteractPhone -= InteractPhone;
    }

    public override IEnumerator StartGame()
    {
        // The ride starts inside the elevator.
        AudioMixerManager.PlayerInside();
        yield return StartCoroutine(parkingLotUIManager.ShowIntroTexts());
        parkingLotUIManager.ShowFadeIn(1.5f);
        // The office ends with the game group at -80 dB.
        AudioMixerManager.FadeGameSoundToCustom(0f, 1.5f, this);
        StartCharacterMovement();
        introDone = true;

        yield return new WaitForSeconds(callDelayAfterIntro);
        StartCall();
    }

    public void ChangePlayerState(PlayerState playerState)
    {
        currentPlayerState = playerState;
    }

    /// <summary>
    /// While the call rings the phone key hangs up, and Mike's text follows; otherwise it opens or
    /// closes the phone.
    /// </summary>
    void InteractPhone()
    {
        if (isPhoneRinging)
        {
            EndCall();
            hangUpAS.Play();
            parkingLotManager.TriggerMikeText(mikeNotifWaitTimeAfterHangUp);
            return;
        }

        TogglePhone();
    }

    void StartCall()
    {
        isPhoneRinging = true;
        phoneRingAS.Play();
        uiManager.phoneUI.allowPhone = false;
        uiManager.phoneUI.CallingLeanPulse();

        if (!uiManager.inCoversation)
        {
            parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "EscToHangUp"));
        }
    }

    /// <summary>
    /// Stops the ringing. A conversation keeps the phone locked and its own texts; it gives them back
    /// when it ends.
    /// </summary>
    public void EndCall()
    {
        if (!isPhoneRinging)
        {
            return;
        }

        isPhoneRinging = false;
        phoneRingAS.Stop();

        if (!uiManager.inCoversation)
        {
            uiManager.phoneUI.allowPhone = true;
            parkingLotUIManager.ClearControlsText();
        }
    }

    /// <summary>
    /// The elevator doors open on the parking level: the ambience rises to the outside level.
    /// </summary>
    public void IncreaseAmb()
    {
        AudioMixerManager.FadeAmbienceToPlayer(true, ambienceFadeDuration, this);
    }

    public void EndScene()
    {
        if (sceneEnding)
        {
            return;
        }

        sceneEnding = true;
        StartCoroutine(EndSceneCO());
    }

    IEnumerator EndSceneCO()
    {
        EndCall();
        playerController.firstPersonController.enabled = false;
        AudioMixerManager.FadeGameSoundToCustom(-80f, sceneFadeOutDuration, this);
        yield return StartCoroutine(RequestFadeOut(sceneFadeOutDuration));
        LoadSceneAsync(SceneNameKeys.ROAD_TRIP_LOOP_SCENE);
    }
}
