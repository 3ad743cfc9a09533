/*
 * Tests the TypingShooter mini-game opened from the office computer. The mini-game scene loads
 * additively as build index 9 and is shown through a render texture while the office computer
 * camera is off. BuildMiniGame populates that scene whenever Engine.SceneBuilder is asked for it,
 * and AtTheDesktop sets this up and brings the player to the desktop. One test follows the menu,
 * play and game-over music, a partly typed word finished by the auto typer, and Escape unloading
 * the scene. The other restarts the scene with its restart button and closes it with the exit
 * button.
 */
using System.Collections.Generic;
using Player;
using TMPro;
using TypingGameKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Office
{
    public class TypingShooterTests : GameTest
    {
        /// <summary>
        /// Reassigned each time the scene is built, so after a restart it points at the new
        /// manager.
        /// </summary>
        TypingShooterStatesManager states;
        TextMeshProUGUI wpm;
        GameObject coffeeWord;

        /// <summary>The mini-game scene (build index 9): its states, music, exit glue, render camera, words and speed.</summary>
        void BuildMiniGame()
        {
            var audio = SceneKit.Make<TypingShooterAudioManager>("Audio");
            states = SceneKit.Make<TypingShooterStatesManager>("States");
            var play = new GameObject("PlayScreen");
            // The play screen holds two words, coffee and printer, and the speed timer that feeds
            // the words-per-minute text.
            var coffee = SceneKit.Make<InputSequence>("Coffee", play.transform);
            coffeeWord = coffee.gameObject;
            // The word is written straight into the private _text field.
            Set(coffee, "_text", "coffee");
            // The scene wires a typed-out word to the enemy it labels, which goes away.
            Get<UnityEngine.Events.UnityEvent>(coffee, "_onCompleted").AddListener(() => coffeeWord.SetActive(false));
            Set(SceneKit.Make<InputSequence>("Printer", play.transform), "_text", "printer");
            wpm = OfficeRig.Text("");
            OfficeRig.Wire(SceneKit.Make<WordsPerMinuteUI>("Wpm"), ("_wpmTimer", SceneKit.Make<InputSpeedTimer>("Speed", play.transform)), ("_text", wpm));
            OfficeRig.Wire(states, ("playScreenGameobjects", new List<GameObject> { play }), ("typingShooterAudioManager", audio));
            // Starting from the menu is why the menu clip is the one playing right after the load.
            states.startFromMenu = true;
            SceneKit.Make<CloseMiniGameFromAdditiveScene>("Exit");
            var render = SceneKit.Make<AutoAddRenderTexture>("RenderTexture");
            // The same build index 9 is what the tests check is unloaded at the end.
            render.sceneBuildIndexToCheck = 9;
            SceneKit.Make<AutoTyper>("AutoTyper");
        }

        /// <summary>The office with the build list that holds the mini-game, seated at the desktop.</summary>
        OfficeRig AtTheDesktop()
        {
            Scenes.Install();
            // Only the TypingShooter name goes to BuildMiniGame; every other scene is built from
            // the installed list.
            Engine.SceneBuilder = name => { if (name == "TypingShooter") BuildMiniGame(); else Scenes.Build(name); };
            var office = OfficeRig.Build();
            office.Start();
            Engine.Run(1f);
            office.Click(office.Monitor.gameObject);
            Assert.True(Engine.RunUntil(() => office.Computer.isDesktopOn, 3f));
            return office;
        }

        [Fact]
        public void TypeMasterIconLoadsTheMiniGameAdditivelyWordsAreTypedAndEscapeUnloadsIt()
        {
            var office = AtTheDesktop();
            office.Computer.ToggleTypeMasterWindow();
            // The player cannot get up from the computer while the mini-game opens.
            Assert.False(office.Shooter.canGetup);
            Assert.True(Engine.RunUntil(() => office.Shooter.renderTexture.activeSelf, 2f));
            Assert.True(office.Shooter.insideMiniGame);
            Assert.False(office.Shooter.computerCamera.activeSelf);
            Assert.Equal("TypingShooter", SceneManager.GetActiveScene().name);
            var audio = Object.FindObjectOfType<TypingShooterAudioManager>();
            Assert.Same(audio.menuStateClip, audio.audioSource.clip);
            // One step passes before the render texture's camera target is compared.
            Engine.Step();
            var render = Object.FindObjectOfType<AutoAddRenderTexture>();
            Assert.Same(render.renderTextureToAssign, render.gameCamera.targetTexture);

            // OnPlay switches to the play clip and hides the cursor.
            states.OnPlay();
            Assert.Same(audio.playStateClip, audio.audioSource.clip);
            Assert.False(Cursor.visible);
            // Each letter gets its own step, so c, o and f are consumed and fee remains.
            foreach (char c in "cof")
            {
                Engine.Type(c.ToString());
                Engine.Step();
            }
            Assert.Equal("fee", coffeeWord.GetComponent<InputSequence>().RemainingText);
            // After three seconds without manual keys the auto typer finishes the targeted word.
            Engine.Run(3.8f);
            Assert.False(coffeeWord.activeSelf);
            // The pattern needs a nonzero whole number with no leading zero, followed by " WPM".
            Assert.Matches(@"^[1-9]\d* WPM$", wpm.text);

            states.OnGameover();
            Assert.Same(audio.gameOverClip, audio.audioSource.clip);
            // Escape unloads scene 9 and destroys its state manager. It also turns the computer
            // camera back on and closes the TypeMaster window, leaving the desktop on.
            Engine.Tap(KeyCode.Escape);
            Assert.True(Engine.RunUntil(() => !office.Shooter.insideMiniGame, 2f));
            Assert.False(SceneManager.GetSceneByBuildIndex(9).isLoaded);
            Assert.Null(Object.FindObjectOfType<TypingShooterStatesManager>());
            Assert.True(office.Shooter.computerCamera.activeSelf);
            Assert.False(office.Computer.istypeMasterWindowOpen);
            Assert.True(office.Computer.isDesktopOn);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void MiniGameRestartButtonReloadsItsSceneAndTheExitButtonClosesIt()
        {
            var office = AtTheDesktop();
            office.Computer.ToggleTypeMasterWindow();
            Assert.True(Engine.RunUntil(() => office.Shooter.renderTexture.activeSelf, 2f));
            var first = states;
            Engine.Step();
            Object.FindObjectOfType<CloseMiniGameFromAdditiveScene>().OnRestartButtonPressed();
            Assert.True(office.Shooter.blackScreenDuringRestart.activeSelf);
            // The reload runs BuildMiniGame again, which replaces states. Unity's == reports the
            // destroyed first manager as null, and the black screen shown during the restart is
            // hidden again.
            Assert.True(Engine.RunUntil(() => states != first && !office.Shooter.blackScreenDuringRestart.activeSelf, 2f));
            Assert.True(first == null);
            Assert.True(office.Shooter.insideMiniGame);

            Engine.Step();
            Object.FindObjectOfType<CloseMiniGameFromAdditiveScene>().OnExitButtonPressed();
            Assert.True(Engine.RunUntil(() => !office.Shooter.insideMiniGame, 2f));
            // The exit button leaves the cursor locked again for walking.
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.False(SceneManager.GetSceneByBuildIndex(9).isLoaded);
            Assert.False(office.Computer.istypeMasterWindowOpen);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
