/*
 * Plays from Disclaimer through MainMenu into a hand-built credits scene, then checks the
 * Steamworks achievements unlocked during the credits. The DiedOnce preference decides ZERODEATHS,
 * and after Application.Quit unlocking is expected to have no effect.
 */
using Player;
using Steamworks.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Services
{
    public class SteamTests : GameTest
    {
        /// <summary>
        /// Every test starts from the installed scenes.
        /// </summary>
        public SteamTests() => Scenes.Install();

        /// <summary>
        /// DiedOnce is stored after the main menu is up and before the credits load. The scene
        /// builder adds objects only for CreditsScene: the credits music with its AudioSource and
        /// the two credits managers.
        /// </summary>
        void ReachTheCredits(int diedOnce)
        {
            Engine.StartScene("Disclaimer");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 2f));
            PlayerPrefs.SetInt("DiedOnce", diedOnce);
            Engine.SceneBuilder = name =>
            {
                if (name != "CreditsScene") return;
                var music = SceneKit.Make<DontDestroyCreditsMusic>();
                music.audioSource = music.gameObject.AddComponent<AudioSource>();
                SceneKit.Make<CreditsManager>();
                SceneKit.Make<EndCreditsManager>();
            };
            SceneManager.LoadScene("CreditsScene");
            Engine.Step();
        }

        [Fact]
        public void SurvivingTheGameWithoutDyingUnlocksSurvivorAndZeroDeaths()
        {
            ReachTheCredits(0);
            // SURVIVOR is expected only after about 3 s of credits: still locked at 2.9 s,
            // unlocked by 3.1 s.
            Engine.Run(2.9f);
            Assert.False(new Achievement("SURVIVOR").State);
            Engine.Run(0.2f);
            Assert.True(new Achievement("SURVIVOR").State);
            Assert.True(Logged("Achievemnet Unlocked: SURVIVOR"));
            Engine.Run(5f);
            Assert.True(new Achievement("ZERODEATHS").State);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ADeathOnTheWayCostsZeroDeathsAndNothingUnlocksWithoutTheSteamClient()
        {
            ReachTheCredits(1);
            // With DiedOnce set to 1, after 8.5 s SURVIVOR is unlocked but ZERODEATHS is not.
            Engine.Run(8.5f);
            Assert.True(new Achievement("SURVIVOR").State);
            Assert.False(new Achievement("ZERODEATHS").State);

            // Clearing SURVIVOR checks that the stored state really follows the calls.
            steamAch.Instance.ClearAchievementStatus("SURVIVOR");
            Assert.False(new Achievement("SURVIVOR").State);
            Application.Quit(); // SteamManager shuts the client down
            steamAch.Instance.UnlockKobeAch();
            Assert.False(new Achievement("KOBE").State);
        }
    }
}
