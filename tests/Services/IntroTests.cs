/*
 * Tests for scene intros and outros: the parking-lot intro sequence, the epilogue's timed yellow
 * texts ending in a scene load, and the controls hint that waits for the dialogue camera.
 * ParkingLotRig builds the parking-lot scene from the given intro strings, and the tests fetch its
 * UI pieces by name. Time is driven with Run and RunUntil. The limit passed to RunUntil acts as
 * the upper bound on how long each step may take.
 */
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Services
{
    public class IntroTests : GameTest
    {
        [Fact]
        public void ParkingLotIntroTypesEachTextThenFadesInFromBlack()
        {
            // The first intro string has 10 characters, which is the count checked once typing
            // ends.
            var scene = new ParkingLotRig(new[] { "Parking B2", "Friday 6 PM" });
            Image black = scene.Ui<Image>("fadeBlackImage");
            GameObject fadeCanvas = scene.Ui<GameObject>("fadeCanvas");
            Engine.Step();
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.True(fadeCanvas.activeSelf);
            // Only the first intro text is shown at the start.
            Assert.False(scene.introTexts[1].enabled);

            Engine.Run(0.3f);
            Assert.True(scene.introTexts[0].enabled);
            // 0.3 s in, typing has begun but not finished: between 1 and 9 of the 10 characters
            // are visible.
            Assert.InRange(scene.introTexts[0].maxVisibleCharacters, 1, 9);
            Engine.Run(2.5f);
            // By 2.8 s all 10 characters are visible.
            Assert.Equal(10, scene.introTexts[0].maxVisibleCharacters);

            Assert.True(Engine.RunUntil(() => scene.introTexts[1].enabled, 2f));
            Assert.False(scene.introTexts[0].enabled);
            // While the second text shows, the intro is not done and the phone stays locked.
            Assert.False(scene.game.introDone);
            Assert.False(scene.phone.allowPhone);

            // The last text, 1.5 s on the black screen, then the black image fades out over 1.5 s.
            Assert.True(Engine.RunUntil(() => scene.game.introDone, 6f));
            Assert.True(scene.phone.allowPhone);
            Assert.True(scene.player.firstPersonController.enabled);
            // The intro counts as done while the black image is still fully opaque; the fade comes
            // after.
            Assert.Equal(1f, black.color.a);
            Engine.Run(0.75f);
            // 0.75 s into the 1.5 s fade, alpha is expected between 0.1 and 0.5.
            Assert.InRange(black.color.a, 0.1f, 0.5f);
            Engine.Run(0.85f);
            // 1.6 s after the intro ends, the image is transparent and its canvas is off.
            Assert.Equal(0f, black.color.a);
            Assert.False(fadeCanvas.activeSelf);
            Assert.Equal(-10f, ServiceKit.Level("AmbienceVolume"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EpilogueShowsYellowTextsEvery30SecondsAnyKeySkipsThenLoadsTheNextScene()
        {
            Scenes.Install();
            EpilogueUIManager epilogue = null;
            YellowIntroManager yellow = null;
            var texts = new YellowTextInstance[3];
            // The InputManager is made outside Build and handed to the yellow text manager through
            // Set.
            var input = SceneKit.Make<InputManager>();
            Engine.Build(() =>
            {
                yellow = SceneKit.Make<YellowIntroManager>("YellowTexts");
                for (int i = 0; i < texts.Length; i++)
                {
                    var text = new GameObject("Yellow" + i, typeof(RectTransform)).AddComponent<TMPro.TextMeshProUGUI>();
                    texts[i] = text.gameObject.AddComponent<YellowTextInstance>();
                }
                // Only the third text has clearText, so showing it hides the two before it.
                texts[2].clearText = true;
                Set(yellow, "introTexts", texts);
                Set(yellow, "inputManager", input);
                // The yellow manager starts inactive; StartEpilogue is what turns it on.
                yellow.gameObject.SetActive(false);
                epilogue = SceneKit.Make<EpilogueUIManager>();
                Set(epilogue, "yellowIntroManager", yellow);
                Set(epilogue, "sceneToLoadAfterIntroIsDone", "CreditsScene");
            });
            Engine.Step();
            epilogue.StartEpilogue();
            Engine.Step();
            Assert.Equal(new[] { true, false, false }, Shown());
            // At 29.9 s only the first text shows; at 30.1 s the second has appeared, so texts
            // come every 30 s.
            Engine.Run(29.9f);
            Assert.Equal(new[] { true, false, false }, Shown());
            Engine.Run(0.2f);
            Assert.Equal(new[] { true, true, false }, Shown());

            // Return stands in for any key and skips straight to the next text.
            Engine.Tap(KeyCode.Return);
            Engine.Step();
            // The third text clears the two before it.
            Assert.Equal(new[] { false, false, true }, Shown());
            // The yellow manager turns itself off between 2.9 and 3.1 s after the last text
            // appears.
            Engine.Run(2.9f);
            Assert.True(yellow.gameObject.activeSelf);
            Engine.Run(0.2f);
            Assert.False(yellow.gameObject.activeSelf);
            // Within 3.5 s more, the loading screen is active and NextScene holds the scene named
            // in sceneToLoadAfterIntroIsDone.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 3.5f));
            Assert.Equal("CreditsScene", PlayerPrefs.GetString("NextScene"));
            Assert.Empty(Engine.Exceptions);

            // Reads each yellow text's enabled flag in array order.
            bool[] Shown() => System.Array.ConvertAll(texts, t => t.GetComponent<TMPro.TMP_Text>().enabled);
        }

        [Fact]
        public void ClearedControlsHintComesBackOnlyAfterTheDialogueCameraTurnsOff()
        {
            // No intro texts, so the rig only supplies the UI manager and its hint.
            var scene = new ParkingLotRig(new string[0]);
            var hint = scene.Ui<TMPro.TMP_Text>("controlsText");
            Engine.Step();
            scene.ui.ShowControlsText("Esc: phone");
            scene.ui.StoreControlsText();
            scene.ui.dialogCam.SetActive(true);
            // Clearing while the dialogue camera is active must not be undone while it stays on,
            // which 0.5 s checks.
            scene.ui.ClearControlsText();
            Engine.Run(0.5f);
            Assert.Equal("", hint.text);
            scene.ui.dialogCam.SetActive(false);
            Engine.Step();
            // One frame after the camera goes off, the stored hint is back.
            Assert.Equal("Esc: phone", hint.text);

            // After ClearAndWipeLoadText, a clear is expected to leave the hint empty.
            scene.ui.ClearAndWipeLoadText();
            scene.ui.ClearControlsText();
            Assert.Equal("", hint.text);
        }
    }
}
