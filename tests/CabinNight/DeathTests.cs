/*
 * Checks the player's death at the night's end. The night starts in the testing mode with the host
 * hitting the door, and the player steps into area 11, in the host's sight. That starts his
 * haunting, which stops the credits music and kills the player. The death records DiedOnce, shows
 * the jumpscare and plays the scream, then loads the main menu through the loading screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.CabinNight
{
    public class DeathTests : GameTest
    {
        /// <summary>
        /// The checklist's testing mode is passed to Night.Build as an int, so the night starts
        /// with the host hitting the door.
        /// </summary>
        const int HostHittingDoor = (int)CabinSceneDarkChecklist.TestingMode.StartHostHittingDoor;

        [Fact]
        public void CaughtAtTheFootOfTheStairsThePlayerIsRunDownJumpscaredAndSentBackToTheMainMenu()
        {
            global::Player.Scenes.Install();
            HostEndGame host = null;
            var n = Night.Build(true, s => host = HostHuntTests.Host(s), HostHittingDoor);
            Engine.Step();
            Assert.Equal(HostEndGame.State.AtDoorHitting, host.state);
            var music = Object.FindObjectOfType<DontDestroyCreditsMusic>().audioSource;
            // The music is started by hand, so the test can see the haunting stop it.
            music.Play();

            n.position.PlayerEnterArea(11); // the bottom of the stairs, in the host's sight
            Engine.Step();
            Assert.True(n.death.hostIsHaunting);
            Assert.False(music.isPlaying);
            Assert.True(Engine.RunUntil(() => n.death.isDead, 10f));
            Assert.Equal(1, PlayerPrefs.GetInt("DiedOnce"));
            Assert.True(n.death.jumpscareLight.activeSelf);
            Assert.True(n.death.bloodPlus.enabled);
            Assert.False(n.player.firstPersonController.enabled);
            Assert.True(Engine.RunUntil(() => n.audio.sydneyScream.isPlaying, 1f));

            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 10f));
            Assert.Equal("MainMenu", PlayerPrefs.GetString("NextScene"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
