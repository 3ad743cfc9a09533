/*
 * Tests the hiding rules: the microphone level heard from under the stairs, the second round with
 * the shed and the passing host, the flashlight in the left hand, and the crouch height behind the
 * blinds. Tests that need Mike or the hideout build them with the HideAndSeekTests helpers. Each
 * test drives the scene's triggers and talk events by hand and advances simulated time with
 * Engine.Run and RunUntil.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinNight
{
    public class HidingRuleTests : GameTest
    {
        [Fact]
        public void UnderTheStairsAQuietVoiceStaysHiddenButAShoutIntoTheMicrophoneBringsMike()
        {
            MikePostEating mike = null;
            UnderStairsDoor hideout = null;
            var n = Night.Build(false, s => { mike = HideAndSeekTests.Mike(s); hideout = HideAndSeekTests.Hideout(s); });
            // A microphone level of 0.1 counts as quiet: after six seconds in the closed hideout,
            // Mike has started seeking but no talk has begun.
            Engine.MicrophoneLevel = 0.1f;
            Engine.Step();
            mike.StartCounting(); // as the talk before sends him to count
            n.house.SetHidingTriggers();
            mike.SetMikeOnStairs(false); // the basement stairs' trigger: Mike is not on them
            hideout.SetPlayerInside(true);
            hideout.OpenDoor();
            Engine.Run(0.6f);
            hideout.CloseDoor();
            Engine.Run(6f);
            Assert.True(mike.startedSeeking);
            Assert.Null(PackageHost.Conversation);

            // Raising the level to 0.9 brings Mike within twelve seconds to the talk with index 6,
            // and the hideout is opened.
            Engine.MicrophoneLevel = 0.9f;
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 12f));
            Assert.Equal(6, DialogueLua.GetVariable("HideSeekConvoIndex").asInt);
            Assert.Equal(true, Night.Lua("CloseToPlayerHiding"));
            Assert.True(hideout.IsOpen);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void InTheSecondRoundMikeSeeksFromTheBackDoorToTheShedWhileTheHostSlipsPastThePlayer()
        {
            MikePostEating mike = null;
            ShedManager shed = null;
            HostDuringHiding host = null;
            var n = Night.Build(false, s =>
            {
                mike = HideAndSeekTests.Mike(s);
                // The second-round waypoints run along x = 1, from the back door at z = 8 through
                // the backyard to the shed door at z = 1.6.
                mike.waypointBackdoor = Night.Point(1f, 8f);
                mike.waypointBackyard = Night.Point(1f, 5.6f);
                mike.waypointToolShedDoor = Night.Point(1f, 1.6f);
                shed = s.house.shedManager = Night.Make<ShedManager>();
                shed.playerController = s.player;
                shed.firstPersonController = s.player.firstPersonController;
                shed.cabinGameManager = s.game;
                shed.cabinUIManager = s.ui;
                shed.shedDoor = Night.Make<CabinDoor>("ShedDoor");
                // The host starts inactive at (10, 0, 14). His look point is parented to him, so
                // it moves with him.
                host = s.game.hostHiding = s.Walker<HostDuringHiding>(new Vector3(10f, 0f, 14f));
                host.playerLookHere = Night.Point(10f, 14f, 1.6f);
                host.playerLookHere.SetParent(host.transform);
                host.waypointBasementDoor = Night.Point(10f, 20f);
                host.gameObject.SetActive(false);
            });
            Engine.Step();
            mike.StartCounting2(); // the talk before starts the second count
            n.house.SetHidingTriggers2();

            // The player shuts themselves in the shed, away from the house.
            n.Walk(new Vector3(10f, 0f, 10f));
            shed.SetPlayerInside(true);
            shed.shedDoor.OpenDoor();
            Engine.Run(0.6f);
            shed.shedDoor.CloseDoor();
            Assert.True(Engine.RunUntil(() => mike.state == MikePostEating.State.WaitAtBackdoor, 5f));
            // Set by hand, as the backyard's trigger would set it once Mike waits at the back
            // door.
            mike.SetMikeInBackyard(true); // the backyard's trigger

            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 20f));
            Assert.Equal(15, DialogueLua.GetVariable("HideSeekConvoIndex").asInt);
            Assert.Equal(true, Night.Lua("CloseToPlayerHiding2"));
            Assert.True(shed.shedDoor.IsOpen);
            // By the time Mike's shed talk starts, the host has been seen and is inactive again.
            Assert.True(host.hostSeen);
            Assert.False(host.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheFlashlightGoesToTheLeftHandAndItsKeyTogglesTheLightExceptInATalk()
        {
            FlashLight flashlight = null;
            var n = Night.Build(true, s =>
            {
                flashlight = Night.Make<FlashLight>();
                flashlight.gameObject.AddComponent<AudioSource>();
                flashlight.cabinGameManager = s.game;
            });
            Engine.Step();
            Rigs.Click(n.player, flashlight.gameObject);
            Assert.Same(flashlight, n.player.GetHoldingObjectLeft());
            // Clicking the flashlight puts it in the left hand, parented under a transform named
            // leftHand.
            Assert.Equal("leftHand", flashlight.transform.parent.name);

            Engine.Tap(KeyCode.F);
            Assert.True(flashlight.lightComp.activeSelf);
            Assert.Contains(Engine.Played, p => p.clip == flashlight.onClip);
            // While playerTalking is set, pressing F leaves the light on; once it is cleared,
            // pressing F turns the light off.
            n.game.playerTalking = true;
            Engine.Tap(KeyCode.F);
            Assert.True(flashlight.isOn);
            n.game.playerTalking = false;
            Engine.Tap(KeyCode.F);
            Assert.False(flashlight.lightComp.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BehindTheBlindsACrouchingPlayerTakesTheBlindsHeight()
        {
            BlindCrouchHeight blinds = null;
            var n = Night.Build(false, s =>
            {
                blinds = Night.Make<BlindCrouchHeight>();
                Set(blinds, "firstPersonController", s.player.firstPersonController);
            });
            // The player crouches first, and the crouched eye height is recorded before the
            // blinds' trigger is entered.
            Engine.Tap(KeyCode.LeftControl);
            Engine.Run(1f);
            float crouched = n.eye.transform.localPosition.y;
            // A capsule collider is added to the player, so the blinds' trigger has a collider to
            // report.
            Engine.Trigger(blinds.gameObject, n.player.gameObject.AddComponent<CapsuleCollider>());
            Engine.Run(1f);
            Assert.Equal(1.8f, n.player.firstPersonController.crouchHeight);
            // Inside the blinds, the crouch height becomes 1.8 and the eye rises 0.6 above its
            // crouched height, compared to three decimal places.
            Assert.Equal(crouched + 0.6f, n.eye.transform.localPosition.y, 3);
        }
    }
}
