/*
 * Checks the audio helpers that fade mixer levels and source volumes over time, stepping the
 * engine and reading levels partway through and at the end. The tests cover the office ambience
 * levels for the computer and for the player's position, and the jukebox and TV room volumes,
 * where a later fade replaces an earlier one. They also cover the fade coroutine with its delay,
 * callback and volume reset.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class AudioTests : GameTest
    {
        [Fact]
        public void OfficeAmbienceStartsAtItsLevelFadesOutAtTheComputerAndBack()
        {
            Scenes.MainMixer();
            OfficeSceneAmbienceUpdater ambience = null;
            Engine.Build(() =>
            {
                ambience = SceneKit.Make<OfficeSceneAmbienceUpdater>();
                Set(ambience, "officeSceneStartAmbience", -4f);
            });
            Engine.Step();
            ambience.OnOfficeSceneStart();
            Assert.Equal(-4f, ServiceKit.Level("AmbienceVolume"));

            // The computer (ComputerManager) fades the room out over 2 s while the desktop is up, and back.
            ambience.FadeAmbienceToComputer(2f);
            Engine.Run(1f);
            // Halfway through the 2 s fade, a straight line from -4 to -80 would be at -42, which
            // lies inside the accepted range.
            Assert.InRange(ServiceKit.Level("AmbienceVolume"), -45f, -39f);
            Engine.Run(1.05f);
            Assert.Equal(-80f, ServiceKit.Level("AmbienceVolume"));
            ambience.FadeAmbienceToExitComputer(2f);
            Engine.Run(2.05f);
            Assert.Equal(-4f, ServiceKit.Level("AmbienceVolume"));

            ambience.FadeGameSoundToCustom(-80f, 1f);
            // With the game sound faded out and the player deep inside, the ambience settles at
            // -18. FadeAmbienceToPlayer(false) then moves it to -10 within 0.5 s.
            ambience.SetPlayerDeepInside();
            Engine.Run(1.05f);
            Assert.Equal((-80f, -18f), (ServiceKit.Level("GameVolume"), ServiceKit.Level("AmbienceVolume")));
            ambience.FadeAmbienceToPlayer(false, 0.5f);
            Engine.Run(0.55f);
            Assert.Equal(-10f, ServiceKit.Level("AmbienceVolume"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RoomVolumesFadeToTheirTargetsAndALaterFadeWins()
        {
            var handler = SceneKit.Make<IndoorAudioHandler>();
            var jukebox = SceneKit.Make<AudioSource>("Jukebox");
            handler.audioDataList = new List<AudioData> { new AudioData { audioSource = jukebox, insideVolume = 0.8f, outsideVolume = 0.2f } };
            var tv = SceneKit.Make<TvVolumeController>();
            tv.insideRoomVolume = 1f;
            tv.outsideRoomVolume = 0.1f;
            Engine.Step();

            handler.SetVolumeOutsideRoom();
            Engine.Run(0.25f);
            // At 0.25 s the jukebox is partway from 0.8 to 0.2, and by 0.55 s it has arrived, so
            // the fade takes about half a second.
            Assert.InRange(jukebox.volume, 0.5f, 0.7f);
            Engine.Run(0.3f);
            Assert.Equal(0.2f, jukebox.volume, 3);
            handler.SetVolumeInRoom();
            Engine.Run(0.55f);
            Assert.Equal(0.8f, jukebox.volume, 3);
            handler.SetVolumeInstantOutsideRoom();
            Assert.Equal(0.2f, jukebox.volume, 3);

            tv.SetVolumeOutsideRoom();
            Engine.Run(1f);
            // The in-room fade starts 1 s into the outside fade and ends at 1, so it replaces the
            // earlier fade instead of running alongside it.
            tv.SetVolumeInRoom();
            Engine.Run(2.05f);
            Assert.Equal(1f, tv.audioSource.volume, 3);
            // While the TV object is inactive, the fading call leaves the volume at 1. The instant
            // call sets 0.1 straight away.
            tv.gameObject.SetActive(false);
            tv.SetVolumeOutsideRoom();
            Assert.Equal(1f, tv.audioSource.volume, 3);
            tv.SetVolumeInstantOutsideRoom();
            Assert.Equal(0.1f, tv.audioSource.volume, 3);
        }

        [Fact]
        public void FadeToZeroStopsTheSoundAndPutsItsVolumeBack()
        {
            var runner = SceneKit.Make<CoroutineRunner>();
            var music = SceneKit.Make<AudioSource>("Music");
            music.clip = Engine.CreateAsset<AudioClip>("Song", 60f);
            music.volume = 0.6f;
            music.Play();
            bool done = false;
            // At 0.4 s the volume is still 0.6; by 1.55 s it is 0.3 and the callback has run. That
            // timing fits a 0.5 s wait followed by a 1 s fade.
            runner.StartTheCoroutine(FadeAudioSource.StartFade(music, 1f, 0.3f, 0.5f, () => done = true));
            Engine.Run(0.4f);
            Assert.Equal(0.6f, music.volume, 3);
            Engine.Run(1.15f);
            Assert.True(done);
            Assert.Equal(0.3f, music.volume, 3);

            runner.StartTheCoroutine(FadeAudioSource.FadeToZeroAndReset(music, 1f));
            Engine.Run(0.5f);
            // Halfway through the 1 s fade from 0.3 the volume is near 0.15. At the end the source
            // is stopped and its volume set back to 0.3.
            Assert.InRange(music.volume, 0.1f, 0.2f);
            Engine.Run(0.55f);
            Assert.False(music.isPlaying);
            Assert.Equal(0.3f, music.volume, 3);
        }
    }
}
