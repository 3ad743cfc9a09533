/*
 * Runs one office scene as a state holder and sequencer. StartGame plays the intro texts, places
 * the player, starts ambience and the game mixer volume, and shows a first subtitle after a delay.
 * DrankCoffeeEvent from the player controller toggles the coffee state. CompleteTheScene, which
 * the test key can trigger, disables player control, fades out the audio, plays the yellow text
 * sequence and then loads the parking lot scene through the loading screen. Several branches
 * depend on OfficeLayoutChecklist flags that apply only while global testing is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class OfficeLayoutGameManager : GameManager
{
    //manage states
    public GameState currentState = GameState.MakeCoffee;
    public PlayerState currentPlayerState = PlayerState.Walking;

    [Header("Office Layout")]
    public OfficeLayoutUIManager officeLayoutUIManager;
    [TextArea(3,30)]
    [SerializeField]string startingSubText;
    [SerializeField] private float waitTimeForFirstSub = 3;
    [SerializeField]private CoffeeMachineManager coffeeMachineManager;
    [SerializeField]private OfficeLayoutPlayerController officeLayoutPlayerController;
    [SerializeField]private FirstPersonController firstPersonController;
    public InputManager inputManager;
    [SerializeField] YellowIntroManager yellowIntroManager;
    [SerializeField] TableManager tableManager;
    [SerializeField] AudioMixer audioMixer;
    [SerializeField] OfficeSceneAmbienceUpdater ambienceUpdater;
    [SerializeField] private AudioSource yellowTextsAmbience;
    [SerializeField] MikeTruckInLoopScene mikeTruckInLoopScene;
    [Header("Testing")]
    [SerializeField] private Transform playerInKitchen, playerNearCoffeeMachine, playerNearRestroom;
    
    #region Enum Stuff
    public enum GameState
    {
        MakeCoffee,
        DrinkCoffee,
        UseRestRoom,
        BookAirBNB,
    }
    public enum PlayerState
    {
        Walking,
        Sitting,
        InComputer,
        OnCall,
        Talking,
        OnToilet,
    }
    #endregion

    /// <summary>
    /// Paired with the removal in OnDisable, so a disabled manager stops receiving coffee events.
    /// </summary>
    private void OnEnable()
    {
        officeLayoutPlayerController.DrankCoffeeEvent += GameStateChanged;
    }

    #region Game Flow
    public override IEnumerator StartGame()
    {
        // Resets the "DiedOnce" flag to 0 each time the scene starts.
        PlayerPrefs.SetInt("DiedOnce", 0);
        currentState = GameState.MakeCoffee; // For now, first state newer can be changed 
        // Arriving from the menu clears the flag. In testing it also forces the intro on and key
        // completion off, so a menu launch plays the scene normally.
        if (PlayerPrefs.GetInt(PlayerPrefKeys.FROM_MENU) == 1)
        {
            PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 0);
            if (ChecklistAccess.IsGlobalTestingEnabled())
            {
                OfficeLayoutChecklist.GetInstance().DisableIntro = false;
                OfficeLayoutChecklist.GetInstance().CompleteSceneWithLKey = false;
            }
        }
        yield return officeLayoutUIManager.ShowIntroTexts();
        // Reads CompleteSceneWithLKey after the menu branch above may have cleared it.
        if(OfficeLayoutChecklist.GetInstance().CompleteSceneWithLKey && ChecklistAccess.IsGlobalTestingEnabled())
        {
            inputManager.OnTestKey += CompleteTheScene;
        }
        officeLayoutUIManager.ShowFadeIn(tableManager.introFadeDuration);
        StartCharacterMovement();
        // Runs after the intro texts finish, so the player is placed only once the intro ends.
        SetupPlayer();
        ambienceUpdater.OnOfficeSceneStart();
        StartCoroutine(FadeMixerGroup.StartFade(audioMixer, "GameVolume",.5f, 0f));
        // With the default of 3 seconds, the first subtitle appears 3 seconds after the fade-in
        // starts and stays for 5.
        yield return new WaitForSeconds(waitTimeForFirstSub);
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs",startingSubText),5);
    }
    void SetupPlayer()
    {
        // Outside global testing the player always starts at the table, whatever testingMode
        // holds.
        OfficeLayoutChecklist.TestingMode testingMode = OfficeLayoutChecklist.GetInstance().testingMode;
        if (!ChecklistAccess.IsGlobalTestingEnabled())
        {
            tableManager.StartAtTheTable();
            return;
        }
        switch (testingMode)
        {
            case OfficeLayoutChecklist.TestingMode.StartInKitchen:
                TestingModeStartInKitchen();
                break;
            case OfficeLayoutChecklist.TestingMode.StartNearTheRestroom:
                TestingModeStartNearTheRestroom();
                break;
            case OfficeLayoutChecklist.TestingMode.StartNearCoffeeMachine:
                TestingModeStartNearCoffeeMachine();
                break;
            default:
                tableManager.StartAtTheTable();
                break;
        }
    }
    /// <summary>
    /// Each coffee event flips MakeCoffee and DrinkCoffee back and forth. In UseRestRoom or
    /// BookAirBNB the event leaves the state unchanged.
    /// </summary>
    public void GameStateChanged()
    {
        if(currentState == GameState.MakeCoffee) currentState = GameState.DrinkCoffee;
        else if (currentState == GameState.DrinkCoffee) currentState = GameState.MakeCoffee;
    }
    public void ChangePlayerState(PlayerState playerState) { currentPlayerState = playerState; }
    
    #endregion

    #region Scene Management
    public void CompleteTheScene()
    {
        StartCoroutine(ShowYellowTextAfter(0.1f));
    }

    /// <summary>
    /// From the start, the controllers are disabled at 0.1 s, the cursor appears at about 0.6 s,
    /// and the game volume fades while the yellow ambience starts at about 1.6 s.
    /// </summary>
    private IEnumerator ShowYellowTextAfter(float duration)
    {
        tableManager.EndSceneBeforeDelay();
        yield return new WaitForSeconds(duration);
        // Disables both controllers so the player cannot move or interact during the ending.
        officeLayoutPlayerController.enabled = false;
        firstPersonController.enabled = false;
        // The outer callback runs when this fade completes and activates the yellow intro. The
        // inner callback runs when the yellow text ends and starts the scene load.
        StartCoroutine(RequestFadeInAndFadeOut(1.5f, 0f, 1f, () => { yellowIntroManager.gameObject.SetActive(true); yellowIntroManager.StartYellowText(() => { LoadSceneAsync("ParkingLotScene"); }); }));
        tableManager.EndScene();
        yield return new WaitForSeconds(.5f);
        CursorModeUtility.ShowCursor();
        yield return new WaitForSeconds(1f);
        // Fades the "GameVolume" mixer parameter toward -80 while the separate yellow-text
        // ambience fades in.
        StartCoroutine(FadeMixerGroup.StartFade(audioMixer, "GameVolume", 1.5f, -80f));
        yellowTextsAmbience.Play();
        StartCoroutine(FadeAudioSource.StartFade(yellowTextsAmbience, 2f, 1f, 0f));
    }
    public void LoadSceneAsync(string sceneName)
    {
        StartCoroutine(LoadThroughLoadingScreen(sceneName));
    }

    IEnumerator _LoadSceneAsync(string sceneName)
    {
        Debug.Log("Starting to load scene: " + sceneName);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        asyncLoad.allowSceneActivation = false;

        while (!asyncLoad.isDone)
        {
            Debug.Log("Loading progress: " + (asyncLoad.progress * 100) + "%");
            if (asyncLoad.progress >= 0.9f)
            {
                Debug.Log("Scene loading complete. Activating scene...");
                asyncLoad.allowSceneActivation = true;
            }
            yield return null;
        }
        Debug.Log("Scene fully loaded and activated.");
    }

    IEnumerator LoadThroughLoadingScreen(string sceneName)
    {
        // The scene name goes into PlayerPrefs before the LoadingScreen scene begins loading.
        PlayerPrefs.SetString("NextScene", sceneName);  // Save the selected scene name
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("LoadingScreen");

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
    #endregion

    #region Testing

    /// <summary>
    /// Each testing start moves the first-person controller onto a marker transform's position and
    /// rotation, then calls StartAsFPC instead of StartAtTheTable.
    /// </summary>
    public void TestingModeStartInKitchen()
    {
        firstPersonController.transform.position = playerInKitchen.position;
        firstPersonController.transform.rotation = playerInKitchen.rotation;
        tableManager.StartAsFPC();
    }
    public void TestingModeStartNearCoffeeMachine()
    {
        firstPersonController.transform.position = playerNearCoffeeMachine.position;
        firstPersonController.transform.rotation= playerNearCoffeeMachine.rotation;
        tableManager.StartAsFPC();
    }
    public void TestingModeStartNearTheRestroom()
    {        
        firstPersonController.transform.position = playerNearRestroom.position;
        firstPersonController.transform.rotation = playerNearRestroom.rotation;
        tableManager.StartAsFPC();
    }

    private void OnDisable()
    {
        officeLayoutPlayerController.DrankCoffeeEvent -= GameStateChanged;
        // Uses the same two conditions as the subscription in StartGame, so the handler is removed
        // under the same flags that added it.
        if (OfficeLayoutChecklist.GetInstance().CompleteSceneWithLKey && ChecklistAccess.IsGlobalTestingEnabled())
        {
            inputManager.OnTestKey -= CompleteTheScene;
        }
    }

    
    
    #endregion
}
