/*
 * Tests the office restroom as it is used in play. They build an office rig with the restroom
 * added and drive it with simulated clicks, key taps, triggers and time steps. They then check
 * subtitles, control hints, player states and the janitor's state. Walking builds, starts and
 * stands the player up, and DrinkCoffee drinks a lidded cup, which is what lets the stall be used.
 * Two tests follow one visit from the coffee to washing hands and the janitor's jumpscare, talk
 * and cleaning. Two more check the stall's seat and lid rules and, in a separate bare scene, how
 * the restroom ambience follows both doors.
 */
using UnityEngine;
using Xunit;

namespace Tests.Office
{
    public class RestroomTests : GameTest
    {
        /// <summary>
        /// Set by Walking; restroom is assigned inside the build callback, so it is ready once
        /// OfficeRig.Build returns.
        /// </summary>
        OfficeRig office;
        Restroom restroom;

        void Walking()
        {
            // Restroom.Add runs inside the rig's build step so the stall, sink and janitor are
            // wired to the rig's own managers.
            office = OfficeRig.Build(o => restroom = Restroom.Add(o));
            office.Start();
            office.GetUp();
        }

        /// <summary>The coffee made at the corner, lidded, drunk with the right mouse button.</summary>
        void DrinkCoffee()
        {
            CoffeeCup cup = null;
            // The cup is instantiated inside Engine.Build. Its lid state is set after it is held
            // and before Mouse1 drinks from it.
            Engine.Build(() => cup = Object.Instantiate(OfficeRig.CupPrefab()));
            office.Player.HoldObject(cup);
            cup.coffeeItem = ICoffeeSequenceItem.CoffeeItem.HasLid;
            Engine.Tap(KeyCode.Mouse1);
            Engine.Tap(KeyCode.G);
        }

        [Fact]
        public void AfterTheCoffeeThePlayerUsesTheClosedStallGetsUpAndWashesHands()
        {
            Walking();
            Restroom.WalkTo(office, 0f, 18f);
            // Before the coffee, a click on the toilet only shows the NoPee subtitle; after
            // DrinkCoffee, canPee turns true.
            office.Click(restroom.ToiletClick);
            Assert.Equal("NoPee", office.Subtitle.text);
            DrinkCoffee();
            Assert.True(restroom.Toilet.canPee);

            // The door needs 0.7 seconds to swing. A click on the toilet while the door is open
            // shows CloseDoor, so the door is clicked shut again before sitting.
            office.Click(restroom.Door.gameObject);
            Engine.Run(0.7f);
            Assert.True(restroom.Door.IsOpen);
            office.Click(restroom.ToiletClick);
            Assert.Equal("CloseDoor", office.Subtitle.text);
            office.Click(restroom.Door.gameObject);
            Engine.Run(0.7f);
            office.Click(restroom.ToiletClick);
            // RunUntil returns false if the stall camera is not active within 2 seconds. The
            // first-person body goes inactive in its place.
            Assert.True(Engine.RunUntil(() => restroom.StallCamera.activeSelf, 2f));
            Assert.False(office.Fpc.gameObject.activeSelf);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.OnToilet, office.Game.currentPlayerState);
            // The stall door's collider is off while seated and back on after getting up, as
            // checked further down.
            Assert.False(restroom.Door.GetComponent<BoxCollider>().enabled);
            var pee = Get<AudioSource>(restroom.Toilet, "peeAS");
            Assert.True(Engine.RunUntil(() => pee.isPlaying, 2f));
            // canPee is already cleared by the time the pee sound plays.
            Assert.False(restroom.Toilet.canPee);
            Engine.Run(2.5f);
            var bar = Get<UnityEngine.UI.Image>(office.Ui, "greenBar");
            // After 2.5 more seconds the green bar is between 0.3 and 0.6 full. The janitor is by
            // then walking towards the stall while the player sits.
            Assert.InRange(bar.fillAmount, 0.3f, 0.6f);
            Assert.Equal(OfficeJanitor.State.WalkTowardsStall, restroom.Janitor.currentState);

            // The SpaceGetUp hint appears only with peeingDone set; Space then swaps the stall
            // camera back to the walking body.
            Assert.True(Engine.RunUntil(() => office.Controls == "SpaceGetUp", 3f));
            Assert.True(restroom.Toilet.peeingDone);
            Engine.Tap(KeyCode.Space);
            Assert.True(Engine.RunUntil(() => office.Fpc.gameObject.activeSelf, 2f));
            Assert.False(restroom.StallCamera.activeSelf);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.Walking, office.Game.currentPlayerState);
            Assert.True(restroom.Door.GetComponent<BoxCollider>().enabled);

