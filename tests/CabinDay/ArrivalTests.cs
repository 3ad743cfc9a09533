using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.CabinDay
{
    public class ArrivalTests : CabinTest
    {
        [Fact]
        public void MainStreetFromTheMenuStartsTheDriveAndTheDayEndsInTheDarkSceneThroughTheLoadingScreen()
        {
            Scenes.Install();
            CabinDayScene scene = null;
            TMP_Text title = null;
            Engine.SceneBuilder = name =>
            {
                Scenes.Build(name);
                if (name != "CabinScene") return;
                scene = new CabinDayScene().Make();
                title = SceneKit.Make<TextMeshProUGUI>("IntroTitle");
                title.text = "Woodbury";
                Set(Get<WhiteIntroManager>(scene.ui, "whiteIntroManager"), "textsToShow", new TMP_Text[] { title });
            };
            Engine.StartScene("MainMenu");
            Engine.Step();
            Object.FindObjectOfType<UIManagerMainMenu>().LoadMainStreet();

            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "CabinScene", 10f));
            Engine.Step();
            Assert.Equal(1, PlayerPrefs.GetInt("MainStreet"));
            Assert.Equal(CabinGameManager.PlayerState.Driving, scene.manager.currentPlayerState);
            Assert.False(scene.phone.allowPhone);
            Assert.Equal("Drive", scene.controls.text);

            // The white intro types its title, then the picture fades in and the phone is handed over.
            Assert.True(Engine.RunUntil(() => title.maxVisibleCharacters == 8, 5f));
            Assert.True(Engine.RunUntil(() => scene.phone.allowPhone, 10f));
            Assert.False(title.enabled);
            Engine.Step();
            Assert.Equal(0, PlayerPrefs.GetInt("FromMenu"));
            Assert.True(Engine.RunUntil(() => Get<GameObject>(scene.ui, "fadeCanvas").activeSelf == false, 3f));

            // The end of the day (Mike sends the player to bed): black, the phone taken away, the night.
            Tap(KeyCode.Escape);
            Assert.True(scene.phone.isPaused);
            scene.manager.EndScene();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 10f));
            Assert.False(scene.phone.isPaused);
            Assert.False(scene.phone.allowPhone);
            Assert.Equal("CabinSceneDark", PlayerPrefs.GetString("NextScene"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "CabinSceneDark", 10f));
            Assert.Empty(Engine.Exceptions);
        }

        static void Tap(KeyCode key) => Engine.Tap(key);
    }
}
