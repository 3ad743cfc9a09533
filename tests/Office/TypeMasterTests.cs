/*
 * Tests the TypeMaster typing test in a bare UI window. BuildWindow gives it an input field with
 * its two blocker components, the generated and timer texts, a new-test button and one start and
 * one end menu object. Return starts a round: it fills the generated text with 100 words, hides
 * the start menu and focuses the field. Key imitates a real key press so that both the key-state
 * checks and the typed character reach the field. One test plays a full 30-second round and reads
 * the results; the other checks what the field refuses or undoes.
 */
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Office
{
    public class TypeMasterTests : GameTest
    {
        TypeMasterManager typeMaster;
        TMP_InputField field;
        TMP_Text generated;

        /// <summary>The TypeMaster window: the typing field (with its blockers), the texts and the new-test button.</summary>
        void BuildWindow()
        {
            Engine.Build(() =>
            {
                SceneKit.Make<EventSystem>();
                // The field is a child of the manager's object; the generated and placeholder
                // texts are separate objects.
                typeMaster = SceneKit.Make<TypeMasterManager>("TypeMasterWindow");
                field = SceneKit.Make<TMP_InputField>("PlayerInput", typeMaster.transform);
                field.gameObject.AddComponent<TMPInputBlockMouseAndKeyboard>();
                var blocker = field.gameObject.AddComponent<CharacterBlocker>();
                blocker.inputField = field;
                field.textComponent = OfficeRig.Text("");
                generated = OfficeRig.Text("");
                var button = SceneKit.Make<Button>("NewTest");
                OfficeRig.Wire(typeMaster, ("playerInputField", field), ("playerInputText", field.textComponent),
                    ("playerPlaceholderText", OfficeRig.Text("Type here")), ("timerText", OfficeRig.Text("")), ("newTestButton", button),
                    ("generatedText", generated), ("startMenuItems", new[] { new GameObject("StartMenu") }),
                    ("endMenuItems", new[] { new GameObject("Results") }));
            });
            // One step so the new components start before the tests press anything.
            Engine.Step();
        }

        /// <summary>A key press as the keyboard gives it: the key goes down and its character is typed.</summary>
        static void Key(char c)
        {
            // Only space, backspace and lowercase letters are mapped: 'c' gives KeyCode.A + 2,
            // which is C.
            KeyCode key = c == ' ' ? KeyCode.Space : c == '\b' ? KeyCode.Backspace : KeyCode.A + (c - 'a');
            Engine.Press(key);
            Engine.Type(c.ToString());
            Engine.Step();
            Engine.Release(key);
            Engine.Run(0.6f);
        }

        [Fact]
        public void ThirtySecondRoundScoresTheKeysTypedAndShowsWrongLettersInRed()
        {
            BuildWindow();
            // The timer reads 30 before the round starts.
            Assert.Equal("30", Get<TMP_Text>(typeMaster, "timerText").text);
            Engine.Tap(KeyCode.Return);
            string text = generated.text;
            // Split on single spaces, so exactly 100 words means 99 separating spaces.
            Assert.Equal(100, text.Split(' ').Length);
            Assert.False(Get<GameObject[]>(typeMaster, "startMenuItems")[0].activeSelf);
            Assert.True(field.isFocused);

            for (int i = 0; i < 8; i++) Key(text[i]);
            Assert.Equal(text.Substring(0, 8), field.text);
            // Picks 'q', or 'z' where 'q' is the expected letter, so both keys are wrong. The last
            // wrong one shows as the expected character text[9] wrapped in a red color tag, not as
            // the typed key.
            Key(text[8] == 'q' ? 'z' : 'q');
            Key(text[9] == 'q' ? 'z' : 'q');
            Assert.EndsWith($"<color=#FF0000>{text[9]}</color>", field.text);

            // Steps of 0.05 seconds over 24 more seconds bring the timer to 00. The results appear
            // about a second later.
            Engine.Run(24f, 0.05f);
            Assert.Equal("00", Get<TMP_Text>(typeMaster, "timerText").text);
            Engine.Run(1.1f);
            var results = Get<GameObject[]>(typeMaster, "endMenuItems")[0];
            Assert.True(results.activeSelf);
            // Eight right and two wrong out of ten keys gives 8/2 and 80%.
            Assert.Equal("8/2", Get<TextMeshProUGUI>(typeMaster, "ratioText").text);
            // Accuracy is over the ten keys typed, not the whole paragraph.
            Assert.Equal("80%", Get<TextMeshProUGUI>(typeMaster, "accuracyText").text);
            int words = field.text.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Length;
            // With a 30-second round, the words-per-minute figure is twice the words in the field.
            // Empty entries from double spaces are dropped before counting.
            Assert.Equal((words * 2).ToString(), Get<TextMeshProUGUI>(typeMaster, "wpmText").text);
            // The field loses focus when the round ends.
            Assert.False(field.isFocused);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void TypingFieldDropsBlockedCharactersBackspaceAndCtrlShortcutsAndKeepsTheCaretAtTheEnd()
        {
            BuildWindow();
            Engine.Tap(KeyCode.Return);
            Key(generated.text[0]);
            // The digit 1 is pressed and typed like a letter but never reaches the field.
            Engine.Press(KeyCode.Alpha1);
            Engine.Type("1");
            Engine.Step();
            Engine.Release(KeyCode.Alpha1);
            Engine.Run(0.6f);
            Assert.Equal(generated.text.Substring(0, 1), field.text);
            Key('\b');
            Assert.Equal(generated.text.Substring(0, 1), field.text);
            // Backspace takes back the last letter scored, and its count.
            Key(generated.text[1]);
            Key('\b');
            Assert.Equal(generated.text.Substring(0, 1), field.text);
            Assert.Equal(1, typeMaster.correctCharCount);

            // With Ctrl held, V empties the clipboard and adds no scored character, so right plus
            // wrong stays at 1.
            GUIUtility.systemCopyBuffer = "pasted words";
            Engine.Press(KeyCode.LeftControl);
            Engine.Tap(KeyCode.V);
            Assert.Equal("", GUIUtility.systemCopyBuffer);
            Assert.Equal(1, typeMaster.correctCharCount + typeMaster.incorrectCharCount);
            Engine.Release(KeyCode.LeftControl);
            // After one step the caret is moved back from 0 to 1, the end of the one-letter text.
            field.caretPosition = 0;
            Engine.Step();
            Assert.Equal(1, field.caretPosition);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
