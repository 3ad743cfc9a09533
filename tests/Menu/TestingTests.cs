/*
 * Checks behaviour gated by the global testing switch and a set of debug helper components.
 * Hotkeys, test checklist flags, start points and intro skipping take effect only when the shared
 * testing asset has test cases enabled. The fly camera, light and sound toggles, object switcher,
 * dropdown, text animation and particle hit logging are checked against their inputs. The asset
 * loaded from Resources outlives each test, so TestingOn turns it on and Dispose turns it back off
 * after every test. BuildEmptyScene builds an intro UI with its canvases hidden, so a test can see
 * whether the game manager shows them.
 */
using System;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Menu
{
    public class TestingTests : GameTest, IDisposable
    {
        public TestingTests() => Scenes.Install();

        // The global testing asset that ChecklistAccess loads from Resources (loaded assets live for the process).
        static GlobalTestingChecklist TestingAsset => Resources.Load<GlobalTestingChecklist>("GlobalTestingChecklist");

        /// <summary>
        /// Sets the shared flag and confirms that ChecklistAccess reads it, so a mismatch fails
        /// here rather than in a later assertion.
        /// </summary>
        static void TestingOn()
        {
            TestingAsset.EnableTestCases = true;
            Assert.True(ChecklistAccess.IsGlobalTestingEnabled());
        }

        /// <summary>
        /// xUnit disposes the test instance after each test, so the flag is reset even when an
        /// assertion fails partway through.
        /// </summary>
        public void Dispose() => TestingAsset.EnableTestCases = false;

        [Fact]
        public void TestingHotkeysTripleTimeReloadAndJumpBetweenScenes()
        {
            TestingOn();
            Engine.StartScene("MainMenu");
            Engine.Step();
            // Holding LeftAlt triples the time scale, and releasing it must restore normal speed
            // on the next frame.
            Engine.Press(KeyCode.LeftAlt);
            Engine.Step();
            Assert.Equal(3f, Time.timeScale);
            Engine.Release(KeyCode.LeftAlt);
            Engine.Step();
            Assert.Equal(1f, Time.timeScale);

            // The menu is captured before the reload so that its destruction shows the scene was
            // really reloaded and not left in place.
            var menu = UnityEngine.Object.FindObjectOfType<UIManagerMainMenu>();
            Engine.Press(KeyCode.LeftShift);
            Engine.Tap(KeyCode.R);
            Assert.True(menu == null);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            // LeftShift is still held from the reload, so the 2 key jumps straight to the office.
            Engine.Tap(KeyCode.Alpha2);
            Assert.Equal("OfficeLayout", SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WithTestingOffTheTestFlagsAreClearedAndTheHotkeysIdle()
        {
            // The checklist flags are set during the build, but with testing off they must read
            // false once the build is done. The hotkeys that worked in the previous test must then
            // do nothing.
            MainMenuChecklist checklist = null;
            Engine.StartScene("MainMenu");
            Engine.Build(() =>
            {
                checklist = SceneKit.Make<MainMenuChecklist>("SavedTestPanel");
                Set(checklist, "disableIntro", true);
                checklist.MikeLosesJenga = true;
            });
            Assert.False(checklist.DisableIntro());
            Assert.False(checklist.MikeLosesJenga);
            Engine.Press(KeyCode.LeftAlt);
            Engine.Press(KeyCode.LeftShift);
            Engine.Tap(KeyCode.Alpha2);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AStartPointIsAppliedOnlyWithTestingOn()
        {
            PizzeriaChecklist checklist = null;
            AudioSource music = null;
            Engine.Build(() =>
            {
                // The jukebox has an inside volume of 1 and an outside volume of 0.2, so its
                // volume shows which start point was applied.
                var handler = SceneKit.Make<IndoorAudioHandler>();
                music = SceneKit.Make<AudioSource>("JukeBox");
                handler.audioDataList = new System.Collections.Generic.List<AudioData> { new AudioData { audioSource = music, insideVolume = 1f, outsideVolume = 0.2f } };
                checklist = SceneKit.Make<PizzeriaChecklist>();
                Set(checklist, "indoorAudioHandler", handler);
            });
            checklist.TestingReset(); // PizzeriaGameManager's start calls it
            Engine.Run(1f);
            // Without testing, the reset leaves the jukebox at full volume after a second.
            Assert.Equal(1f, music.volume);
            TestingOn();
            checklist.TestingReset();
            Engine.Run(1f);
            // With testing on, the same reset ends with the jukebox at its outside volume of 0.2,
            // compared to three decimal places.
            Assert.Equal(0.2f, music.volume, 3);
        }

        [Fact]
        public void DebugKeysDriveTheirTools()
        {
            DirectorCamera.DirectorCamera fly = null;
            Light lamp = null;
            AudioSource speaker = null;
            var props = new GameObject[3];
            Engine.Build(() =>
            {
                fly = new GameObject("DirectorCamera").AddComponent<DirectorCamera.DirectorCamera>();
                lamp = new GameObject("Lamp").AddComponent<Light>();
                lamp.gameObject.AddComponent<EnableLights>();
                speaker = new GameObject("Speaker").AddComponent<AudioSource>();
                speaker.gameObject.AddComponent<EnableSound>();
                var switcher = new GameObject("Switcher").AddComponent<GameobjectSwitcher>();
                for (int i = 0; i < props.Length; i++) switcher.gameObjectsList.Add(props[i] = new GameObject("Prop" + i));
                new GameObject("TestSounds").AddComponent<TestSounds>();
            });
            Engine.Step();

            // One frame of full forward input must move the camera exactly 2/60 along z.
            Engine.SetAxis("Vertical", 1f);
            Engine.Step();
            Engine.SetAxis("Vertical", 0f);
            Assert.Equal(2f / 60f, fly.transform.position.z, 4);
            // Shift+E moves the camera up 4/60, twice the forward step, and the same combination
            // starts the roadtrip conversation recorded by PackageHost.
            Engine.Press(KeyCode.LeftShift);
            Engine.Tap(KeyCode.E);
            Engine.Release(KeyCode.LeftShift);
            Assert.Equal(4f / 60f, fly.transform.position.y, 4);
            Assert.Equal("Mike Roadtrip Conversation", PackageHost.ConversationsStarted[0]);
            // A scroll value of 30 pushes the speed past its limit, so it must end equal to
            // maxMoveSpeed.
            Engine.SetAxis("Mouse ScrollWheel", 30f);
            Engine.Step();
            Assert.Equal(fly.maxMoveSpeed, fly.moveSpeed);

            // P turns off both the light and the audio source that carry the EnableLights and
            // EnableSound helpers.
            Engine.Tap(KeyCode.P);
            Assert.False(lamp.enabled);
            Assert.False(speaker.enabled);

            // Keypad6 moves the switcher from prop 0 to prop 1. Two Keypad4 presses then go 1 to 0
            // and wrap round to prop 2, the last one.
            Engine.Tap(KeyCode.Keypad6);
            Assert.Equal(new[] { false, true, false }, Array.ConvertAll(props, p => p.activeSelf));
            Engine.Tap(KeyCode.Keypad4);
            Engine.Tap(KeyCode.Keypad4);
            Assert.Equal(new[] { false, false, true }, Array.ConvertAll(props, p => p.activeSelf));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void DebugDropdownTextAnimationAndParticleHits()
        {
            GameObjectDropdown picker = null;
            TextMeshProUGUI title = null;
            GameObject wall = null, zone = null, emitter = null;
            // The props are created outside the build so that their active state can be checked
            // after the dropdown picks one.
            var props = new System.Collections.Generic.List<GameObject> { new GameObject("Chair"), new GameObject("Table") };
            Engine.Build(() =>
            {
                picker = SceneKit.Make<GameObjectDropdown>();
                picker.gameObjects = new GameObjectList { objects = props };
                title = SceneKit.Make<TextMeshProUGUI>("Reloaded");
                title.gameObject.AddComponent<ReloadedTextAnimate>();
                emitter = new GameObject("Sparks", typeof(ParticleCollisionChecker));
                (wall = new GameObject("Wall")).AddComponent<BoxCollider>();
                (zone = new GameObject("Zone")).AddComponent<BoxCollider>().isTrigger = true;
            });
            Engine.Step();
            // The dropdown options are filled from the object names, in list order.
            Assert.Equal(new[] { "Chair", "Table" }, picker.dropdown.options.ConvertAll(o => o.text));
            picker.dropdown.value = 1; // the player picks "Table"
            // Choosing an option activates that object and deactivates the others.
            Assert.True(props[1].activeSelf);
            Assert.False(props[0].activeSelf);

            // The spacing is animated over time: it must change within one second and stay between
            // 50 and 70.
            float first = title.characterSpacing;
            Engine.Run(1f);
            Assert.NotEqual(first, title.characterSpacing);
            Assert.InRange(title.characterSpacing, 50f, 70f);

            emitter.SendMessage("OnParticleCollision", wall); // the particle system's collision message
            emitter.SendMessage("OnParticleCollision", zone);
            // Only the solid collider is logged, and the trigger zone's name must not appear.
            Assert.Contains("Wall", Engine.Log);
            Assert.DoesNotContain("Zone", Engine.Log);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Builds a minimal empty scene whose intro canvas, fade canvas and black image all start
        /// inactive, so after one step their state shows whether the game manager started the
        /// intro. disableIntro is set on an office checklist panel in the same scene.
        /// </summary>
        static EmptySceneUIManager BuildEmptyScene(bool disableIntro)
        {
            EmptySceneUIManager ui = null;
            Engine.Build(() =>
            {
                var panel = SceneKit.Make<OfficeLayoutChecklist>();
                panel.DisableIntro = disableIntro;
                ui = SceneKit.Make<EmptySceneUIManager>();
                Get<GameObject>(ui, "introCanvas").SetActive(false);
                Get<GameObject>(ui, "fadeCanvas").SetActive(false);
                Get<UnityEngine.UI.Image>(ui, "fadeBlackImage").gameObject.SetActive(false);
                SceneKit.Make<EmptySceneGamaManager>().uiManager = ui;
            });
            Engine.Step();
            return ui;
        }

        [Fact]
        public void EmptySceneShowsItsIntro()
        {
            // With testing off, the intro is shown even though the panel asks for it to be
            // disabled.
            var ui = BuildEmptyScene(true);
            Assert.True(Get<GameObject>(ui, "introCanvas").activeSelf);
            Assert.True(Get<GameObject>(ui, "fadeCanvas").activeSelf);
            Assert.True(Get<UnityEngine.UI.Image>(ui, "fadeBlackImage").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheTestPanelSkipsTheEmptySceneIntroOnlyWithTestingOn()
        {
            TestingOn();
            // With testing on, the same setting keeps both canvases hidden.
            var ui = BuildEmptyScene(true);
            Assert.False(Get<GameObject>(ui, "introCanvas").activeSelf);
            Assert.False(Get<GameObject>(ui, "fadeCanvas").activeSelf);
        }
    }
}
