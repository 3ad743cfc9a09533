/*
 * Tests for the door behaviours: the bedroom cabin door with its sound manager, the one-sided
 * restroom door with its occlusion portal, locked and story-gated doors, appliances with a light
 * and a hum, and two doors sharing one portal. Doors are clicked through Rigs.Click from a player
 * rig or through a direct Clicked call, and time is run until the swing finishes. Only then are
 * rotation, open flags and portal state read. Sounds are checked through the last entry of
 * Engine.Played, and ambience through the AmbienceVolume level once Scenes.MainMixer has been
 * called.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class DoorTests : GameTest
    {
        [Fact]
        public void ClickingACabinDoorSwingsItOpenWithItsSoundAndShutsItAgain()
        {
            var player = Rigs.Player<CabinPlayerController>();
            CabinDoor door = null;
            // One-second clips with distinct names, so the played clip can be matched to open or
            // close.
            var open = Engine.CreateAsset<AudioClip>("DoorOpen", 1f);
            var close = Engine.CreateAsset<AudioClip>("DoorClose", 1f);
            Engine.Build(() =>
            {
                door = SceneKit.Make<CabinDoor>("BedroomDoor");
                // The player counts as inside the bedroom, which is why opening is expected to
                // raise ambience to -10 and closing to drop it to -18.
                door.isPlayerInsideBedroom = true;
                var sounds = SceneKit.Make<DoorAudioManager>();
                // A single Rotate entry with one clip per list leaves the sound manager no other
                // choice of clip.
                Set(sounds, "doorAudios", new List<DoorAudios> { new DoorAudios { doorType = DoorType.Rotate, openSoundList = new[] { open }, closeSoundList = new[] { close } } });
                Set(sounds, "doors", new[] { door });
            });
            Scenes.MainMixer();
            var events = new List<string>();
            // Both close events are logged in the order they fire, so the order can be checked at
            // the end.
            door.OnDoorClosed += () => events.Add("closed");
            door.OnAfterDoorClosed += () => events.Add("after");
            Engine.Step();

            Rigs.Click(player, door.gameObject);
            Assert.True(door.IsOpen);
            // The last play must pair the door's own AudioSource with the open clip.
            Assert.Equal((Get<AudioSource>(door, "doorAudioSource"), open), Engine.Played[^1]);
            Assert.Equal(-10f, ServiceKit.Level("AmbienceVolume")); // the bedroom hears the house
            Engine.Run(0.5f);
            // After 0.5 s the swing has ended at a local yaw of 270; precision 1 compares to one
            // decimal place.
            Assert.Equal(270f, door.transform.localEulerAngles.y, 1);

            Rigs.Click(player, door.gameObject);
            Assert.False(door.IsOpen);
            // The close clip has played after 0.2 s, and the door is back at yaw 0 after 0.55 s in
            // all.
            Engine.Run(0.2f);
            Assert.Equal(close, Engine.Played[^1].clip);
            Engine.Run(0.35f);
            Assert.Equal(0f, door.transform.localEulerAngles.y, 1);
            // OnDoorClosed must fire before OnAfterDoorClosed.
            Assert.Equal(new[] { "closed", "after" }, events);
            Assert.Equal(-18f, ServiceKit.Level("AmbienceVolume"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RestroomDoorOpensThePortalAndLetsTheOfficeAmbienceIn()
        {
            var player = Rigs.Player<OfficeLayoutPlayerController>();
            OneSidedDoor door = null;
            OcclusionPortal portal = null;
            Engine.Build(() =>
            {
                door = SceneKit.Make<OneSidedDoor>("RestroomDoor");
                // The open rotation of 100° yaw is what the angle check after the swing expects.
                Set(door, "openLocalRotation", new Vector3(0f, 100f, 0f));
                // adjustAmbience has to be on for the door to change AmbienceVolume at all.
                Set(door, "adjustAmbience", true);
                portal = SceneKit.Make<OcclusionPortal>();
                // The portal starts closed so that opening the door is what opens it.
                portal.open = false;
                Set(door, "occlusionPortal", portal);
                // Fills the private insideTrigger and outsideTrigger fields, each with its own
                // box-collider object.
                foreach (string zone in new[] { "inside", "outside" })
                    Set(door, zone + "Trigger", new GameObject(zone, typeof(BoxCollider)).AddComponent<PlayerInsideTrigger>());
            });
            Scenes.MainMixer();
            // The player counts as inside the restroom, so opening is expected to give level 0 and
            // closing -10.
            Get<PlayerInsideTrigger>(door, "insideTrigger").isPlayerInside = true;
            Engine.Step();

            Rigs.Click(player, door.gameObject);
            // The ambience level and the portal change right at the click, before the swing is
            // run.
            Assert.Equal(0f, ServiceKit.Level("AmbienceVolume"));
            Assert.True(portal.open);
            Assert.Equal(Get<AudioClip>(door, "openSound"), Engine.Played[^1].clip);
            Engine.Run(0.6f);
            Assert.True(door.IsOpen);
            Assert.Equal(100f, Get<Transform>(door, "doorTransform").localEulerAngles.y, 1);

            Rigs.Click(player, door.gameObject);
            Engine.Run(0.6f);
            // After closing, neither the door nor the portal may still count as open.
            Assert.False(door.IsOpen || portal.open);
            Assert.Equal(Get<AudioClip>(door, "closeSound"), Engine.Played[^1].clip);
            Assert.Equal(-10f, ServiceKit.Level("AmbienceVolume"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LockedAndSwingingDoorsHoldOffClicksAndClosingSetsTheRoomAmbience()
        {
            // These doors are made directly rather than inside Engine.Build, and both are driven
            // by direct Clicked calls.
            var shed = SceneKit.Make<CabinDoor>("ShedDoor");
            Set(shed, "lockedSound", Engine.CreateAsset<AudioClip>("Rattle", 1f));
            shed.isLocked = true;
            var diner = SceneKit.Make<PizzeriaDoor>("DinerDoor");
            Set(diner, "switchObjectLayer", diner.gameObject.AddComponent<SwitchObjectLayer>());
            Scenes.MainMixer();
            Engine.Step();
            ((Iinteractable)shed).Clicked();
            Assert.False(shed.IsOpen);
            // A click on the locked door plays the rattle and leaves it shut.
            Assert.Equal("Rattle", Engine.Played[^1].clip.name);
            shed.hasKey = true;
            ((Iinteractable)shed).Clicked();
            // With the key, one click both unlocks and opens the door.
            Assert.True(shed.IsOpen && !shed.isLocked);

            // The diner door starts on layer 2; after InteractibleTrue and a finished swing it is
            // expected on layer 0.
            Assert.Equal(2, diner.gameObject.layer); // unusable until the story opens it
            diner.InteractibleTrue();
            ((Iinteractable)diner).Clicked();
            // While swinging, the door is open but takes no clicks.
            Assert.True(diner.isOpen && !diner.isInteractible);
            // 1.05 s lets the swing end, after which clicks are taken again.
            Engine.Run(1.05f);
            Assert.True(diner.isInteractible);
            Assert.Equal(0, diner.gameObject.layer);
            // PlayerInTrigger before closing is what makes the close set the room ambience of -10.
            diner.PlayerInTrigger();
            ((Iinteractable)diner).Clicked();
            Engine.Run(1.05f);
            Assert.Equal(Get<AudioClip>(diner, "doorCloseSound"), Engine.Played[^1].clip);
            Assert.Equal(-10f, ServiceKit.Level("AmbienceVolume"));
        }

        [Fact]
        public void FridgeLightAndHumFollowTheDoorAndDoubleDoorsShareAPortal()
        {
            OfficeFridge fridge = null;
            CabinDoorWithLight oven = null;
            CabinDoor left = null, right = null;
            OcclusionPortal portal = null;
            Engine.Build(() =>
            {
                fridge = SceneKit.Make<OfficeFridge>("OfficeFridge");
                oven = SceneKit.Make<CabinDoorWithLight>("Oven");
                left = SceneKit.Make<CabinDoor>("Left");
                right = SceneKit.Make<CabinDoor>("Right");
                var pair = SceneKit.Make<DoubleDoorManager>();
                portal = SceneKit.Make<OcclusionPortal>();
                Set(pair, "portal", portal);
                Set(pair, "doors", new[] { left, right });
            });
            Engine.Step();
            // The fridge and the light-door are checked through the same private fields,
            // pointLight and fridgeRunningAS.
            foreach (MonoBehaviour door in new MonoBehaviour[] { fridge, oven })
            {
                ((Iinteractable)door).Clicked();
                Assert.True(Get<Light>(door, "pointLight").enabled);
                // Open, the hum plays at full volume 1; shut, at 0.5.
                Assert.Equal(1f, Get<AudioSource>(door, "fridgeRunningAS").volume);
                // 0.55 s lets each swing finish before the next click.
                Engine.Run(0.55f);
                ((Iinteractable)door).Clicked();
                Engine.Run(0.55f);
                Assert.False(Get<Light>(door, "pointLight").enabled);
                Assert.Equal(0.5f, Get<AudioSource>(door, "fridgeRunningAS").volume);
            }

            // The portal is forced shut first, so only the doors can open it.
            portal.open = false;
            left.OpenDoor();
            right.OpenDoor();
            Engine.Run(0.55f);
            left.CloseDoor();
            Engine.Run(0.55f);
            // One door of the pair still open keeps the shared portal open.
            Assert.True(portal.open);
            right.CloseDoor();
            Engine.Run(0.55f);
            Assert.False(portal.open);
        }
    }
}
