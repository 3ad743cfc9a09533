/*
 * Tests the basketball hoop. BuildHoop makes a subtitle with its manager, a Steam achievement
 * holder, the ball, the hoop, and two trigger zones that pass the ball's entry and exit to the
 * hoop's first- and second-trigger setters. Through moves the ball across the zones in a chosen
 * order, so the test can tell a basket (rim, then net) from a ball rising through net then rim.
 * Engine.Played and the KOBE achievement show the result.
 */
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.CabinGames
{
    public class HoopsTests : GameTest
    {
        BasketBall ball;
        BasketballController hoop;
        GameObject rim, net;
        TMP_Text subtitle;

        /// <summary>The ball, and the hoop's two trigger zones (rim above, net below) wired to the hoop as the scene's events are.</summary>
        void BuildHoop()
        {
            Engine.Build(() =>
            {
                subtitle = new GameObject("Subtitle").AddComponent<TextMeshProUGUI>();
                SceneKit.Fill(subtitle.gameObject.AddComponent<SubTextManager>());
                new GameObject("Steam").AddComponent<steamAch>();
                ball = CabinRig.Sounding(SceneKit.Make<BasketBall>("Basketball"));
                ball.gameObject.AddComponent<SphereCollider>();
                hoop = CabinRig.Sounding(SceneKit.Make<BasketballController>("Hoop"));
                rim = Zone("RimTrigger", hoop.SetFirstTriggerEntered);
                net = Zone("NetTrigger", hoop.SetSecondTriggerEntered);
            });
            // The Steam client starts once the scene exists, and one step follows before any test
            // input.
            Steamworks.SteamClient.Init(0);
            Engine.Step();
        }

        /// <summary>
        /// The zone is given the ball as the object it waits for. Entering sets the hoop's flag
        /// true and leaving sets it false.
        /// </summary>
        GameObject Zone(string name, UnityAction<bool> set)
        {
            var zone = new GameObject(name, typeof(BoxCollider)).AddComponent<TriggerEventInvoker>();
            zone.enterGameObject = ball.gameObject;
            zone.onTriggerEnterEvent = new UnityEvent();
            zone.onTriggerEnterEvent.AddListener(() => set(true));
            zone.onTriggerExitEvent = new UnityEvent();
            zone.onTriggerExitEvent.AddListener(() => set(false));
            return zone.gameObject;
        }

        /// <summary>
        /// Enters every zone in the given order, then exits them in that same order: Through(rim,
        /// net) is rim in, net in, rim out, net out.
        /// </summary>
        void Through(params GameObject[] zones)
        {
            foreach (GameObject zone in zones) Engine.Trigger(zone, ball.GetComponent<Collider>());
            foreach (GameObject zone in zones) Engine.Trigger(zone, ball.GetComponent<Collider>(), "Exit");
        }

        [Fact]
        public void AHardBounceSoundsAndABallThroughRimThenNetScoresWithASubtitleAndKobe()
        {
            BuildHoop();
            Collider floor = new GameObject("Floor", typeof(BoxCollider)).GetComponent<Collider>();
            // Two floor hits, with upward speeds of 0.8 and 3, must produce only one sound.
            Engine.Collide(ball.gameObject, new Collision(floor, Vector3.up * 0.8f));
            Engine.Collide(ball.gameObject, new Collision(floor, Vector3.up * 3f));
            Assert.Single(Engine.Played);
            Through(net, rim); // upwards through the hoop: no basket
            Assert.Single(Engine.Played);
            // The achievement is still locked after the upward pass; only rim then net unlocks it.
            Assert.False(new Steamworks.Data.Achievement(steamAch.KOBE).State);
            Through(rim, net);
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(hoop, "winSound"));
            Assert.Contains(subtitle.text, new[] { "BasketballSub2", "BasketballSub3" });
            Assert.True(subtitle.enabled);
            Assert.True(new Steamworks.Data.Achievement(steamAch.KOBE).State);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
