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
        TypingShooterStatesManager states;
        TextMeshProUGUI wpm;
        GameObject coffeeWord;

        /// <summary>The mini-game scene (build index 9): its states, music, exit glue, render camera, words and speed.</summary>
        void BuildMiniGame()
        {
            var audio = SceneKit.Make<TypingShooterAudioManager>("Audio");
            states = SceneKit.Make<TypingShooterStatesManager>("States");
            var play = new GameObject("PlayScreen");
            coffeeWord = new GameObject("Coffee");
            coffeeWord.transform.SetParent(play.transform);
            var coffee = coffeeWord.AddComponent<InputSequence>();
            Set(coffee, "_text", "coffee");
            // The scene wires a typed-out word to the enemy it labels, which goes away.
            Get<UnityEngine.Events.UnityEvent>(coffee, "_onCompleted").AddListener(() => coffeeWord.SetActive(false));
            var printer = new GameObject("Printer").AddComponent<InputSequence>();
            Set(printer, "_text", "printer");
            printer.transform.SetParent(play.transform);
            var timer = new GameObject("Speed").AddComponent<InputSpeedTimer>();
            timer.transform.SetParent(play.transform);
            var wpmUi = SceneKit.Make<WordsPerMinuteUI>("Wpm");
            wpm = OfficeRig.Text("");
            OfficeRig.Wire(wpmUi, ("_wpmTimer", timer), ("_text", wpm));
            OfficeRig.Wire(states, ("playScreenGameobjects", new List<GameObject> { play }), ("typingShooterAudioManager", audio));
            states.startFromMenu = true;
            SceneKit.Make<CloseMiniGameFromAdditiveScene>("Exit");
            var render = SceneKit.Make<AutoAddRenderTexture>("RenderTexture");
            render.sceneBuildIndexToCheck = 9;
            SceneKit.Make<AutoTyper>("AutoTyper");
        }

        [Fact]
        public void TypeMasterIconLoadsTheMiniGameAdditivelyWordsAreTypedAndEscapeUnloadsIt()
        {
            Scenes.Install();
            Engine.SceneBuilder = name => { if (name == "TypingShooter") BuildMiniGame(); else Scenes.Build(name); };
            var office = OfficeRig.Build();
            office.Start();
            Engine.Run(1f);
            office.Click(office.Monitor.gameObject);
            Assert.True(Engine.RunUntil(() => office.Computer.isDesktopOn, 3f));

            office.Computer.ToggleTypeMasterWindow();
            Assert.False(office.Shooter.canGetup);
            Assert.True(Engine.RunUntil(() => office.Shooter.renderTexture.activeSelf, 2f));
            Assert.True(office.Shooter.insideMiniGame);
            Assert.False(office.Shooter.computerCamera.activeSelf);
            Assert.Equal("TypingShooter", SceneManager.GetActiveScene().name);
            var audio = Object.FindObjectOfType<TypingShooterAudioManager>();
            Assert.Same(audio.menuStateClip, audio.audioSource.clip);
            Engine.Step();
            var render = Object.FindObjectOfType<AutoAddRenderTexture>();
            Assert.Same(render.renderTextureToAssign, render.gameCamera.targetTexture);

            states.OnPlay();
            Assert.Same(audio.playStateClip, audio.audioSource.clip);
            Assert.False(Cursor.visible);
            foreach (char c in "cof")
            {
                Engine.Type(c.ToString());
                Engine.Step();
            }
            Assert.Equal("fee", coffeeWord.GetComponent<InputSequence>().RemainingText);
            // After three seconds without manual keys the auto typer finishes the targeted word.
            Engine.Run(3.8f);
            Assert.False(coffeeWord.activeSelf);
            Assert.Matches(@"^[1-9]\d* WPM$", wpm.text);

            states.OnGameover();
            Assert.Same(audio.gameOverClip, audio.audioSource.clip);
            Engine.Tap(KeyCode.Escape);
            Assert.True(Engine.RunUntil(() => !office.Shooter.insideMiniGame, 2f));
            Assert.False(SceneManager.GetSceneByBuildIndex(9).isLoaded);
            Assert.Null(Object.FindObjectOfType<TypingShooterStatesManager>());
            Assert.True(office.Shooter.computerCamera.activeSelf);
            Assert.False(office.Computer.istypeMasterWindowOpen);
            Assert.True(office.Computer.isDesktopOn);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
