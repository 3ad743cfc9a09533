/*
 * Tests of the main menu scene: panel slides and camera moves, the one-shot OpenOptions start,
 * sound toggles saved to PlayerPrefs and obeyed by the cabin's fish, episode buttons unlocked by
 * saved progress keys, each load button's scene and start sequence, and the link buttons plus
 * quit. OpenMenu starts the scene, steps one frame so start-up code runs, and finds the menu
 * manager. ProgressKeys and LoadButtons list keys and buttons in the same episode order, so index
 * i of one matches index i of the other, which the unlock tests rely on.
 */
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Menu
{
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// Runs after GameTest's reset, so each test sees a fresh world with the scenes installed.
        /// </summary>
        public MainMenuTests() => Scenes.Install();

        static UIManagerMainMenu OpenMenu()
        {
            Engine.StartScene("MainMenu");
            // Without this frame the menu's start-up code has not yet run when the test begins
            // checking.
            Engine.Step();
            return Object.FindObjectOfType<UIManagerMainMenu>();
        }

        /// <summary>
        /// Positions count as equal within 0.01, and the message prints both on failure.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{actual} is not at {expected}");
        static void Near(Vector2 expected, Vector2 actual) => Assert.True(Vector2.Distance(expected, actual) < 0.01f, $"{actual} is not at {expected}");

        /// <summary>
        /// Order matters: an episode's index here must match its button's index in LoadButtons.
        /// </summary>
        static readonly string[] ProgressKeys = { "MoePizza", "MainStreet", "Fishing", "BoardGame", "HideAndSeek", "Midnight", "SomeoneAtDoor", "Rick", "Basement" };

        static GameObject[] LoadButtons(UIManagerMainMenu m) => new[] { m.moePizzaLoadButton, m.mainStreetLoadButton, m.fishingLoadButton,
            m.boardGameLoadButton, m.hideAndSeekLoadButton, m.midnightLoadButton, m.someoneAtDoorLoadButton, m.rickLoadButton, m.basementLoadButton };

        [Fact]
        public void PanelButtonsMoveThePanelsAndTheCamera()
        {
            var menu = OpenMenu();
            Transform camera = menu.mainCamera.transform;
            // Home positions are read before any move, as the targets other panels slide into.
            Vector2 buttonsHome = menu.mmButtonsPanel.anchoredPosition, introHome = menu.f2fintroPanel.anchoredPosition;
            Vector2 episodesHome = menu.episodesPanel.anchoredPosition, creditsHome = menu.creditsPanel.anchoredPosition;
            Assert.True(Cursor.visible);
            Assert.False(menu.loadingText.activeSelf);
            // By 1.6 s the black panel has faded to zero alpha and switched itself off.
            Engine.Run(1.6f);
            Assert.Equal(0f, menu.blackPanel.color.a, 2);
            Assert.False(menu.blackPanel.gameObject.activeSelf);

            // Showing episodes slides the episode panels into the home slots, pushes the main
            // panels to their ToPos targets, moves the camera to camPos3 and dims the black panel.
            menu.EpisodePanelShow();
            Engine.Run(3f);
            Near(buttonsHome, menu.episodesPanel.anchoredPosition);
            Near(introHome, menu.episodeInfoPanel.anchoredPosition);
            Near(menu.mmButtonsPanelToPos.anchoredPosition, menu.mmButtonsPanel.anchoredPosition);
            Near(menu.f2fintroPanelToPos.anchoredPosition, menu.f2fintroPanel.anchoredPosition);
            Near(menu.camPos3.position, camera.position);
            Assert.Equal(menu.blackPanelAlpha, menu.blackPanel.canvasRenderer.GetAlpha());

            // The saved panel takes the home slot while the episodes panel slides back to its own
            // home.
            menu.SavedPanelShow();
            Engine.Run(1.5f);
            Near(buttonsHome, menu.savedPanel.anchoredPosition);
            Near(episodesHome, menu.episodesPanel.anchoredPosition);

            // Going back restores the main panels, sends the saved panel away, returns the camera
            // to camPos1 and clears the dimming.
            menu.BackToMainMenu();
            Engine.Run(3f);
            Near(buttonsHome, menu.mmButtonsPanel.anchoredPosition);
            Near(introHome, menu.f2fintroPanel.anchoredPosition);
            Assert.NotEqual(buttonsHome, menu.savedPanel.anchoredPosition);
            Near(menu.camPos1.position, camera.position);
            Assert.Equal(0f, menu.blackPanel.canvasRenderer.GetAlpha());

            menu.CreditsPanelShow();
            Engine.Run(3f);
            Near(buttonsHome, menu.creditsPanel.anchoredPosition);
            Near(menu.camPos2.position, camera.position);

            // Called back to back: the credits panel must still slide home while the options panel
            // slides in.
            menu.BackToMainMenu();
            menu.OptionsPanelShow();
            Engine.Run(1.5f);
            Near(creditsHome, menu.creditsPanel.anchoredPosition);
            Near(buttonsHome, menu.optionsPanel.anchoredPosition);
            Assert.False(menu.resolutionsScrollView.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OpenOptionsStartsOnTheOptionsOnceAndTheMenuRestoresTheGameVolume()
        {
            PlayerPrefs.SetInt("OpenOptions", 1);
            Engine.StartScene("MainMenu");
            var menu = Object.FindObjectOfType<UIManagerMainMenu>();
            // Set to -80 before the first frame, so reading 0 afterwards shows the menu's start-up
            // restored it.
            menu.audioMixer.SetFloat("GameVolume", -80f); // as a scene left it fading out
            Vector2 buttonsHome = menu.mmButtonsPanel.anchoredPosition;
            Engine.Step();

            Near(buttonsHome, menu.optionsPanel.anchoredPosition);
            Near(menu.mmButtonsPanelToPos.anchoredPosition, menu.mmButtonsPanel.anchoredPosition);
            Near(menu.camPos2.position, menu.mainCamera.transform.position);
            // The flag is cleared, so the second start below opens the normal menu with the camera
            // at camPos1.
            Assert.Equal(0, PlayerPrefs.GetInt("OpenOptions"));
            Assert.True(menu.audioMixer.GetFloat("GameVolume", out float volume));
            Assert.Equal(0f, volume);

            Engine.StartScene("MainMenu");
            Engine.Step();
            menu = Object.FindObjectOfType<UIManagerMainMenu>();
            Near(buttonsHome, menu.mmButtonsPanel.anchoredPosition);
            Near(menu.camPos1.position, menu.mainCamera.transform.position);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SoundTogglesAreSavedAndTheEatingSoundFollowsThem()
        {
            var menu = OpenMenu();
            Assert.True(menu.eatingSoundsToggle.isOn);
            Assert.True(menu.toiletSoundsToggle.isOn);
            // Setting isOn fires the toggle's change handler as a click would; toilet off then on
            // leaves 1.
            menu.eatingSoundsToggle.isOn = false; // the player's click on the toggle
            menu.toiletSoundsToggle.isOn = false;
            menu.toiletSoundsToggle.isOn = true;
            // The GetInt defaults are the opposite of the expected values, so these pass only if
            // the keys were written.
            Assert.Equal(0, PlayerPrefs.GetInt("EatingSounds", 1));
            Assert.Equal(1, PlayerPrefs.GetInt("ToiletSounds", 0));

            // Later, at the cabin dinner: a bite of the fish shows the next plate, silently.
            var player = Rigs.Player<CabinPlayerController>();
            EatableFish fish = null;
            var plates = new GameObject[4];
            Engine.Build(() =>
            {
                fish = SceneKit.Make<EatableFish>("Fish");
                for (int i = 0; i < plates.Length; i++) plates[i] = new GameObject("Plate" + i);
                Set(fish, "foodPresets", plates);
            });
            // The fish is set as if the TV is already on before its first frame.
            fish.HasTurnedOnTV = true;
            Engine.Step();
            // One click advances from plate 0 to plate 1, and with eating sounds off nothing
            // plays.
            Rigs.Click(player, fish.gameObject);
            Assert.True(plates[1].activeSelf);
            Assert.False(plates[0].activeSelf);
            Assert.Empty(Engine.Played);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SavedSoundChoicesShowOnTheToggles()
        {
            // Only the eating key is saved; the toilet toggle shows its default, and reopening
            // writes no other value back.
            PlayerPrefs.SetInt("EatingSounds", 0);
            var menu = OpenMenu();
            Assert.False(menu.eatingSoundsToggle.isOn);
            Assert.True(menu.toiletSoundsToggle.isOn);
            Assert.Equal(0, PlayerPrefs.GetInt("EatingSounds", 1));
        }

        [Fact]
        public void SavedProgressUnlocksTheEpisodesAndRickLoadsTheDarkCabinThroughTheLoadingScreen()
        {
            // Rick is index 7, so buttons 0 to 7 open and only the Basement button stays shut.
            PlayerPrefs.SetInt("Rick", 1);
            var menu = OpenMenu();
            GameObject[] buttons = LoadButtons(menu);
            for (int i = 0; i < buttons.Length; i++) Assert.Equal(i <= 7, buttons[i].activeSelf);

            // The loading text shows at once; a frame later the game volume is fading down and the
            // black overlay is coming up.
            menu.LoadRick(); // the Rick button's handler
            Assert.True(menu.loadingText.activeSelf);
            Engine.Step();
            Assert.True(menu.audioMixer.GetFloat("GameVolume", out float volume) && volume < 0f);
            Assert.True(menu.blackPanelOver.color.a > 0f);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 5f));
            Assert.Equal(1, PlayerPrefs.GetInt("FromMenu"));
            // The Rick handler stores start sequence 3.
            Assert.Equal(3, PlayerPrefs.GetInt("StartSeq"));
            Assert.Equal("CabinSceneDark", PlayerPrefs.GetString("NextScene"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "CabinSceneDark", 5f));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AnEpisodeUnlocksWithItsOwnOrAnyLaterProgress()
        {
            // From -1 (nothing saved) to 8; each pass resets the engine itself. For saved = 4
            // (HideAndSeek), buttons 0 to 4 are on and 5 to 8 off.
            for (int saved = -1; saved < ProgressKeys.Length; saved++)
            {
                Engine.Reset();
                Scenes.Install();
                if (saved >= 0) PlayerPrefs.SetInt(ProgressKeys[saved], 1);
                GameObject[] buttons = LoadButtons(OpenMenu());
                for (int i = 0; i < buttons.Length; i++)
                    Assert.True(buttons[i].activeSelf == i <= saved, $"{ProgressKeys[i]} button with {(saved < 0 ? "no progress" : ProgressKeys[saved])} saved");
            }
        }

        // The start points are the ones CabinGameManager maps START_SEQ to (CabinSceneSequences by day,
        // CabinSceneDarkChecklist.TestingMode at night).
        [Theory]
        [InlineData(nameof(UIManagerMainMenu.LoadMoePizza), "Pizzeria", -1)]
        [InlineData(nameof(UIManagerMainMenu.LoadMainStreet), "CabinScene", (int)CabinSceneSequences.StartAtStart)]
        [InlineData(nameof(UIManagerMainMenu.LoadFishing), "CabinScene", (int)CabinSceneSequences.StartAfterShower)]
        [InlineData(nameof(UIManagerMainMenu.LoadBoardGame), "CabinScene", (int)CabinSceneSequences.StartInKitchenAfterOvenStart)]
        [InlineData(nameof(UIManagerMainMenu.LoadHideNSeek), "CabinScene", (int)CabinSceneSequences.StartHiding)]
        [InlineData(nameof(UIManagerMainMenu.LoadMidnight), "CabinSceneDark", (int)CabinSceneDarkChecklist.TestingMode.StartOnBed)]
        [InlineData(nameof(UIManagerMainMenu.LoadSomeoneAtTheDoor), "CabinSceneDark", (int)CabinSceneDarkChecklist.TestingMode.StartWhenHikerKnocks)]
        [InlineData(nameof(UIManagerMainMenu.LoadBasement), "CabinSceneDark", (int)CabinSceneDarkChecklist.TestingMode.StartHostInBasement)]
        public void EachEpisodeButtonStoresItsSceneAndStartPoint(string handler, string scene, int startSeq)
        {
            // Preset to 99 so the Moe Pizza case, passed as -1, checks that its button leaves
            // StartSeq untouched.
            PlayerPrefs.SetInt("StartSeq", 99);
            var menu = OpenMenu();
            // The handler name comes from nameof, so renaming the method keeps the data in step.
            typeof(UIManagerMainMenu).GetMethod(handler).Invoke(menu, null);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 5f));
            Assert.Equal(scene, PlayerPrefs.GetString("NextScene"));
            Assert.Equal(1, PlayerPrefs.GetInt("FromMenu"));
            Assert.Equal(startSeq < 0 ? 99 : startSeq, PlayerPrefs.GetInt("StartSeq"));
        }

        [Fact]
        public void QuitAndLinkButtons()
        {
            var menu = OpenMenu();
            // Seven link calls: four Steam store app pages, then three social links in a fixed
            // order.
            menu.LoadHomeAlone();
            menu.LoadHitchhike();
            menu.LoadCarsonHouse();
            menu.LoadIronBarkLookout();
            menu.Discord();
            menu.Twitter();
            menu.Instagram();
            Assert.Equal(7, Engine.OpenedUrls.Count);
            for (int i = 0; i < 4; i++) Assert.StartsWith("https://store.steampowered.com/app/", Engine.OpenedUrls[i]);
            Assert.Contains("discord.gg", Engine.OpenedUrls[4]);
            Assert.Contains("twitter.com", Engine.OpenedUrls[5]);
            Assert.Contains("instagram.com", Engine.OpenedUrls[6]);
            Assert.False(Engine.QuitRequested);
            // Quit is flagged only when asked for, never by the link buttons before it.
            menu.Quit();
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
