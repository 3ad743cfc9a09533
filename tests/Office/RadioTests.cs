/*
 * Checks that clicking the office radio presses its button to the configured on position, plays
 * the on sound, and starts one of its two tracks at that track's own volume about a second later.
 * A second click is expected to stop the music, play the off sound and put the button back at
 * rest. The radio and its tracks are added in OfficeRig.Build's callback, and the player stands up
 * before clicking.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Office
{
    public class RadioTests : GameTest
    {
        [Fact]
        public void RadioClickPressesTheButtonAndPlaysARandomTrackASecondLaterUntilClickedOff()
        {
            OfficeRadio radio = null;
            AudioAndVolume[] tracks = null;
            var office = OfficeRig.Build(o =>
            {
                var body = new GameObject("Radio", typeof(BoxCollider));
                radio = body.AddComponent<OfficeRadio>();
                SceneKit.Fill(radio);
                // The two 60-second tracks have different volumes, so the volume check shows which
                // track was picked.
                tracks = new[]
                {
                    new AudioAndVolume { audioClip = Engine.CreateAsset<AudioClip>("Jazz", 60f), volume = 0.4f },
                    new AudioAndVolume { audioClip = Engine.CreateAsset<AudioClip>("News", 60f), volume = 0.6f },
                };
                OfficeRig.Wire(radio, ("tracks", tracks), ("localOnPosition", new Vector3(0f, -0.01f, 0f)),
                    ("radioOnSFX", new AudioAndVolume { audioClip = Engine.CreateAsset<AudioClip>("ButtonOn", 0.2f), volume = 1f }),
                    ("radioOffSFX", new AudioAndVolume { audioClip = Engine.CreateAsset<AudioClip>("ButtonOff", 0.2f), volume = 1f }));
            });
            office.Start();
            office.GetUp();
            var music = Get<AudioSource>(radio, "radioAudioSource");
            var button = Get<AudioSource>(radio, "radioButtonAudioSource");

            office.Click(radio.gameObject);
            Assert.True(radio.radioEnabled);
            // The button is expected at the wired localOnPosition, -0.01 on y, compared to three
            // decimals.
            Assert.Equal(-0.01f, Get<Transform>(radio, "playButton").localPosition.y, 3);
            Assert.Equal("ButtonOn", button.clip.name);
            Assert.True(button.isPlaying);
            Engine.Run(0.8f);
            // Music is silent 0.8 seconds after the click and playing by 1.1 seconds, so it starts
            // between the two.
            Assert.False(music.isPlaying);
            Engine.Run(0.3f);
            Assert.True(music.isPlaying);
            // Find matches the playing clip to its track entry, since the random pick may be
            // either track.
            AudioAndVolume track = System.Array.Find(tracks, t => t.audioClip == music.clip);
            Assert.Equal(track.volume, music.volume);

            office.Click(radio.gameObject);
            Assert.False(radio.radioEnabled);
            Assert.False(music.isPlaying);
            Assert.Equal("ButtonOff", button.clip.name);
            // Switching off puts the button back at local zero.
            Assert.Equal(Vector3.zero, Get<Transform>(radio, "playButton").localPosition);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
