using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.Events;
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
            var open = new[] { Engine.CreateAsset<AudioClip>("DoorOpen1", 1f), Engine.CreateAsset<AudioClip>("DoorOpen2", 1f) };
            var close = Engine.CreateAsset<AudioClip>("DoorClose", 1f);
            Engine.Build(() =>
            {
                door = SceneKit.Make<CabinDoor>("BedroomDoor");
                door.isPlayerInsideBedroom = true;
                var sounds = SceneKit.Make<DoorAudioManager>();
                Set(sounds, "doorAudios", new List<DoorAudios> { new DoorAudios { doorType = DoorType.Rotate, openSoundList = open, closeSoundList = new[] { close } } });
                Set(sounds, "doors", new[] { door });
            });
            ServiceKit.Mixer();
            var events = new List<string>();
            door.OnDoorOpened += () => events.Add("opened");
            door.OnDoorClosed += () => events.Add("closed");
            door.OnAfterDoorClosed += () => events.Add("after");
            AudioSource source = Get<AudioSource>(door, "doorAudioSource");
            Engine.Step();

            Rigs.Click(player, door.gameObject);
            Assert.True(door.IsOpen);
            Assert.Contains(Engine.Played, p => p.source == source && System.Array.IndexOf(open, p.clip) >= 0);
            Assert.Equal(-10f, ServiceKit.Level("AmbienceVolume")); // the bedroom hears the house
            Rigs.Click(player, door.gameObject); // still swinging: ignored
            Engine.Run(0.5f);
            Assert.Equal(270f, door.transform.localEulerAngles.y, 1);
            Assert.True(door.IsOpen);

            Rigs.Click(player, door.gameObject);
            Assert.False(door.IsOpen);
            Engine.Run(0.2f);
            Assert.Equal(close, Engine.Played[^1].clip);
            Engine.Run(0.35f);
            Assert.Equal(0f, door.transform.localEulerAngles.y, 1);
            Assert.Equal(new[] { "opened", "closed", "after" }, events);
            Assert.Equal(-18f, ServiceKit.Level("AmbienceVolume"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LockedDoorRattlesUntilThePlayerHasTheKey()
        {
            var door = SceneKit.Make<CabinDoor>("ShedDoor");
            Set(door, "lockedSound", Engine.CreateAsset<AudioClip>("Rattle", 1f));
            door.isLocked = true;
            Engine.Step();
            var click = (Iinteractable)door;
            click.Clicked();
            Assert.False(door.IsOpen);
            Assert.Equal("Rattle", Engine.Played[^1].clip.name);
            door.hasKey = true;
            click.Clicked();
            Assert.True(door.IsOpen && !door.isLocked);
            door.SetInteractable(false);
            Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), door.gameObject.layer);
        }

        [Fact]
        public void RestroomDoorTurnsWithItsSoundsOpensThePortalAndSetsTheAmbience()
        {
            var player = Rigs.Player<OfficeLayoutPlayerController>();
            OneSidedDoor door = null;
            OcclusionPortal portal = null;
            PlayerInsideTrigger inside = null, outside = null;
            Engine.Build(() =>
            {
                door = SceneKit.Make<OneSidedDoor>("RestroomDoor");
                Set(door, "openLocalRotation", new Vector3(0f, 100f, 0f));
                Set(door, "adjustAmbience", true);
                portal = SceneKit.Make<OcclusionPortal>();
                portal.open = false;
                Set(door, "occlusionPortal", portal);
                foreach (string zone in new[] { "Inside", "Outside" })
                {
                    var trigger = new GameObject(zone, typeof(BoxCollider)).AddComponent<PlayerInsideTrigger>();
                    trigger.playerGameObject = player.gameObject;
                    Set(door, zone.ToLower() + "Trigger", trigger);
                    if (zone == "Inside") inside = trigger; else outside = trigger;
                }
            });
            ServiceKit.Mixer();
            var afterOpening = 0;
            Get<UnityEvent>(door, "AfterOpening").AddListener(() => afterOpening++);
            Engine.Step();
            inside.isPlayerInside = true;

            Rigs.Click(player, door.gameObject);
            Assert.Equal(0f, ServiceKit.Level("AmbienceVolume"));
            Assert.True(portal.open);
            Assert.Equal(Get<AudioClip>(door, "openSound"), Engine.Played[^1].clip);
            Engine.Run(0.6f);
            Assert.True(door.IsOpen);
            Assert.Equal(100f, Get<Transform>(door, "doorTransform").localEulerAngles.y, 1);
            Assert.Equal(1, afterOpening);

            Rigs.Click(player, door.gameObject);
            Assert.True(portal.open); // sound passes until it is shut
            Engine.Run(0.6f);
            Assert.False(door.IsOpen || portal.open);
            Assert.Equal(Get<AudioClip>(door, "closeSound"), Engine.Played[^1].clip);
            Assert.Equal(-10f, ServiceKit.Level("AmbienceVolume"));
            Assert.False(outside.isPlayerInside);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PizzeriaDoorIsBlockedWhileItSwingsAndClosingSetsTheRoomAmbience()
        {
            var door = SceneKit.Make<PizzeriaDoor>("DinerDoor");
            var layer = door.gameObject.AddComponent<SwitchObjectLayer>();
            Set(door, "switchObjectLayer", layer);
            ServiceKit.Mixer().SetFloat("AmbienceVolume", -10f);
            Engine.Step();
            Assert.Equal(2, door.gameObject.layer);
            door.InteractibleTrue();
            var click = (Iinteractable)door;
            click.Clicked();
            Assert.True(door.isOpen && !door.isInteractible);
            Assert.Equal(0f, ServiceKit.Level("AmbienceVolume"));
            Engine.Run(1.05f);
            Assert.True(door.isInteractible);
            Assert.Equal(0, door.gameObject.layer);

            door.PlayerInTrigger();
            click.Clicked();
            Engine.Run(0.75f);
            Assert.Equal(Get<AudioClip>(door, "doorCloseSound"), Engine.Played[^1].clip);
            Engine.Run(0.3f);
            Assert.Equal(0f, door.transform.localEulerAngles.y, 1);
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
            foreach (MonoBehaviour door in new MonoBehaviour[] { fridge, oven })
            {
                var light = Get<Light>(door, "pointLight");
                var hum = Get<AudioSource>(door, "fridgeRunningAS");
                ((Iinteractable)door).Clicked();
                Assert.True(light.enabled);
                Assert.Equal(1f, hum.volume);
                Engine.Run(0.55f);
                ((Iinteractable)door).Clicked();
                Engine.Run(0.55f);
                Assert.False(light.enabled);
                Assert.Equal(0.5f, hum.volume);
            }
            Assert.Equal(Get<AudioClip>(fridge, "fridgeCloseSound"), Get<AudioSource>(fridge, "doorAudioSource").clip);

            portal.open = false;
            left.OpenDoor();
            right.OpenDoor();
            Engine.Run(0.55f);
            left.CloseDoor();
            Engine.Run(0.55f);
            Assert.True(portal.open);
            right.CloseDoor();
            Engine.Run(0.55f);
            Assert.False(portal.open);
        }
    }
}
