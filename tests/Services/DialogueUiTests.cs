/*
 * Tests for dialogue presentation: the UI manager's NPC-name and canvas switches, the follower
 * that sizes a text box to the name heading, the rich-tag wrapper for subtitle lines, and the
 * per-glyph text effects. The first test calls the manager's methods in the order a conversation
 * would. It steps a frame before reading any layout value, because heights are only checked after
 * a frame. The other tests build bare TextMeshProUGUI objects and compare their text or mesh
 * vertices after a short Run.
 */
using PixelCrushers.DialogueSystem;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Services
{
    public class DialogueUiTests : GameTest
    {
        [Fact]
        public void OfficeDialogueShowsMikesNameInTheYellowCanvasWithItsBoxHeight()
        {
            OfficeLayoutUIManager ui = null;
            DialogueNPCName npcName = null;
            NameHeightUpdate height = null;
            Engine.Build(() =>
            {
                ui = SceneKit.Make<OfficeLayoutUIManager>("UIManager");
                var manager = SceneKit.Make<PixelCrushers.DialogueSystem.Wrappers.DialogueSystemController>("Dialogue Manager");
                Set(ui, "dialogueManager", manager);
                npcName = SceneKit.Make<DialogueNPCName>("NPC Name", manager.transform);
                // The heading is a TextMeshProUGUI on its own RectTransform object, and the height
                // follower below is pointed at this same text.
                npcName.textNPC = new GameObject("Name", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                npcName.textNPC.fontSize = 38f;
                // The name object starts inactive, so only EnableNPCText can account for it being
                // active later.
                npcName.gameObject.SetActive(false);
                height = SceneKit.Make<NameHeightUpdate>("NPC Text");
                height.headingText = npcName.textNPC;
            });
            // One Step first lets every component start before the manager's methods are called.
            Engine.Step();

            // The office's conversations (janitor, coworker) call these.
            ui.EnableNPCText();
            ui.SetNPCTextMike();
            ui.SetYellowDialogueCanvas();
            Engine.Step();
            Assert.True(npcName.gameObject.activeSelf);
            Assert.Equal("MIKE", npcName.textNPC.text);
            // Both objects are private fields read through Get, and the check is that the
            // controller's current dialogue UI is the yellow one.
            Assert.Same(Get<StandardDialogueUI>(ui, "yellowDialogueUI"), Get<DialogueSystemController>(ui, "dialogueSystemController").dialogueUI);
            // A one-line heading at font size 38 is expected to give the box a preferred height of
            // 42.
            Assert.Equal(42f, height.npcText.preferredHeight);

            // Growing the font and adding a second line should roughly double the height, 42 to
            // 83, once a frame has passed.
            npcName.textNPC.fontSize = 39f;
            npcName.textNPC.text = "MIKE\nCOWORKER";
            Engine.Step();
            Assert.Equal(83f, height.npcText.preferredHeight);
            // The canvas switch and the hide are checked with no Step between, so both are
            // expected to take effect at once.
            ui.SetGreenDialogueCanvas();
            ui.DisableNPCText();
            Assert.Same(Get<StandardDialogueUI>(ui, "greenDialogueUI"), Get<DialogueSystemController>(ui, "dialogueSystemController").dialogueUI);
            Assert.False(npcName.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RichTagsWrapTheDialogueLineOnce()
        {
            TextMeshProUGUI line = null;
            Engine.Build(() =>
            {
                line = new GameObject("Subtitle Line", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                line.gameObject.AddComponent<AddRichTags>();
            });
            line.text = "Hey buddy";
            // 0.2 s spans many frames and mesh rebuilds, so a wrapper that added its tags again on
            // each rebuild would show them more than once.
            Engine.Run(0.2f);
            // The tags are not added again on every mesh rebuild.
            Assert.Equal("<font=dogicapixelbold SDF><mark=#00000090>Hey buddy</mark>", line.text);
            // A new line of text replaces the old one and must be wrapped in the same tags, once.
            line.text = "Next";
            Engine.Run(0.2f);
            Assert.Equal("<font=dogicapixelbold SDF><mark=#00000090>Next</mark>", line.text);
        }

        [Fact]
        public void WhisperWavesAndScreamJittersTheGlyphsButSpacesStay()
        {
            TextMeshProUGUI line = null;
            DialogTextEffect effect = null;
            Engine.Build(() =>
            {
                line = new GameObject("Line", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                // With four vertices per character quad, index 0 belongs to 'a' and index 4 to the
                // space after it.
                line.text = "a b";
                effect = line.gameObject.AddComponent<DialogTextEffect>();
                Set(effect, "textComponent", line);
            });
            Engine.Run(0.3f);
            // Clone keeps the settled, effect-free vertex positions as a separate baseline.
            Vector3[] plain = (Vector3[])line.textInfo.meshInfo[0].vertices.Clone();
            foreach (TextEffectType type in new[] { TextEffectType.Whisper, TextEffectType.Scream })
            {
                effect.CurrentEffectType = type;
                Engine.Step();
                // The rendered mesh's vertices are read, so this checks what was actually pushed
                // to the mesh.
                Vector3[] moved = line.textInfo.meshInfo[0].mesh.vertices;
                Assert.NotEqual(plain[0].y, moved[0].y);
                Assert.Equal(plain[4], moved[4]); // the space
                // Whisper is expected to move glyphs only vertically; Scream may also shift them
                // sideways.
                if (type == TextEffectType.Whisper) Assert.Equal(plain[0].x, moved[0].x);
                // Both effects must keep the vertical shift within 1.5 units.
                Assert.InRange(Mathf.Abs(moved[0].y - plain[0].y), 0f, 1.5f);
            }
        }
    }
}
