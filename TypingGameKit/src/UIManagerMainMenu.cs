/*
 * Drives a 3D main menu in which panels slide between stored anchored positions with DOTween while
 * the camera eases toward one of three anchor transforms every frame. Start records each panel's
 * home position, restores sound toggles from PlayerPrefs, fades two black overlays from opaque to
 * clear, and shows a load button for each episode the saved progress has reached. The public
 * button handlers move panels into or out of the main buttons' home slot and set currentCamPos,
 * which Update reads to pick the camera target. Every episode button writes its start data to
 * PlayerPrefs, then FadeOut darkens the screen, fades a mixer parameter and sends the requested
 * scene name through a separate loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class UIManagerMainMenu : MonoBehaviour
{
    /// <summary>
    /// Used as the per-frame Lerp factor uiSpeed * Time.deltaTime; at 3 and 60 fps that is 3 *
    /// 0.0167 ≈ 0.05, so the camera covers about 5% of the remaining distance each frame and slows
    /// as it nears the target. Lerp clamps the factor to 1, so any frame with deltaTime of
    /// 1/uiSpeed seconds or more snaps it straight there.
    /// </summary>
    public float uiSpeed = 3f;
    
    //screens to lerp to
    //mmButtonsPanelPos = the main menu panel with ft, episodes, settings, etc.
    //episodesPanelPos = the panel where you select which level you want to play
    public RectTransform f2fintroPanel, f2fintroPanelToPos, mmButtonsPanel, mmButtonsPanelToPos, episodesPanel, episodeInfoPanel, creditsPanel, savedPanel, optionsPanel;
    
    //In playmode, dont touch these
    private Vector2 mmButtonsPaneliPos, f2fintroPaneliPos, episodesPaneliPos, episodesInfoPaneliPos, creditsPaneliPos, savedPaneliPos, optionsPaneliPos;
    private bool f2fintroPanelDowning, mmButtonsPanelDowning, episodesPanelShow, episodeInfoPanelShow, creditsPanelShow, savedPanelShow, optionsPanelShow;
    
    //Position of the camera off to the left side to see the intro screen
    public Transform camPos1;
    
    //Position of the camera pointing at the UI when in the main menu
    public Transform camPos2;
    
    //position of the camera next to the episode panel
    public Transform camPos3;
    
    //Dont touch manually
    private CurrentMenuCamPos currentCamPos;
    
    //main camera
    public GameObject mainCamera;

    
    /// <summary>
    /// Both black images are faded together in FadeIn and FadeOut; only blackPanel is also dimmed
    /// by the panel handlers.
    /// </summary>
    public Image blackPanel;
    public Image blackPanelOver;
    
    /// <summary>
    /// Duration in seconds of the CrossFadeAlpha dims, which run in unscaled time.
    /// </summary>
    public float blackPanelSpeed;

    /// <summary>
    /// Canvas alpha the dimming fades to while a sub-screen is open; 0.5 leaves the scene half
    /// visible.
    /// </summary>
    public float blackPanelAlpha = .5f;
    
  
    /// <summary>
    /// Hidden in Start and turned on by each episode button, so it shows only once a load has been
    /// asked for.
    /// </summary>
    public GameObject loadingText;
    
    private void Start()
    {
        // A default of 1 means both sounds count as on until the player turns one off.
        eatingSoundsToggle.isOn = PlayerPrefs.GetInt(PlayerPrefKeys.EATING_SOUNDS, 1) == 1;
        toiletSoundsToggle.isOn = PlayerPrefs.GetInt(PlayerPrefKeys.TOILET_SOUNDS, 1) == 1;

        // Add a listener to detect changes in toggle state
        eatingSoundsToggle.onValueChanged.AddListener(OnEatingSoundsToggleValueChanged);
        toiletSoundsToggle.onValueChanged.AddListener(OnToiletSoundsToggleValueChanged);

        // A normalized vertical position of 1 is the top of the content, so every listed scroll
        // view opens scrolled up.
        ScrollAllViewsToTop();
        
        AudioMixerManager.SetGameVolume(0f);
        AudioMixerManager.SetAmbience(0f);
        
        // StartCoroutine runs FadeIn up to its first yield right away, so both overlays are
        // already opaque and tweening before the rest of Start runs.
        StartCoroutine(FadeIn());
        
        //Saves the main menu buttons position
        mmButtonsPaneliPos = mmButtonsPanel.anchoredPosition;
        
        //Saves the fears to fathom intro position
        f2fintroPaneliPos = f2fintroPanel.anchoredPosition;

        //Saves the episode info position
        episodesInfoPaneliPos = episodeInfoPanel.anchoredPosition;
        
        //Saves the position of episode panel
        episodesPaneliPos = episodesPanel.anchoredPosition;
        
        //Saves position of credits panel
        creditsPaneliPos = creditsPanel.anchoredPosition;
        
        //Saves position of saved
        savedPaneliPos = savedPanel.anchoredPosition;
        
        //Saves position of options
        optionsPaneliPos = optionsPanel.anchoredPosition;
        
        //Disables the loading text object
        loadingText.SetActive(false);
        
        //Enables the cursor
        Cursor.visible = true;
        // Unlocked and visible so the menu can be clicked even if an earlier scene hid or locked
        // the cursor.
        Cursor.lockState = CursorLockMode.None;
        
        // TryGetSettings leaves colorGrading null when the profile has no Color Grading effect, so
        // any use of it has to allow for null.
        volume.profile.TryGetSettings(out colorGrading);

        // When the flag is 1 the menu starts already on the options screen: the same layout
        // OptionsPanelShow tweens to, but set instantly, with the camera placed at camPos2 rather
        // than eased there.
        if (PlayerPrefs.GetInt("OpenOptions", 0) == 1)
        {
            optionsPanel.anchoredPosition = mmButtonsPaneliPos;
            mmButtonsPanel.anchoredPosition = mmButtonsPanelToPos.anchoredPosition;
            currentCamPos = CurrentMenuCamPos.CamPos2;
            blackPanel.color = new Color(blackPanel.color.r, blackPanel.color.g, blackPanel.color.b, blackPanelAlpha);
            mainCamera.transform.position = camPos2.position;
            mainCamera.transform.localRotation = camPos2.localRotation;
        }
        // Cleared right after it is read, so the flag opens options on one menu load only.
        PlayerPrefs.SetInt("OpenOptions", 0);
        
        HandleEpisodeCheckPointsUI();
        
        
        // SetFloat changes exposed mixer parameters by name and returns false without effect when
        // no parameter has that name.
        audioMixer.SetFloat("Game", 0f);
        audioMixer.SetFloat("Ambience", 0f);
    }

    #region Settings
    
    //Startup Settings
    [Header("Settings Menu")]
    public GameObject resolutionsScrollView;
    public UnityEngine.UI.Toggle eatingSoundsToggle;
    public UnityEngine.UI.Toggle toiletSoundsToggle;
    public AudioMixer audioMixer;
    
    //Scroll panels default pos
    public UnityEngine.UI.ScrollRect[] scrollViews;
    
    #endregion 
    
    private void ScrollAllViewsToTop()
    {
        // An empty array simply leaves every view as it is.
        foreach (var scrollView in scrollViews)
        {
            scrollView.verticalNormalizedPosition = 1;
        }
    }
    
    private void OnEatingSoundsToggleValueChanged(bool isOn)
    {
        PlayerPrefs.SetInt(PlayerPrefKeys.EATING_SOUNDS, isOn ? 1 : 0);
        // Save writes to disk immediately instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    private void OnToiletSoundsToggleValueChanged(bool isOn)
    {
        PlayerPrefs.SetInt(PlayerPrefKeys.TOILET_SOUNDS, isOn ? 1 : 0);
        PlayerPrefs.Save();
    }


    #region Episode Load
    
    //These are fields for each of the episodes in the episode scroll panel.
    [Header("Saved Panel Buttons")]
    public GameObject moePizzaLoadButton;
    public GameObject mainStreetLoadButton;
    public GameObject fishingLoadButton;
    public GameObject boardGameLoadButton;
    public GameObject hideAndSeekLoadButton;
    public GameObject midnightLoadButton;
    public GameObject someoneAtDoorLoadButton;
    public GameObject rickLoadButton;
    public GameObject basementLoadButton;
    
    //Handles which episode can be played
    private void HandleEpisodeCheckPointsUI()
    {
        if (PlayerPrefs.GetInt(PlayerPrefKeys.MOE_PIZZA, 0) == 1 || 
            PlayerPrefs.GetInt(PlayerPrefKeys.WELCOME_TO_WOODBURY, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.FISHING, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BOARD_GAME, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.HIDE_SEEK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.MIDNIGHT, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.RICK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            moePizzaLoadButton.SetActive(true);
        }
        
        if (PlayerPrefs.GetInt(PlayerPrefKeys.WELCOME_TO_WOODBURY, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.FISHING, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BOARD_GAME, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.HIDE_SEEK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.MIDNIGHT, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.RICK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            mainStreetLoadButton.SetActive(true);
        }
        
        if (PlayerPrefs.GetInt(PlayerPrefKeys.FISHING, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BOARD_GAME, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.HIDE_SEEK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.MIDNIGHT, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.RICK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            fishingLoadButton.SetActive(true);
        }
        
        if (PlayerPrefs.GetInt(PlayerPrefKeys.BOARD_GAME, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.HIDE_SEEK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.MIDNIGHT, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.RICK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            boardGameLoadButton.SetActive(true);
        }
        
        if (PlayerPrefs.GetInt(PlayerPrefKeys.HIDE_SEEK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.MIDNIGHT, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.RICK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            hideAndSeekLoadButton.SetActive(true);
        }
        
        if (PlayerPrefs.GetInt(PlayerPrefKeys.MIDNIGHT, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.RICK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            midnightLoadButton.SetActive(true);
        }
        
        if (PlayerPrefs.GetInt(PlayerPrefKeys.SOMEONE_AT_DOOR, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.RICK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            someoneAtDoorLoadButton.SetActive(true);
        }
        
        if (PlayerPrefs.GetInt(PlayerPrefKeys.RICK, 0) == 1 ||
            PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            rickLoadButton.SetActive(true);
        }
        
        // The last episode can only be unlocked by its own key.
        if (PlayerPrefs.GetInt(PlayerPrefKeys.BASEMENT, 0) == 1)
        {
            basementLoadButton.SetActive(true);
        }
    }

    #endregion
    

    public IEnumerator FadeIn()
    {
        // Only alpha changes; the images keep their own RGB. Each overlay is set fully opaque,
        // then tweened to transparent over 1.5 seconds.
        blackPanel.gameObject.SetActive(true);
        blackPanel.color = new Color(blackPanel.color.r, blackPanel.color.g, blackPanel.color.b, 1);
        blackPanel.DOColor(new Color(blackPanel.color.r, blackPanel.color.g, blackPanel.color.b, 0),
            1.5f);
        
        blackPanelOver.gameObject.SetActive(true);
        blackPanelOver.color = new Color(blackPanelOver.color.r, blackPanelOver.color.g, blackPanelOver.color.b, 1);
        blackPanelOver.DOColor(new Color(blackPanelOver.color.r, blackPanelOver.color.g, blackPanelOver.color.b, 0), 1.5f);
        
        // Matches the tween length, so the overlays are deactivated only once they are fully
        // clear.
        yield return new WaitForSeconds(1.5f);
        
        blackPanel.gameObject.SetActive(false);
        blackPanelOver.gameObject.SetActive(false);
    }
    
    
    ColorGrading colorGrading;
    
    //PostProcessing Volume
    public PostProcessVolume volume;
    
    //Handles lerping using currentCamPos.
    private void Update()
    {
        // Runs every frame even after the camera has arrived, so it holds the camera at the chosen
        // anchor; no case matches a value outside the three listed, leaving the camera where it
        // is.
        switch (currentCamPos)
        {
            case CurrentMenuCamPos.CamPos1:
                LerpToCamPos1();

                break;
            case CurrentMenuCamPos.CamPos2:
                LerpToCamPos2();
                
                break;
            case CurrentMenuCamPos.CamPos3:
                LerpToCamPos3();
                
                break;
        }
    }
    
    private void LerpToCamPos3()
    {
        // Position is set in world space and rotation in local space, so these match only when the
        // camera and the anchors share a parent orientation.
        mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos3.position, uiSpeed * Time.deltaTime);
        mainCamera.transform.localRotation = Quaternion.Lerp(mainCamera.transform.localRotation, camPos3.localRotation, uiSpeed * Time.deltaTime);
    }

    private void LerpToCamPos2()
    {
        mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos2.position, uiSpeed * Time.deltaTime);
        mainCamera.transform.localRotation = Quaternion.Lerp(mainCamera.transform.localRotation, camPos2.localRotation, uiSpeed * Time.deltaTime);
    }

    
    private void LerpToCamPos1()
    {
        mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, camPos1.position, uiSpeed * Time.deltaTime);
        mainCamera.transform.localRotation = Quaternion.Lerp(mainCamera.transform.localRotation, camPos1.localRotation, uiSpeed * Time.deltaTime);
    }

    //Handles panel switching of the activities button panel and the episodes panel. 
    public void EpisodePanelShow()
    {
        // The episodes panel takes the main buttons' home slot and the info panel takes the intro
        // panel's home slot, while those two slide to their target positions. Every panel move in
        // this class lasts 1.2 seconds with Ease.OutBack, which overshoots and settles back.
        episodesPanel.DOAnchorPos(mmButtonsPaneliPos, 1.2f).SetEase(Ease.OutBack);
        f2fintroPanel.DOAnchorPos(f2fintroPanelToPos.anchoredPosition, 1.2f).SetEase(Ease.OutBack);
        mmButtonsPanel.DOAnchorPos(mmButtonsPanelToPos.anchoredPosition, 1.2f).SetEase(Ease.OutBack);
        episodeInfoPanel.DOAnchorPos(f2fintroPaneliPos, 1.2f).SetEase(Ease.OutBack);
        
        // CrossFadeAlpha tweens the canvas renderer alpha, which multiplies with the image colour
        // alpha, so the dim depends on the colour alpha being above 0.
        blackPanel.CrossFadeAlpha(blackPanelAlpha, blackPanelSpeed, true);
        
        currentCamPos = CurrentMenuCamPos.CamPos3;
    }

    //Handles panel switching of the activities button panel and the episodes panel. 
    public void BackToMainMenu()
    {
        // Every sub-screen handler returns here, so this sends all seven panels back to the home
        // positions saved in Start, whichever screen is open.
        episodesPanel.DOAnchorPos(episodesPaneliPos, 1.2f).SetEase(Ease.OutBack);
        f2fintroPanel.DOAnchorPos(f2fintroPaneliPos, 1.2f).SetEase(Ease.OutBack);
        mmButtonsPanel.DOAnchorPos(mmButtonsPaneliPos, 1.2f).SetEase(Ease.OutBack);
        episodeInfoPanel.DOAnchorPos(episodesInfoPaneliPos, 1.2f).SetEase(Ease.OutBack);
        
        blackPanel.CrossFadeAlpha(blackPanelAlpha, blackPanelSpeed, true);
        
        //Resets everything to default
        creditsPanel.DOAnchorPos(creditsPaneliPos, 1.2f).SetEase(Ease.OutBack);
        optionsPanel.DOAnchorPos(optionsPaneliPos, 1.2f).SetEase(Ease.OutBack);
        savedPanel.DOAnchorPos(savedPaneliPos, 1.2f).SetEase(Ease.OutBack);
        
        mmButtonsPanelDowning = false;
        f2fintroPanelDowning = false;
        episodesPanelShow = false;
        episodeInfoPanelShow = false;
        creditsPanelShow = false;
        
        currentCamPos = CurrentMenuCamPos.CamPos1;
        
        savedPanelShow = false;
        optionsPanelShow = false;
        // The last crossfade on the panel targets 0, so the main menu ends undimmed.
        blackPanel.CrossFadeAlpha(0, blackPanelSpeed, true);
        
    }

    //Credits Button
    public void CreditsPanelShow()
    {
        // The credits panel takes the main buttons' home slot; the intro and button panels slide
        // out just as they do for the episodes screen.
        creditsPanel.DOAnchorPos(mmButtonsPaneliPos, 1.2f).SetEase(Ease.OutBack);
        f2fintroPanel.DOAnchorPos(f2fintroPanelToPos.anchoredPosition, 1.2f).SetEase(Ease.OutBack);
        mmButtonsPanel.DOAnchorPos(mmButtonsPanelToPos.anchoredPosition, 1.2f).SetEase(Ease.OutBack);

        currentCamPos = CurrentMenuCamPos.CamPos2;
        
        blackPanel.CrossFadeAlpha(blackPanelAlpha, blackPanelSpeed, true);
    }

    //Options Button
    public void OptionsPanelShow()
    {
        optionsPanel.DOAnchorPos(mmButtonsPaneliPos, 1.2f).SetEase(Ease.OutBack);
        mmButtonsPanel.DOAnchorPos(mmButtonsPanelToPos.anchoredPosition, 1.2f).SetEase(Ease.OutBack);

        // The resolutions list is hidden each time options opens, so it starts closed whatever
        // state it was left in.
        resolutionsScrollView.gameObject.SetActive(false);
        
        currentCamPos = CurrentMenuCamPos.CamPos2;
        
        blackPanel.CrossFadeAlpha(blackPanelAlpha, blackPanelSpeed, true);
    }
    
    //Saved Button
    public void SavedPanelShow()
    {
        // The saved panel takes the main buttons' home slot and the episodes panel returns to its
        // own. The main buttons and intro panel are not moved, so they stay wherever the previous
        // screen put them.
        savedPanel.DOAnchorPos(mmButtonsPaneliPos, 1.2f).SetEase(Ease.OutBack);
        episodesPanel.DOAnchorPos(episodesPaneliPos, 1.2f).SetEase(Ease.OutBack);
        
        currentCamPos = CurrentMenuCamPos.CamPos3;
        
        blackPanel.CrossFadeAlpha(blackPanelAlpha, blackPanelSpeed, true);
    }
    
    //Quits the game
    public void Quit()
    {
        // Application.Quit has no effect in the editor, so the print is the only visible sign
        // there.
        Application.Quit();
        print("Application Quit");
    }

    #region Fears to Fathom Button
    
    //Loads the steam link for home alone
    public void LoadHomeAlone()
    {
        // OpenURL passes a fixed address to the system's default handler; the other link methods
        // below work the same way.
        Application.OpenURL("https://store.steampowered.com/app/HOME_ALONE_APP_ID/Fears_to_Fathom__Home_Alone/");
    }
    
    //Loads the steam link for hitchhike
    public void LoadHitchhike()
    {
        Application.OpenURL("https://store.steampowered.com/app/HITCHHIKE_APP_ID/Fears_to_Fathom__Norwood_Hitchhike/");
    }
    
    //Loads the steam link for carson house
    public void LoadCarsonHouse()
    {
        Application.OpenURL("https://store.steampowered.com/app/CARSON_HOUSE_APP_ID/Fears_to_Fathom__Carson_House/");
    }
    
    //Loads the steam link for Iron Bark
    public void LoadIronBarkLookout()
    {
        Application.OpenURL("https://store.steampowered.com/app/IRONBARK_LOOKOUT_APP_ID/Fears_to_Fathom__Ironbark_Lookout/");
    }

    #endregion

    #region Episodes Buttons
    
    //New Game Button
    public void NewGame()
    {
        // NewGame and LoadMoePizza set no START_SEQ, so whatever value was last stored stays in
        // PlayerPrefs for their scenes.
        loadingText.SetActive(true);
        // Written to PlayerPrefs in memory without Save, so the next scene can read it during this
        // session.
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.OFFICE_SCENE);
    }
    
    //Moe Pizza Button
    public void LoadMoePizza()
    {
        loadingText.SetActive(true);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.PIZZERIA_SCENE);
    }
    

    //Main Street - Epilogue Button
    public void LoadMainStreet()
    {
        loadingText.SetActive(true);
        // CABIN_SCENE is shared by four episodes, told apart only by START_SEQ: 0, 6, 10 and 15
        // here and in the three handlers that follow.
        PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, 0);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.CABIN_SCENE);
    }

    //Fishing Button
    public void LoadFishing()
    {
        loadingText.SetActive(true);
        PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, 6);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.CABIN_SCENE);
    }

    //Board Game Button
    public void LoadBoardGame()
    {
        loadingText.SetActive(true);
        PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, 10);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.CABIN_SCENE);
    }
    
    //Hide and Seek Button
    public void LoadHideNSeek()
    {
        loadingText.SetActive(true);
        PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, 15);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.CABIN_SCENE);
    }
    
    //Midnight Button
    public void LoadMidnight()
    {
        loadingText.SetActive(true);
        // CABIN_DARK_SCENE is shared in the same way, with START_SEQ 0, 2, 3 and 5.
        PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, 0);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.CABIN_DARK_SCENE);
    }
    
    //Someone at the Door Button
    public void LoadSomeoneAtTheDoor()
    {
        loadingText.SetActive(true);
        PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, 2);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.CABIN_DARK_SCENE);
    }
    
    //Rick Button
    public void LoadRick()
    {
        loadingText.SetActive(true);
        PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, 3);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.CABIN_DARK_SCENE);
    }
    
    //Basement Button
    public void LoadBasement()
    {
        loadingText.SetActive(true);
        PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, 5);
        PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
        FadeOut(SceneNameKeys.CABIN_DARK_SCENE);
    }

    #endregion
    
    // Opens link to Discord Server
    public void Discord()
    {
        Application.OpenURL("https://discord.gg/EXAMPLE_INVITE");
    }

    // Opens link to X Profile
    public void Twitter()
    {
        Application.OpenURL("https://twitter.com/example_studio");
    }
    
    // Opens link to Instagram
    public void Instagram()
    {
        Application.OpenURL("https://www.instagram.com/example_creator/");
    }
    
    //Fades out to black panel and then loads the given scene
    public void FadeOut(string sceneToLoad)
    {
        blackPanel.gameObject.SetActive(true);
        // The reverse of FadeIn: both overlays go from transparent to opaque over 1.5 seconds and
        // stay active.
        blackPanel.color = new Color(blackPanel.color.r, blackPanel.color.g, blackPanel.color.b, 0);
        blackPanel.DOColor(new Color(blackPanel.color.r, blackPanel.color.g, blackPanel.color.b, 1),
            1.5f);
        
        blackPanelOver.gameObject.SetActive(true);
        blackPanelOver.color = new Color(blackPanelOver.color.r, blackPanelOver.color.g, blackPanelOver.color.b, 0);
        blackPanelOver.DOColor(new Color(blackPanelOver.color.r, blackPanelOver.color.g, blackPanelOver.color.b, 1), 1.5f);
        
        // Fades the mixer parameter named GameVolume toward -80 over the same 1.5 seconds as the
        // visual fade.
        StartCoroutine(FadeMixerGroup.StartFade(audioMixer, "GameVolume", 1.5f, -80f));

        // The load is started in the same frame as the fades; nothing here waits for the 1.5
        // second tweens to finish.
        LoadSceneAsync(sceneToLoad);
    }
    
    public void LoadSceneAsync(string sceneName)
    {
        // Runs on this MonoBehaviour, so the coroutine stops once the single-mode load replaces
        // the menu scene.
        StartCoroutine(LoadThroughLoadingScreen(sceneName));
    }
    
    IEnumerator _LoadSceneAsync(string sceneName)
    {
        yield return new WaitForSeconds(1.5f);
        
        Debug.Log($"Starting to load scene: {sceneName}");
        
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        asyncLoad.allowSceneActivation = false;
        
        while (!asyncLoad.isDone)
        {
            Debug.Log($"Loading progress: {(asyncLoad.progress * 100)}%");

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
        // The requested scene is not loaded here: its name is stored under NextScene and the scene
        // named LoadingScreen is loaded in its place.
        PlayerPrefs.SetString("NextScene", sceneName);
        // Start loading the "LoadingScreen" scene
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("LoadingScreen");

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            // Waits one frame per pass until the loading scene has finished loading.
            yield return null;
        }
    }
    
}
