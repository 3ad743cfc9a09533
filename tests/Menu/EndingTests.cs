/*
 * Tests for the game's last two screens. The epilogue test builds three yellow texts, checks when
 * each appears, skips a wait with a key, and follows the load through the loading screen to the
 * credits. BuildCredits builds the credits scene with the Steam object and night music carried
 * over from earlier scenes; the two credits tests follow its fades, panel order and achievements,
 * with ZERODEATHS depending on the DiedOnce key.
 */
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Menu
{
    public class EndingTests : GameTest
    {
        /// <summary>
        /// GameTest's constructor runs first and resets the engine, so Scenes.Install always runs
        /// on an empty world.
        /// </summary>
        public EndingTests() => Scenes.Install();

        [Fact]
        public void EpilogueShowsTheYellowTextsThenLoadsTheCredits()
        {
            EpilogueUIManager epilogue = null;
            YellowIntroManager yellow = null;
            // Declared outside the build so the test can read the text components afterwards.
            var texts = new TMP_Text[3];
            Engine.Build(() =>
            {
                var input = SceneKit.Make<InputManager>();
                yellow = SceneKit.Make<YellowIntroManager>("YellowTexts");
                var instances = new YellowTextInstance[texts.Length];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = SceneKit.Make<TextMeshProUGUI>("Text" + i, yellow.transform);
                    instances[i] = texts[i].gameObject.AddComponent<YellowTextInstance>();
                }
                // The third text clears the first two when it shows, as asserted after the skip.
                instances[2].clearText = true;
                Set(yellow, "inputManager", input);
                Set(yellow, "introTexts", instances);
                // Kept inactive until the epilogue starts, as the dark scene builds it.
                yellow.gameObject.SetActive(false);
                epilogue = SceneKit.Make<EpilogueUIManager>("Epilogue");
                Set(epilogue, "yellowIntroManager", yellow);
                Set(epilogue, "sceneToLoadAfterIntroIsDone", "CreditsScene");
            });
            Engine.Step();

            epilogue.StartEpilogue(); // CabinGameManager's end of the dark scene calls it
            Engine.Step();
            Assert.True(texts[0].enabled);
            Assert.False(texts[1].enabled);
            // The second text appears between 29 s and 30.1 s after the first.
            Engine.Run(29f);
            Assert.False(texts[1].enabled);
            Engine.Run(1.1f);
            Assert.True(texts[1].enabled);

            // A key press during the wait brings the third text up at once.
            Engine.Tap(KeyCode.Space); // any key skips the wait
            Assert.True(texts[2].enabled);
            Assert.False(texts[0].enabled || texts[1].enabled);
            Engine.Run(3.1f);
            Assert.False(yellow.gameObject.activeSelf);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 3.5f));
            // The runs add up to 29 + 1.1 + 3.1 = 33.2 s, so the loading screen comes at least 2.8
            // s after the texts close.
            Assert.True(Time.time > 36f);
            // NextScene is the key through which the loading screen learns its target.
            Assert.Equal("CreditsScene", PlayerPrefs.GetString("NextScene"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "CreditsScene", 1f));
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Returns a tuple so each test can reach the manager, the three panels and the night
        /// music.
        /// </summary>
        static (EndCreditsManager credits, GameObject[] panels, AudioSource nightMusic) BuildCredits()
        {
            EndCreditsManager credits = null;
            AudioSource nightMusic = null;
            var panels = new GameObject[3];
            Engine.Build(() =>
            {
                // Kept from earlier scenes: the Steam object and the dark cabin's music.
                SceneKit.Make<SteamManager>("Steam").gameObject.AddComponent<steamAch>();
                var music = SceneKit.Make<DontDestroyCreditsMusic>("CreditsMusic");
                nightMusic = music.audioSource;
                nightMusic.Play();
                credits = SceneKit.Make<EndCreditsManager>("EndCredits");
                // The panels start inactive and the credits turn them on one after another.
                for (int i = 0; i < panels.Length; i++) (panels[i] = new GameObject("Credits" + i)).SetActive(false);
                credits.creditPanels = panels;
                SceneKit.Make<CreditsManager>();
            });
            return (credits, panels, nightMusic);
        }

        static bool Achieved(string id) => new Steamworks.Data.Achievement(id).State;

        [Fact]
        public void CreditsRollUnlockTheFinalAchievementsAndReturnToTheMenu()
        {
            var (credits, panels, nightMusic) = BuildCredits();
            Engine.Step();
            // The timeline, summed: black at start, SURVIVOR by 3.1 s, music crossfaded by 5.1 s,
            // faded in with panel 0 by 7.1 s, ZERODEATHS by 8.1 s, panel 1 by 12.1 s, panel 2 by
            // 24.6 s, panels gone by 36.6 s, black and silent by 38.6 s, then the menu.
            Assert.True(credits.transitionImage.color.a > 0.99f);
            Engine.Run(3.1f);
            Assert.True(Achieved("SURVIVOR"));
            Assert.False(Achieved("ZERODEATHS"));
            Engine.Run(2f);
            Assert.Equal(0f, nightMusic.volume);
            // Compared to three decimal places, as the volume is reached by fading.
            Assert.Equal(credits.creditsMusicVolume, credits.creditsMusicAudioSource.volume, 3);
            Engine.Run(2f);
            Assert.Equal(0f, credits.transitionImage.color.a);
            Assert.True(panels[0].activeSelf);
            Engine.Run(1f);
            Assert.True(Achieved("ZERODEATHS"));
            Engine.Run(4f);
            Assert.True(panels[1].activeSelf && !panels[0].activeSelf);
            Engine.Run(12.5f);
            Assert.True(panels[2].activeSelf && !panels[1].activeSelf);
            Engine.Run(12f);
            Assert.False(panels[2].activeSelf);
            Engine.Run(2f);
            Assert.Equal(0f, credits.creditsMusicAudioSource.volume);
            Assert.Equal(1f, credits.transitionImage.color.a);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 1.1f));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void APlayerWhoDiedGetsNoZeroDeaths()
        {
            // Set before the build; at 9 s, past the 8.1 s where ZERODEATHS unlocks otherwise, it
            // must stay locked.
            PlayerPrefs.SetInt("DiedOnce", 1);
            BuildCredits();
            Engine.Run(9f);
            Assert.True(Achieved("SURVIVOR"));
            Assert.False(Achieved("ZERODEATHS"));
        }
    }
}
