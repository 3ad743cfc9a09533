/*
 * Tests the living room and bedroom TVs, the bedroom TV's volume, and the truck radio. Each test
 * builds the scene with the device it needs and reads its fields to check the renderer, light,
 * video player, audio and sounds played. Sounds counts Engine.Played entries for one clip, so the
 * on and off sounds are counted apart. SetCanBeTurnedOff switches a TV between staying on and
 * being switchable.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

namespace Tests.CabinDay
{
    public class TVTests : CabinTest
    {
        static int Sounds(AudioClip clip) => Engine.Played.FindAll(p => p.clip == clip).Count;

        [Fact]
        public void TheLivingRoomTVTurnsOnWithOneClickSoundItsLightAndAShowAndOffOnlyWhenAllowed()
        {
            InteractableTV tv = null;
            var scene = CabinDayScene.Build(s => tv = s.LivingRoomTV()).Start().OutOfTruck();
            var renderer = Get<MeshRenderer>(tv, "meshRenderer");
            var light = Get<GameObject>(tv, "tvLight");
            var player = Get<VideoPlayer>(tv, "videoPlayer");
            AudioClip onSound = Get<AudioClip>(tv, "tvTurnOnSFX"), offSound = Get<AudioClip>(tv, "tvTurnOffSFX");
            int turnedOn = 0;
            // The counter shows the turn-on event fires once.
            tv.OnLivingRoomTVTurnedOn += () => turnedOn++;
            Assert.False(renderer.enabled);
            Assert.False(light.activeSelf);
            // Before the click the screen is dark, the light off and the audio muted.
            Assert.True(Get<AudioSource>(tv, "tvAudioSource").mute);

            scene.Click(tv.gameObject);
            Assert.True(renderer.enabled);
            Assert.Same(Get<Material>(tv, "tvOnMaterial"), renderer.sharedMaterial);
            Assert.False(Get<AudioSource>(tv, "tvAudioSource").mute);
            Assert.True(light.activeSelf);
            Assert.True(player.isPlaying);
            Assert.Equal("Show1", player.clip.name);
            Assert.Equal(1, Sounds(onSound));
            Assert.Equal(1, turnedOn);

            // Mike is watching: the TV stays on.
            scene.Click(tv.gameObject);
            // The second click is refused with the MikeTV subtitle while turning off is not
            // allowed.
            Assert.Equal("MikeTV", scene.Subtitle);
            Assert.True(renderer.enabled);

            tv.SetCanBeTurnedOff(true, false);
            // After 20.1 seconds the video has moved on from Show1; the off click then plays only
            // the off sound, so the on count stays at 1.
            Engine.Run(20.1f);
            Assert.NotEqual("Show1", player.clip.name);
            scene.Click(tv.gameObject);
            Assert.False(renderer.enabled);
            Assert.False(light.activeSelf);
            Assert.Equal(1, Sounds(offSound));
            Assert.Equal(1, Sounds(onSound));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheTVsLightComesBackOnlyWhileItIsOnAndItsShowsNeverRepeatBackToBack()
        {
            InteractableTV tv = null;
            var scene = CabinDayScene.Build(s => tv = s.LivingRoomTV()).Start().OutOfTruck();
            var light = Get<GameObject>(tv, "tvLight");
            var player = Get<VideoPlayer>(tv, "videoPlayer");
            // With the TV off the light call does nothing; after TurnOn and a manual switch-off it
            // brings the light back.
            tv.TurnOnLightIfTVIsOn();
            Assert.False(light.activeSelf);
            tv.TurnOn(false);
            light.SetActive(false);
            tv.TurnOnLightIfTVIsOn();
            Assert.True(light.activeSelf);

            var shown = new Dictionary<string, int>();
            string last = player.clip.name;
            // 300 switches over three clips average 100 each; each count must fall in 70 to 130,
            // and no switch may give the clip just shown.
            for (int i = 0; i < 300; i++)
            {
                tv.SwitchToRandomVideo();
                Assert.NotEqual(last, player.clip.name);
                last = player.clip.name;
                shown[last] = shown.TryGetValue(last, out int n) ? n + 1 : 1;
            }
            Assert.Equal(3, shown.Count);
            Assert.All(shown.Values, n => Assert.InRange(n, 70, 130));

            // At dinner the TV is locked on and moves over to the eating-time clips at once.
            tv.SetCanBeTurnedOff(false, true);
            // With turning off locked and eating on, one frame is enough to move to a clip whose
            // name starts with Eating.
            Engine.Step();
            Assert.StartsWith("Eating", player.clip.name);
            Assert.False(tv.isPlayingNonEatingSequenceVideo);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheTruckRadioPlaysItsOpeningSongThenOthersAndIsMutedByAClickOnlyOnFoot()
        {
            var scene = CabinDayScene.Build().Start();
            Radio radio = scene.radio;
            // The truck radio starts on BeSincere, already playing.
            Assert.Equal("BeSincere", radio.audioSource.clip.name);
            Assert.True(radio.audioSource.isPlaying);
            Assert.False(radio.isStopped);

            // From the driver's seat the radio is out of reach.
            Engine.SetAxis("Vertical", 1f);
            // One frame of forward input with the player still in the truck; the radio's click is
            // then ignored.
            Engine.Step();
            Engine.SetAxis("Vertical", 0f);
            ((Iinteractable)radio).Clicked();
            Assert.False(radio.isStopped);

            // After 19 seconds a RadioSong clip is playing.
            Engine.Run(19f);
            Assert.StartsWith("RadioSong", radio.audioSource.clip.name);
            scene.OutOfTruck();
            // Muting sets the volume to 0 and plays the button sound; a second click restores the
            // volume saved here.
            float volume = radio.audioSource.volume;
            scene.Click(radio.gameObject);
            Assert.True(radio.isStopped);
            Assert.Equal(0f, radio.audioSource.volume);
            Assert.True(radio.buttonSoundAS.isPlaying);
            scene.Click(radio.gameObject);
            Assert.False(radio.isStopped);
            Assert.Equal(volume, radio.audioSource.volume);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheBedroomTVTogglesItsVideoStaysOnWhileLockedAndIsHeardInTheRoomWithTheDoorOpen()
        {
            InteractableTVBedroom tv = null;
            TvVolumeController volume = null;
            var scene = CabinDayScene.Build(s =>
            {
                tv = SceneKit.Make<InteractableTVBedroom>("BedroomTV");
                s.house.usptairsTvVolumeControl = volume = SceneKit.Make<TvVolumeController>("BedroomTVVolume");
                volume.insideRoomVolume = 0.8f;
            }).Start().OutOfTruck();
            var player = Get<VideoPlayer>(tv, "videoPlayer");
            // The bedroom TV gets a 60-second clip made by the test.
            player.clip = Engine.CreateAsset<VideoClip>("LateShow", 60f);
            bool on = false;
            tv.OnTVTurnedOn += () => on = true;
            tv.OnTVTurnedOff += () => on = false;

            scene.Click(tv.gameObject);
            Assert.True(on && player.isPlaying);
            // While locked on, a second click gives ShowWasOn and the video keeps playing.
            scene.Click(tv.gameObject);
            Assert.Equal("ShowWasOn", scene.Subtitle);
            Assert.True(player.isPlaying);
            // Once allowed, the click fires OnTVTurnedOff, stops the video and shows the off
            // material.
            tv.SetCanBeTurnedOff(true);
            scene.Click(tv.gameObject);
            Assert.False(on || player.isPlaying);
            Assert.Same(Get<Material>(tv, "tvOffMaterial"), Get<MeshRenderer>(tv, "meshRenderer").sharedMaterial);

            volume.audioSource.volume = 0.1f;
            // With the door shut the call leaves the volume at 0.1.
            scene.house.SetTvVolumeIfDoorOpen();
            Engine.Run(1f);
            Assert.Equal(0.1f, volume.audioSource.volume);
            scene.house.upstairsBedroomDoor.OpenDoor();
            // With the door open the volume rises to insideRoomVolume, 0.8, over about two
            // seconds; a linear fade would be at 0.45 after one.
            scene.house.SetTvVolumeIfDoorOpen();
            Engine.Run(1f);
            Assert.InRange(volume.audioSource.volume, 0.3f, 0.6f);
            Engine.Run(1.1f);
            Assert.Equal(0.8f, volume.audioSource.volume, 2);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
