/*
 * Checks SubTextManager and the triggers that feed it. Scene builds the subtitle line and a player
 * collider, plus whatever each test adds. Shown counts a line as visible only when both the text
 * and its background shadow are enabled. The tests cover a timed localized trigger line, timer
 * restart and hiding, zone re-entry, a repeating timer held off by Mike's conversation, and a
 * key-or-timer intro chain.
 */
using Player;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class SubtitleTests : GameTest
    {
        SubTextManager subtitles;
        GameObject player;

        /// <summary>
        /// The optional callback runs in the same build, after subtitles and player exist, so the
        /// triggers it adds can point at the player.
        /// </summary>
        void Scene(System.Action more = null) => Engine.Build(() =>
        {
            subtitles = ServiceKit.Subtitles();
            player = new GameObject("Player", typeof(CapsuleCollider));
            more?.Invoke();
        });

        TMP_Text Line => subtitles.GetComponent<TMP_Text>();
        bool Shown => Line.enabled && Get<UnityEngine.UI.Image>(subtitles, "backgroundShadow").enabled;

        [Fact]
        public void TriggerShowsTheLocalizedLineForItsTimeAndOnlyOnce()
        {
            // Registers the text under table ep5_subs and key FindMike, so the trigger's subKey
            // resolves to it.
            Engine.AddLocalizedString("ep5_subs", "FindMike", "Find Mike in the garage");
            OnTriggerSub trigger = null;
            Scene(() =>
            {
                trigger = new GameObject("SubTrigger", typeof(BoxCollider)).AddComponent<OnTriggerSub>();
                trigger.enterGameObject = player;
                trigger.subKey = "FindMike";
                trigger.subTime = 3f;
                trigger.onlyOnce = true;
            });
            Engine.Step();
            Assert.False(Shown);

            Engine.Trigger(trigger.gameObject, player.GetComponent<Collider>());
            Assert.Equal("Find Mike in the garage", Line.text);
            // With subTime 3, the line is still shown at 2.9 s and hidden by 3.1 s.
            Engine.Run(2.9f);
            Assert.True(Shown);
            Engine.Run(0.2f);
            Assert.False(Shown);
            // onlyOnce: walking through again shows nothing.
            Engine.Trigger(trigger.gameObject, player.GetComponent<Collider>());
            Assert.False(Shown);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ANewLineRestartsTheTimerAndHideClearsAtOnce()
        {
            Scene();
            Engine.Step();
            subtitles.ShowSubText("first", 2f);
            Engine.Run(1.5f);
            // The second line at 1.5 s restarts the 2 s timer: it is still shown at 3 s, when the
            // first would have ended, and hidden at 3.6 s.
            subtitles.ShowSubText("second", 2f);
            Engine.Run(1.5f);
            Assert.True(Shown);
            Engine.Run(0.6f);
            Assert.False(Shown);
            // Hiding takes effect at once and empties the text, even when the line was shown with
            // the default duration.
            subtitles.ShowSubText("third");
            subtitles.HideSubText();
            Assert.False(Shown);
            Assert.Equal("", Line.text);
        }

        [Fact]
        public void ZoneTriggersShowAgainAfterLeavingUnlessOnlyOnce()
        {
            OutOfPlayZonePizzeria zone = null;
            OnTriggerDisplaySub once = null;
            Scene(() =>
            {
                zone = new GameObject("Zone", typeof(BoxCollider)).AddComponent<OutOfPlayZonePizzeria>();
                zone.enterGameObject = player;
                once = new GameObject("Once", typeof(BoxCollider)).AddComponent<OnTriggerDisplaySub>();
                once.enterGameObject = player;
                once.onlyOnce = true;
            });
            Engine.Step();
            var body = player.GetComponent<Collider>();
            // Both triggers show the OutOfZonePizzeria key. After leaving and re-entering, only
            // the zone shows it again; the onlyOnce trigger stays silent.
            foreach (GameObject trigger in new[] { zone.gameObject, once.gameObject })
            {
                Engine.Trigger(trigger, body);
                Assert.Equal("OutOfZonePizzeria", Line.text);
                subtitles.HideSubText();
                Engine.Trigger(trigger, body, "Exit");
                Engine.Trigger(trigger, body);
                Assert.Equal(trigger == zone.gameObject, Shown);
            }
        }

        [Fact]
        public void TimerSubRepeatsButIsSkippedWhileMikeTalks()
        {
            MikeInCar mike = null;
            Scene(() =>
            {
                mike = SceneKit.Make<MikeInCar>();
                var timer = new GameObject("Timer").AddComponent<OnTimerDisplaySub>();
                Set(timer, "seconds", 2f);
                Set(timer, "onlyOnce", false);
                Set(timer, "mikeInCar", mike);
            });
            // The first 2 s pass while Mike talks and nothing shows; the next 2 s with him quiet
            // are expected to show TripSnowStarted.
            mike.mikeinConversation = true;
            Engine.Run(2.1f);
            Assert.False(Shown);
            mike.mikeinConversation = false;
            Engine.Run(2f);
            Assert.Equal("TripSnowStarted", Line.text);
        }

        [Fact]
        public void IntroChainAdvancesOnKeyReleaseOrTimerAndHidesTaggedTextsAtTheEnd()
        {
            introSubChain first = null, second = null;
            Scene(() =>
            {
                // The second link is built first so the first can take its object as nextText.
                second = Link("Second", null);
                first = Link("First", second.gameObject);
            });
            Engine.Step();
            first.ShowText();
            // Holding Space does not advance the chain; the release does, and then shows the
            // second link while the first stays visible.
            Engine.Press(KeyCode.Space);
            Engine.Run(0.5f);
            Assert.False(Shown(second));
            Engine.Release(KeyCode.Space);
            Engine.Step();
            Assert.True(Shown(first) && Shown(second));
            Engine.Run(3.1f); // the last link times out: every IntroSubText is hidden
            Assert.False(Shown(first) || Shown(second));
            Assert.Empty(Engine.Exceptions);

            static bool Shown(introSubChain link) => link.GetComponent<TextMeshProUGUI>().enabled;
            introSubChain Link(string name, GameObject next)
            {
                var text = new GameObject(name, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                // The tag marks the texts the chain hides when it ends.
                text.tag = "IntroSubText";
                var link = text.gameObject.AddComponent<introSubChain>();
                // Each link advances on its own after 3 s unless a key release comes first.
                link.autoNextTime = 3f;
                Set(link, "nextText", next);
                return link;
            }
        }
    }
}
