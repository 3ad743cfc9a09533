/*
 * Runs the diner TV and its proximity sound on a stepped engine, calls the scene events by hand,
 * and checks the results. The first test follows the clip queue over time: the adverts play in
 * list order and wrap, a news broadcast cuts in and widens the audio range, and a toggle turns the
 * TV off after a short delay and back on. The second test moves the player and calls the door
 * events. It checks the distance volume outside and the fixed volume inside.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

namespace Tests.Pizzeria
{
    public class TVTests : GameTest
    {
        [Fact]
        public void AdvertsCycleTheNewsClipWidensTheRangeAndTheTVTurnsOffAndOn()
        {
            // The clip lengths set the timeline. News lasts 3 s, so 3.1 s after PlayNewsClip it
            // has ended and the queue has moved on.
            var adverts = new List<VideoClip> { Engine.CreateAsset<VideoClip>("Advert0", 4f), Engine.CreateAsset<VideoClip>("Advert1", 5f) };
            VideoClip news = Engine.CreateAsset<VideoClip>("News", 3f);
            PizzeriaTV tv = null;
            Engine.Build(() =>
            {
                tv = SceneKit.Make<PizzeriaTV>("DinerTV");
                Set(tv, "advertClips", adverts);
                Set(tv, "newsClip", news);
            });
            var video = Get<VideoPlayer>(tv, "videoPlayer");
            var sound = Get<AudioSource>(tv, "tvAudioSource");
            var screen = Get<MeshRenderer>(tv, "meshRenderer");
            var light = Get<GameObject>(tv, "tvLight");
            int offs = 0, ons = 0;
            tv.OnTVTurnedOff += () => offs++;
            tv.OnTVTurnedOn += () => ons++;

            Assert.Same(adverts[0], video.clip);
            Assert.True(video.isPlaying);
            Engine.Run(3.1f);
            // At 3.1 s into the first advert the range has settled at 11.5, checked to three
            // decimals. That is 4 units short of the news range of 15.5.
            Assert.Equal(11.5f, sound.maxDistance, 3);

            // The news broadcast (a scene event) is heard further; when it ends the next advert plays.
            tv.PlayNewsClip();
            Engine.Run(1f);
            Assert.Same(news, video.clip);
            Assert.Equal(15.5f, sound.maxDistance);
            Engine.Run(2.1f);
            Assert.Same(adverts[1], video.clip);
            // News right after an advert change keeps its range: the advert's fade is stopped.
            tv.PlayNewsClip();
            Engine.Run(1f);
            Assert.Equal(15.5f, sound.maxDistance);
            Engine.Run(2.1f);
            // After the second news the queue goes back to adverts[0], so the list wraps after its
            // last clip.
            Assert.Same(adverts[0], video.clip);
            Engine.Run(3.1f);
            Assert.Equal(11.5f, sound.maxDistance, 3);

            tv.ToggleTV();
            Engine.Run(0.1f);
            Assert.True(tv.isTurnedOn);
            Engine.Run(0.2f);
            // Turning off is not immediate: the TV is still on at 0.1 s and off by 0.3 s. Screen,
            // sound and light all go off, and OnTVTurnedOff is raised once.
            Assert.False(tv.isTurnedOn);
            Assert.False(screen.enabled);
            Assert.True(sound.mute);
            Assert.False(light.activeSelf);
            Assert.Equal(1, offs);

            // The count is reset so the check shows that the second toggle alone raises
            // OnTVTurnedOn once.
            ons = 0;
            tv.ToggleTV();
            Engine.Run(0.3f);
            Assert.True(screen.enabled && !sound.mute && light.activeSelf);
            Assert.Equal(1, ons);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OutsideTheTVIsLouderTheCloserThePlayerAndInsideItKeepsItsVolume()
        {
            PizzeriaTVAudioProximity proximity = null;
            Transform player = null;
            Engine.Build(() =>
            {
                proximity = SceneKit.Make<PizzeriaTVAudioProximity>("TVSound");
                player = new GameObject("Player").transform;
                proximity.player = player;
                proximity.minOutsideVolume = 0.2f;
            });
            var sound = Get<AudioSource>(proximity, "audioSource");

            player.position = new Vector3(0f, 0f, 5.5f);
            Engine.Step();
            // At z = 5.5 the volume lies between minOutsideVolume (0.2) and 1. At z = 20 it drops
            // to the minimum and the player counts as out of range.
            Assert.Equal(0.6f, sound.volume, 3);
            Assert.True(proximity.playerInsideRange);
            player.position = new Vector3(0f, 0f, 20f);
            Engine.Step();
            Assert.Equal(0.2f, sound.volume, 3);
            Assert.False(proximity.playerInsideRange);

            // The door triggers (scene events) tell it the player went in and out.
            proximity.InsidePizzeria();
            Engine.Step();
            // Inside the diner the volume is held at 1 whatever the distance. Going out returns it
            // to the distance value, which is 0.2 here.
            Assert.Equal(1f, sound.volume);
            proximity.OutsidePizzeria();
            Engine.Step();
            Assert.Equal(0.2f, sound.volume, 3);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
