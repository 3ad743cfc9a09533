/*
 * Drives the real menu scenes through the test engine: the disclaimer hands over to the main menu
 * after a delay, and a new game goes through the loading screen into the office. Each test starts
 * from the scenes the constructor installs and ends by asserting that no exception was raised.
 */
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Menu
{
    public class StartTests : GameTest
    {
        public StartTests() => Scenes.Install();

        [Fact]
        public void DisclaimerLoadsTheMainMenuAfterOneSecond()
        {
            Engine.StartScene("Disclaimer");
            // Running 0.9 seconds and then allowing up to one more second brackets the handover,
            // so the disclaimer must still be active just before the one-second mark.
            Engine.Run(0.9f);
            Assert.Equal("Disclaimer", SceneManager.GetActiveScene().name);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 1f));
            Assert.True(Logged("Starting to load scene: MainMenu"));
            Assert.NotNull(Object.FindObjectOfType<UIManagerMainMenu>());
            Assert.True(steamAch.Instance != null, "the achievements live on for the later scenes");
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NewGameReachesTheOfficeThroughTheLoadingScreen()
        {
            Engine.StartScene("MainMenu");
            Engine.Step();
            Object.FindObjectOfType<UIManagerMainMenu>().NewGame();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 10f));
            // The loading screen is reached first, so the target scene and the menu flag must
            // already be in PlayerPrefs at that point.
            Assert.Equal("OfficeLayout", PlayerPrefs.GetString("NextScene"));
            Assert.Equal(1, PlayerPrefs.GetInt("FromMenu"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "OfficeLayout", 10f));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
