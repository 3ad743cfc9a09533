/*
 * Follows the host through the day: leaving the window when seen, the upstairs jumpscare and the
 * talk after it, tour stops where he waits for a lagging player, and the basement light. Point
 * moves a waypoint the host already holds to a known spot on the ground. Played tells whether a
 * source has played at any time in the run. Talks are read from PackageHost.Conversation and from
 * the Dialogue System's Lua variables.
 */
using PixelCrushers.DialogueSystem;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.CabinDay
{
    public class HostTests : CabinTest
    {
        /// <summary>
        /// Reads the Transform in the named field and moves it to (x, 0, z). The owner keeps the
        /// same object, so it sees the new spot.
        /// </summary>
        static Transform Point(object owner, string field, float x, float z)
        {
            Transform point = Get<Transform>(owner, field);
            point.position = new Vector3(x, 0f, z);
            return point;
        }

        static bool Played(AudioSource source) => Engine.Played.Exists(p => p.source == source);

        [Fact]
        public void TheHostLeavesTheWindowWhenSeenThenJumpsOutUpstairsTalksAndStartsTheTour()
        {
            var scene = CabinDayScene.Build().Start().OutOfTruck();
            Host host = scene.host;
            GenericAudioReferences sounds = GenericAudioReferences.instance;
            host.transform.position = new Vector3(0f, -0.1f, 8f);
            Point(host, "walkAwayFromWindowWayPoint", 4f, 8f);

            // Seen at the window from in front of the house, he walks off and hides.
            scene.house.SetStateInFront();
            Engine.Step();
            Assert.Equal(Host.State.AtTheWindow, host.state);
            // RunUntil is true if the host deactivates within 4 s; by then he is Hiding within 0.1
            // m of the walk-away point.
            Assert.True(Engine.RunUntil(() => !host.gameObject.activeSelf, 4f));
            Assert.Equal(Host.State.Hiding, host.state);
            Assert.InRange(Vector3.Distance(new Vector3(4f, 0f, 8f), host.transform.position), 0f, 0.1f);
            Engine.Run(0.6f);
            Assert.True(Played(sounds.scaryViolin));

            // Upstairs, with the bedroom door open, he rushes the player.
            scene.house.SetStateInside();
            Point(host, "jumpscareWaypoint1", 0f, 6f);
            Point(host, "jumpscareWaypoint2", 0f, 2f);
            // SetupJumpscare comes before the bedroom door opens and the jumpscare triggers.
            scene.house.SetupJumpscare();
            scene.house.upstairsBedroomDoor.OpenDoor();
            scene.house.TriggerJumpscare();
            Assert.True(host.gameObject.activeSelf);
            Assert.True(Played(sounds.jumpscare1) && Played(sounds.gasp) && Played(sounds.nonFatalHeartbeat));
            Assert.True(Engine.RunUntil(() => host.state == Host.State.JumpscareTalkToPlayer, 3f));
            Assert.False(scene.body.enabled);
            // No talk starts on its own within 4 s; it begins only once the inside convo trigger
            // is set. It uses index 1 of the post-jumpscare nodes.
            Engine.Run(4f);
            Assert.Null(PackageHost.Conversation);
            scene.house.SetInsideJumpscareConvoTrigger(true);
            Engine.Step();
            Assert.Equal("Creepy Man Nodes", PackageHost.Conversation);
            Assert.Equal(1, DialogueLua.GetVariable("HostPostJumpscareIndex").asInt);
            scene.EndConversation();
            Assert.True(scene.body.enabled);

            // The talk's end sends him to the first stop; there he shows the upstairs bathroom.
            Point(host, "waypointUpstairsBathroom", 1f, 1f);
            // Setting the next tour point also sends Mike to GotToHost. At the upstairs bathroom
            // the tour talk opens at index 1 and puts the player in Talking.
            host.SetTourNextPoint();
            Assert.Equal(MikeCabin.State.GotToHost, scene.mike.state);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 3f));
            Assert.Equal("Creepy Man Tour", PackageHost.Conversation);
            Assert.Equal(1, DialogueLua.GetVariable("TouringIndex").asInt);
            Assert.Equal(Host.State.TourTalking, host.state);
            Assert.Equal(CabinGameManager.PlayerState.Talking, scene.manager.currentPlayerState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OnTheTourTheHostWaitsForAPlayerLeftBehindAndShowsTheFridgeBeforeTalking()
        {
            CabinDoorWithLight fridgeDoor = null;
            // The fridge is made in the Build lambda so it is wired before Awake. The player
            // starts 5 m behind the origin, too far for the host to go on.
            var scene = CabinDayScene.Build(s => fridgeDoor = s.Fridge().fridgeDoor).Start().OutOfTruck(new Vector3(0f, 0f, -5f));
            Host host = scene.host;
            // Index 4 makes the fridge the next stop. Arriving there raises the index to 5, which
            // the tour talk then reads.
            host.touringIndex = 4;
            Point(host, "waypointKitchenFridge", 0f, 6f);

            host.SetTourNextPoint();
            Assert.True(Engine.RunUntil(() => host.state == Host.State.WaitForPlayer, 1f));
            Assert.Equal("Creepy Man Nodes", PackageHost.Conversation);
            Assert.Equal(2, DialogueLua.GetVariable("HostPostJumpscareIndex").asInt);
            scene.EndConversation();
            Vector3 waited = host.transform.position;
            Engine.Run(0.5f);
            // After the wait talk ends, the host stays put while the player is away.
            Assert.Equal(waited, host.transform.position);

            // Bringing the player 2 m from the host lets him go on. He opens the fridge door,
            // which is shut again by 1.1 s later.
            scene.body.transform.position = waited + new Vector3(0f, 0f, 2f);
            Assert.True(Engine.RunUntil(() => host.state == Host.State.LookingInFridge, 3f));
            Assert.Equal(5, host.touringIndex);
            Assert.True(fridgeDoor.IsOpen);
            Engine.Run(1.1f);
            Assert.False(fridgeDoor.IsOpen);
            Assert.Null(PackageHost.Conversation);
            // The tour talk starts only when the player is near the fridge.
            scene.body.transform.position = new Vector3(0f, 0f, 4.5f);
            Engine.Step();
            Assert.Equal("Creepy Man Tour", PackageHost.Conversation);
            Assert.Equal(5, DialogueLua.GetVariable("TouringIndex").asInt);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheHostSwitchesTheBasementLightOnAndTheSwitchTogglesTheRoomsLights()
        {
            // The switch is made in the lambda so the host holds it before Awake.
            var scene = CabinDayScene.Build(s => s.host.basementLightSwitch = s.Part<LightSwitch>("BasementLightSwitch")).Start().OutOfTruck();
            Host host = scene.host;
            LightSwitch lightSwitch = host.basementLightSwitch;
            var lamp = new GameObject("BasementLamp");
            lamp.SetActive(false);
            Set(lightSwitch, "lightGameobjects", new[] { lamp });
            Material bulb = Get<Material>(lightSwitch, "bulbMaterial");
            int on = 0;
            // Counts OnLightTurnedOn: once from the host, once more when the player turns it back
            // on.
            lightSwitch.OnLightTurnedOn += () => on++;
            Point(host, "waypointBasementLight", 0f, 3f);
            Point(host, "waypointBasement", 2f, 3f);

            // The player is more than 6 m off as the host gets to the light, so he waits there and
            // goes on to the light once the player is back beside him.
            host.transform.position = new Vector3(0f, 0f, 3f);
            scene.body.transform.position = new Vector3(0f, 0f, 10f);
            host.GoToBasementLight();
            Assert.True(Engine.RunUntil(() => host.state == Host.State.WaitForPlayer, 1f));
            scene.EndConversation();
            scene.body.transform.position = new Vector3(0f, 0f, 1f);
            Assert.True(Engine.RunUntil(() => host.state == Host.State.LookingInLight, 2f));
            Engine.Run(1.1f);
            // Switching on activates each listed lamp and enables emission on the bulb material;
            // the host's next destination becomes the basement.
            Assert.True(lightSwitch.isOn && lamp.activeSelf && bulb.IsKeywordEnabled("_EMISSION"));
            Assert.Equal(1, on);
            Assert.Equal(host.waypointBasement, host.nextTourDestination);

            scene.Click(lightSwitch.gameObject);
            Assert.False(lightSwitch.isOn || lamp.activeSelf || bulb.IsKeywordEnabled("_EMISSION"));
            // Two switch sounds in total: the host's and the player's click.
            Assert.Equal(2, Engine.Played.FindAll(p => p.source == Get<AudioSource>(lightSwitch, "switchAS")).Count);
            scene.Click(lightSwitch.gameObject);
            Assert.True(lamp.activeSelf);
            Assert.Equal(2, on);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
