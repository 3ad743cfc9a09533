/*
 * Tests that music kept alive across a scene load plays on in the next scene and then fades out
 * there. Each test installs scene handling in the constructor, starts in a named scene and builds
 * a looping source with Music. It then attaches the keep-alive component, loads the target scene
 * and checks volume or the component at fixed times.
 */
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Services
{
    public class MusicTests : GameTest
    {
        public MusicTests() => Scenes.Install();

        /// <summary>
        /// Makes a looping, already playing AudioSource whose clip lasts the given seconds, long
        /// enough not to end during a test.
        /// </summary>
        static AudioSource Music(string name, float seconds)
        {
            var source = SceneKit.Make<AudioSource>(name);
            source.clip = Engine.CreateAsset<AudioClip>(name, seconds);
            source.loop = true;
            source.Play();
            return source;
        }

        [Fact]
        public void RoadTripMusicPlaysOnIntoThePizzeriaThenFadesAndGoes()
        {
            Engine.StartScene("RoadTripLoop");
            AudioSource source = null;
            DontDestroyRoadTripMusic music = null;
            Engine.Build(() =>
            {
                source = Music("RoadTripMusic", 120f);
                music = source.gameObject.AddComponent<DontDestroyRoadTripMusic>();
                Set(music, "audioSource", source);
            });
            Engine.Run(1f);
            // Loads the scene the way the road-trip end does.
            SceneManager.LoadScene("Pizzeria"); // RoadTripGameManager.EndScene
            Engine.Step();
            Assert.Equal("Pizzeria", SceneManager.GetActiveScene().name);
            // Unity's overloaded == makes a destroyed component compare equal to null, so this
            // checks the component survived the load.
            Assert.True(music != null && source.isPlaying);

            // Volume stays at 1 for 3.9 s after the load, is about half at 5.9 s, and by 8.1 s the
            // component is gone.
            Engine.Run(3.9f);
            Assert.Equal(1f, source.volume);
            Engine.Run(2f);
            Assert.InRange(source.volume, 0.4f, 0.6f);
            Engine.Run(2.2f);
            Assert.True(music == null);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CreditsLoopKeptFromTheEpilogueFadesOutInTheCredits()
        {
            Engine.StartScene("EpilogueEndGame");
            AudioSource source = null;
            Engine.Build(() =>
            {
                source = Music("CreditsLoop", 90f);
                source.gameObject.AddComponent<DontDestroyCreditsMusic>().audioSource = source;
            });
            Engine.Step();
            // SceneBuilder adds a CreditsManager when CreditsScene loads.
            Engine.SceneBuilder = name => { if (name == "CreditsScene") SceneKit.Make<CreditsManager>(); };
            SceneManager.LoadScene("CreditsScene");
            Engine.Step();
            Assert.True(source.isPlaying);
            // The volume is about half at 2.5 s after the load and reaches 0 by 5.1 s.
            Engine.Run(2.5f);
            Assert.InRange(source.volume, 0.4f, 0.6f);
            Engine.Run(2.6f);
            Assert.Equal(0f, source.volume);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