            Engine.Run(1.5f);
            // Clicking the sink disables the first-person controller. The wash sound is playing
            // 1.1 seconds later, and the controller is enabled again after another 4 seconds.
            office.Click(restroom.Sink.gameObject);
            Assert.False(office.Fpc.enabled);
            Engine.Run(1.1f);
            Assert.True(Get<AudioSource>(restroom.Sink, "washAudioSource").isPlaying);
            Engine.Run(4f);
            Assert.True(office.Fpc.enabled);
            Assert.Empty(Engine.Exceptions);
        }
    
        /// <summary>
        /// Only the heading counts, because the offset is flattened before the angle is taken.
        /// Vector3.Angle returns 0 when the janitor faces the player straight on and up to 180 when
        /// he faces away.
        /// </summary>
        float JanitorAngleToPlayer()
        {
            Vector3 toPlayer = office.Fpc.transform.position - restroom.Janitor.transform.position;
            toPlayer.y = 0f;
            return Vector3.Angle(restroom.Janitor.transform.forward, toPlayer);
        }

        [Fact]
        public void JanitorHidesInTheStallJumpsOutTalksTurningToThePlayerThenCleansAndTalksWhenClickedOrHit()
        {
            Walking();
            Restroom.WalkTo(office, 0f, 18f);
            DrinkCoffee();
            office.Click(restroom.ToiletClick);
            // Up to 10 seconds are allowed for the seated visit to reach SpaceGetUp. Meanwhile the
            // janitor reaches WaitIdle with his mesh renderer off, so he is in the stall but
            // unseen.
            Assert.True(Engine.RunUntil(() => office.Controls == "SpaceGetUp", 10f));
            OfficeJanitor janitor = restroom.Janitor;
            Assert.True(Engine.RunUntil(() => janitor.currentState == OfficeJanitor.State.WaitIdle, 5f));
            Assert.False(Get<SkinnedMeshRenderer>(janitor, "skinnedMeshRenderer").enabled);
            Engine.Tap(KeyCode.Space);
            Assert.True(Engine.RunUntil(() => office.Fpc.enabled && office.Fpc.gameObject.activeSelf, 2f));
            Engine.Run(1f);

            // Entering the trigger starts the jumpscare at once. The janitor becomes visible,
            // phone access is cut, and the trigger object goes inactive, so a deactivated object
            // receives no further trigger calls.
            Engine.Trigger(restroom.JumpscareTrigger, office.Fpc.GetComponent<Collider>());
            Assert.Equal(OfficeJanitor.State.JumpscareMoveToPlayer, janitor.currentState);
            Assert.True(janitor.disablePhoneAccess);
            Assert.True(Get<SkinnedMeshRenderer>(janitor, "skinnedMeshRenderer").enabled);
            Assert.False(restroom.JumpscareTrigger.activeSelf);
            // He reaches the talk state within 3 seconds and the jumpscare sound has played. The
            // player keeps control during the approach.
            Assert.True(Engine.RunUntil(() => janitor.currentState == OfficeJanitor.State.JumpscareTalkToPlayer, 3f));
            Assert.Contains(Engine.Played, p => p.source == GenericAudioReferences.instance.jumpscare1);
            Assert.True(office.Fpc.enabled);

            // The player steps aside; the janitor turns to him over the five seconds he is given.
            Restroom.WalkTo(office, 1.2f, 18.5f);
            // The conversation starts within 7 seconds with OfficeConversations at 3. The angle
            // then shrinks in steps, from 15 to 26 degrees, to 2 to 15 half a second later, to
            // under 0.5 after five more seconds, so the turn is gradual.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 7f));
            Assert.Equal("First Conversation at Office", PackageHost.Conversation);
            Assert.Equal(3, PixelCrushers.DialogueSystem.DialogueLua.GetVariable("OfficeConversations").asInt);
            Assert.InRange(JanitorAngleToPlayer(), 15f, 26f);
            Engine.Run(0.5f);
            Assert.InRange(JanitorAngleToPlayer(), 2f, 15f);
            Engine.Run(5f);
            Assert.InRange(JanitorAngleToPlayer(), 0f, 0.5f);
            // While talking, the player is frozen and the dialogue camera is shown.
            Assert.False(office.Fpc.enabled);
            Assert.True(office.DialogueCamera.activeSelf);

            // The conversation's last entry calls the janitor back, as the scene's dialogue does.
            PackageHost.EndConversation();
            janitor.ExitPostJumpscareConversation();
            // Leaving the conversation marks the restroom as used and activates the phone call
            // trigger that Restroom.Add left off. It also sends the janitor to his cleaning
            // points.
            Assert.True(office.Table.usedRestroom);
            Assert.True(office.PhoneCallTrigger.activeSelf);
            Assert.True(office.Fpc.enabled);
            Assert.Equal(OfficeJanitor.State.WalktowardsCleaningPoint, janitor.currentState);
            Engine.Run(1f);

            // Clicking him while he walks reopens the same conversation. OfficeConversations is
            // only bounded, 4 to 7, not pinned to one value.
            office.Click(janitor.gameObject);
            Assert.Equal("First Conversation at Office", PackageHost.Conversation);
            Assert.InRange(PixelCrushers.DialogueSystem.DialogueLua.GetVariable("OfficeConversations").asInt, 4, 7);
            Assert.False(office.Fpc.enabled);
            PackageHost.EndConversation();
            janitor.ExitConversation();
            Assert.True(office.Fpc.enabled);
            Engine.Run(1f);

            // This second cup is thrown with G and hits the janitor. That raises
            // OfficeConversations to 17 to 20 and starts the third conversation of the test, after
            // the jumpscare talk and the click.
            CoffeeCup cup = null;
            Engine.Build(() => cup = Object.Instantiate(OfficeRig.CupPrefab()));
            office.Player.HoldObject(cup);
            Engine.Tap(KeyCode.G);
            Engine.Collide(janitor.gameObject, new Collision(cup.GetComponent<Collider>(), Vector3.forward));
            Assert.InRange(PixelCrushers.DialogueSystem.DialogueLua.GetVariable("OfficeConversations").asInt, 17, 20);
            Assert.Equal(3, PackageHost.ConversationsStarted.Count);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void StallNeedsTheSeatDownAndTheLidUp()
        {
            Walking();
            // EnableAllToilets alone leaves canPee true, as the last assert shows, so no coffee is
            // drunk here.
            office.Toilets.EnableAllToilets();
            var seat = Get<OfficeToiletSeat>(restroom.Toilet, "toiletSeat");
            office.Click(seat.gameObject);
            // With the seat up, a click on the toilet gives the ToiletSeat subtitle instead of
            // sitting.
            Assert.True(seat.isOpen);
            Engine.Run(0.5f);
            office.Click(restroom.ToiletClick);
            Assert.Equal("ToiletSeat", office.Subtitle.text);
            office.Click(seat.gameObject);
            Engine.Run(0.5f);
            // After the seat is put back down, clicking the lid turns off the toilet's click
            // sphere. The next toilet click then does nothing: the camera stays off and the
            // earlier subtitle remains.
            office.Click(Get<OfficeToiletLid>(restroom.Toilet, "toiletLid").gameObject);
            Assert.False(restroom.Toilet.toiletClickSphereCollider.enabled);
            office.Click(restroom.ToiletClick);
            Assert.False(restroom.StallCamera.activeSelf);
            Assert.Equal("ToiletSeat", office.Subtitle.text);
            Assert.True(restroom.Toilet.canPee);
        }

        [Fact]
        public void RestroomAmbienceFollowsItsDoorAndTheHallwayDoor()
        {
            // Built without the office rig. The player is a bare object with a box collider that
            // the inside and outside zones watch, and the mixer's AmbienceVolume is exposed so it
            // can be read back.
            var player = new GameObject("Player", typeof(BoxCollider));
            OneSidedDoor hallway = null, door = null;
            Engine.Build(() =>
            {
                Engine.Expose(Resources.Load<UnityEngine.Audio.AudioMixer>("AudioMixer/Main"), "AmbienceVolume");
                PlayerInsideTrigger Zone(string name)
                {
                    var zone = new GameObject(name, typeof(BoxCollider)).AddComponent<PlayerInsideTrigger>();
                    zone.playerGameObject = player;
                    return zone;
                }
                hallway = global::Player.SceneKit.Make<OneSidedDoor>("HallwayDoor");
                door = global::Player.SceneKit.Make<OneSidedDoor>("RestroomDoor");
                OfficeRig.Wire(door, ("adjustAmbience", true), ("insideTrigger", Zone("Inside")), ("outsideTrigger", Zone("Outside")));
                var fix = global::Player.SceneKit.Make<RestroomDoorAmbienceFix>();
                OfficeRig.Wire(fix, ("restroomHallwayDoor", (object)hallway), ("restroomDoor", door));
                // The scene wires the hallway door's rotation end to the fix.
                Get<UnityEngine.Events.UnityEvent>(hallway, "AfterRotaion").AddListener(fix.CheckHallwayDoorAndUpdateAmbience);
            });
            // One step lets the new components start before the player is put inside the restroom
            // zone.
            Engine.Step();
            Engine.Trigger(Get<PlayerInsideTrigger>(door, "insideTrigger").gameObject, player.GetComponent<Collider>());
            // Waits out the 0.7 seconds a door takes before reading the mixer level.
            float Ambience()
            {
                Engine.Run(0.7f);
                Resources.Load<UnityEngine.Audio.AudioMixer>("AudioMixer/Main").GetFloat("AmbienceVolume", out float level);
                return level;
            }
            // Toggling the hallway door once sets the restroom door's openAmbience to 0. The
            // restroom door's own first and second toggles then give levels 0 and −10. A second
            // hallway toggle moves openAmbience to −10.
            hallway.ToggleDoorRotation();
            Ambience();
            Assert.Equal(0f, door.openAmbience);
            door.ToggleDoorRotation();
            Assert.Equal(0f, Ambience());
            door.ToggleDoorRotation();
            Assert.Equal(-10f, Ambience());
            hallway.ToggleDoorRotation();
            Ambience();
            Assert.Equal(-10f, door.openAmbience);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
