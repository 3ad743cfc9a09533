/*
 * Two tests follow the dark cabin's host end-game. Each uses Night.Build, starts at a
 * CabinSceneDarkChecklist.TestingMode chapter and wires the host's waypoints inside the build
 * callback, so they exist when the scene wakes. The tests then advance time with Engine.Run and
 * Engine.RunUntil, report player and host areas through CabinPosition, and assert on the host's
 * state, played sounds, the mixer and PlayerPrefs. The first keeps the player hidden in a closet
 * until a loud microphone level; the second follows the host past the under-stairs hideout to the
 * hidden room and then to the ringing phone.
 */
using UnityEngine;
using Xunit;

namespace Tests.CabinNight
{
    public class HostRuleTests : GameTest
    {
        [Fact]
        public void HiddenInTheClosetThePlayerIsSearchedForPastTheBrokenDoorUntilAShoutGivesThemAway()
        {
            // Captured from inside the build callback so the test can read the host's state after
            // Build returns.
            HostEndGame host = null;
            var n = Night.Build(true, s =>
            {
                host = HostHuntTests.Host(s);
                // Night.Point takes x then z, so this waypoint sits at (0, 0, 6); each look-around
                // waypoint is paired with a look-at point that the host turns toward.
                host.waypointOutsideBedroom = Night.Point(0f, 6f);
                host.waypointBedroomLookAround1 = Night.Point(0f, 4f);
                host.lookAtBedroomLookAround1 = Night.Point(-5f, 4f);
                host.waypointBedroomLookAround2 = Night.Point(1f, 3f);
                host.lookAtBedroomLookAround2 = Night.Point(6f, 3f);
                // The break-door component gets one 0.5 s slam clip; slams are later counted as
                // plays on its doorSlamAS source.
                s.game.breakDoor = Night.Make<BreakDoor>();
                s.game.breakDoor.cabinGameManager = s.game;
                s.game.breakDoor.doorSlamClips = new[] { Engine.CreateAsset<AudioClip>("slam", 0.5f) };
            }, (int)CabinSceneDarkChecklist.TestingMode.StartHostOutsideBedroomDoor);

            // Chased into the bedroom, the player shuts themselves in its closet.
            Engine.Step();
            // A level of 0.1 keeps the player hidden through the whole search, as the haunting
            // check below confirms.
            Engine.MicrophoneLevel = 0.1f;
            n.position.PlayerEnterArea(22);
            // The player is marked inside before the door closes, and the 0.6 s run gives the door
            // time before the hiding checks.
            n.house.closetDoor1.SetPlayerInside(true);
            n.house.closetDoor1.Close();
            Engine.Run(0.6f);
            Assert.True(n.house.closetDoor1.playerHidingInside);
            Assert.True(n.ui.micUI.activeSelf);
            // While hidden, the mixer's ambience parameter reads -18.
            Assert.Equal(-18f, Night.Ambience);

            // The bedroom door is shut, so he breaks it down (five slams), then searches the room.
            Assert.Equal(HostEndGame.State.AtBedroomDoor, host.state);
            // RunUntil returns false if the condition is not met within the limit, so a stalled
            // host fails the assertion instead of hanging; 15 s covers all five slams.
            Assert.True(Engine.RunUntil(() => host.state == HostEndGame.State.GoingToBedroomLookAtPoint1, 15f));
            Assert.Equal(5, Engine.Played.FindAll(p => p.source == n.game.breakDoor.doorSlamAS).Count);
            n.position.HostEnterArea(21); // the bedroom's trigger
            Assert.True(Engine.RunUntil(() => host.state == HostEndGame.State.AtBedroomLookAtPoint2, 10f));
            Assert.True(n.game.mikeEnd.gameObject.activeSelf);
            Engine.Run(2.5f);
            // The host stands near (1, 0, 3) and the look-at point is (6, 0, 3), so this direction
            // is about (5, 0, 0); Vector3.Angle gives the unsigned angle between it and his
            // forward.
            Vector3 towardPoint2 = host.lookAtBedroomLookAround2.position - host.transform.position;
            Assert.True(Vector3.Angle(host.transform.forward, towardPoint2) < 5f);
            Assert.False(n.death.hostIsHaunting);

            // Raising the level to 0.9 must start the haunt within half a second.
            Engine.MicrophoneLevel = 0.9f;
            Assert.True(Engine.RunUntil(() => n.death.hostIsHaunting, 0.5f));
            Assert.Equal(HostEndGame.State.Haunting, host.state);
            // Engine.Exceptions collects errors thrown while the scene ran; empty means no script
            // failed.
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HiddenUnderTheBasementStairsThePlayerIsPassedAndTheHostMakesForTheHiddenRoomUntilThePhoneRings()
        {
            HostEndGame host = null;
            var n = Night.Build(true, s =>
            {
                host = HostHuntTests.Host(s);
                // The third argument is the height, so both phone-call waypoints sit at y = -3,
                // below the bedroom floor.
                host.waypointHeardPhoneCall1 = Night.Point(0f, -6f, -3f);
                host.waypointHeardPhoneCall2 = Night.Point(0f, -4f, -3f);
                // Four ground types are added because GroundTypes[3] is read later; with fewer the
                // index would throw.
                for (int i = 0; i < 4; i++) s.player.firstPersonController.GroundTypes.Add(new FirstPersonController.GroundType());
            }, (int)CabinSceneDarkChecklist.TestingMode.StartHostInBasement);
            // Night's dark build always creates this hideout, so its instance is set by now.
            var hideout = UnderStairsDoorDark.instance; // no microphone here: hiding listens to nothing
            n.position.PlayerEnterArea(9);
            hideout.SetPlayerInside(true);
            // Opening and then closing with the player inside, each with 0.6 s to run, leaves
            // playerHidingInside set.
            hideout.OpenDoor();
            Engine.Run(0.6f);
            hideout.CloseDoor();
            Engine.Run(0.6f);
            Assert.True(hideout.playerHidingInside);
            n.position.HostEnterArea(8); // the basement's trigger

            Assert.True(Engine.RunUntil(() => host.state == HostEndGame.State.AtHiddenRoom, 10f));
            Assert.False(n.death.hostIsHaunting);
            // The Basement progress key saved here is the one the main menu reads to unlock the
            // Basement episode.
            Assert.Equal(1, PlayerPrefs.GetInt("Basement"));
            // Unity's overloaded == treats a destroyed object as null, so this holds once the door
            // object is destroyed.
            Assert.True(n.game.basementHiddenDoor == null);
            Assert.True(n.game.cabinDarkHiddenDoor.enabled);
            Engine.Run(4f);
            Assert.Equal(3.5f, n.player.firstPersonController.sprintSpeed);
            Assert.Equal(3.5f, n.player.firstPersonController.GroundTypes[3].sprintSpeed);

            // Get reads the private phoneCallAS field; once it plays, the host must head for the
            // phone within a second.
            Assert.True(Engine.RunUntil(() => Get<AudioSource>(n.game, "phoneCallAS").isPlaying, 20f));
            Assert.True(Engine.RunUntil(() => host.state == HostEndGame.State.GoingToPhoneCallPoint, 1f));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
