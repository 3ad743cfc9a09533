/*
 * Tests the end of hide and seek. Sink and MikeAfter place the host at the bathroom sink and Mike
 * by the main door, lay out their waypoints and register both on the game manager. Each test then
 * fires, by hand, the animation events, triggers and talk endings the scene would fire. It checks
 * their states, the sounds played, the dialogue index and the final change to the loading screen.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.CabinNight
{
    public class AfterHidingTests : GameTest
    {
        /// <summary>
        /// The host stands four units ahead of the origin with half-second hammer and huh clips and
        /// one angry material; his leaving and main-road waypoints both lie along x = 3.
        /// </summary>
        static HostFixingSink Sink(Night n)
        {
            var host = n.Walker<HostFixingSink>(new Vector3(0f, 0f, 4f));
            host.hammerHitClips = new[] { Engine.CreateAsset<AudioClip>("hammer", 0.5f) };
            host.huhClips = new[] { Engine.CreateAsset<AudioClip>("huh", 0.5f) };
            host.angryMaterials = new[] { Engine.CreateAsset<Material>("angry") };
            host.waypointLeaving = Night.Point(3f, 4f);
            host.waypointMainRoad = Night.Point(3f, 10f);
            n.game.hostFixingSink = host;
            return host;
        }

        /// <summary>
        /// Mike starts three units to the left; his main-door and make-space waypoints are both
        /// near that spot.
        /// </summary>
        static MikeAfterHiding MikeAfter(Night n)
        {
            var mike = n.Walker<MikeAfterHiding>(new Vector3(-3f, 0f, 0f));
            mike.waypointMainDoor = Night.Point(-3f, 2f);
            mike.waypointMakeSpaceForHost = Night.Point(-2f, 0f);
            n.game.mikeAfterHiding = mike;
            return mike;
        }

        [Fact]
        public void TheHostFoundAtTheSinkTalksThenLeavesAndMikeHeadsForTheFrontDoorToEndTheDay()
        {
            // Installs the scene list, so the end-of-day change to the loading screen can be
            // checked.
            global::Player.Scenes.Install();
            HostFixingSink host = null;
            MikeAfterHiding mike = null;
            // The setup callback stores host and mike, so the test body can use them after the
            // build.
            var n = Night.Build(false, s => { host = Sink(s); mike = MikeAfter(s); });
            Engine.Step();

            host.PlayHammerHit(); // the hammering clip's animation event
            Assert.Contains(Engine.Played, p => p.source == host.hammerHitAS);

            host.FoundByPlayer(); // the bathroom doorway trigger
            // Runs 0.6 seconds of game time before checking the talking state, the huh sound and
            // that player movement is off.
            Engine.Run(0.6f);
            Assert.Equal(HostFixingSink.State.TalkingToPlayer, host.state);
            Assert.Contains(Engine.Played, p => p.source == host.huhAS);
            Assert.False(n.player.firstPersonController.enabled);

            Rigs.Click(n.player, host.gameObject);
            Assert.Equal("Hide n Seek", PackageHost.Conversation);
            Assert.Equal(18, DialogueLua.GetVariable("HideSeekConvoIndex").asInt);
            host.SetAngryMaterial(); // the talk's sequence
            Assert.Same(host.angryMaterials[0], host.meshRenderer.sharedMaterials[0]);

            // The talk ends with the host going down; at the stairs he heads for the road and Mike
            // for the front door, which ends the day.
            PackageHost.EndConversation();
            host.GoDownstairs();
            // Each RunUntil gives its condition up to ten seconds; the Assert.True fails if the
            // condition hasn't become true by then.
            Assert.True(Engine.RunUntil(() => mike.state == MikeAfterHiding.State.GoToFrontDoor, 10f));
            Assert.Equal(HostFixingSink.State.GoToMainRoad, host.state);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 10f));
            // NextScene in PlayerPrefs names the scene to load after the loading screen; here it
            // is the dark cabin.
            Assert.Equal("CabinSceneDark", PlayerPrefs.GetString("NextScene"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MikeTalksAsHeRunsUpAfterTheHidingAndAgainWhileHeFollowsTheHost()
        {
            MikeAfterHiding mike = null;
            var n = Night.Build(false, s =>
            {
                Sink(s);
                mike = MikeAfter(s);
                // A post-meal Mike is registered on the manager but kept inactive, so only
                // MikeAfterHiding moves in this test.
                s.game.mikePostEating = Night.Make<MikePostEating>();
                s.game.mikePostEating.gameObject.SetActive(false);
            });
            Engine.Step();
            mike.RunToPlayer(); // the trigger after the hiding
            // Mike's run-up talk sets the index to 17; clicking him later while he follows the
            // host moves it to 19.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 3f));
            Assert.Equal(17, DialogueLua.GetVariable("HideSeekConvoIndex").asInt);

            PackageHost.EndConversation();
            n.game.ConvoOverPostEating(); // the end of a "Hide n Seek" talk
            mike.MakeSpaceForHost(); // and its sequence
            Assert.True(Engine.RunUntil(() => mike.followingHost && mike.state == MikeAfterHiding.State.GotToHost, 5f));
            Rigs.Click(n.player, mike.gameObject);
            Assert.Equal(19, DialogueLua.GetVariable("HideSeekConvoIndex").asInt);
            Assert.Equal(MikeAfterHiding.State.Talking, mike.state);

            // When the talk ends, Mike's head turns back from the player to the host.
            PackageHost.EndConversation();
            n.game.ConvoOverPostEating();
            Engine.Run(0.6f);
            Assert.Equal(0f, Get<UnityEngine.Animations.Rigging.Rig>(mike, "headRig").weight);
            Assert.Equal(1f, Get<UnityEngine.Animations.Rigging.Rig>(mike, "headRigHost").weight);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
