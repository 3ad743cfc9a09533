// Stand-in for Unity's audio: a source plays its clip for the clip's length on the clock (real time,
// faster or slower with its pitch, forever when looping); one-shots play beside it. Nothing is heard:
// every sound started is listed for the host (Engine.Played). The mixer keeps its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal System.Func<float> sample;

        public float length { get; internal set; }
        public int frequency { get; internal set; } = 44100;

        /// <summary>Reads samples from an offset; a blank clip is silence, a microphone's holds what it hears.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++) data[i] = sample?.Invoke() ?? 0f;
            return true;
        }
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour, ITickable
    {
        bool playing;
        float delay = -1f, oneShotsLeft;
        AudioClip current;

        /// <summary>A different clip stops the one playing and starts from its beginning at the next Play.</summary>
        public AudioClip clip
        {
            get => current;
            set
            {
                if (value == current) return;
                current = value;
                playing = false;
                delay = -1f;
                time = 0f;
            }
        }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float maxDistance { get; set; } = 500f;
        public float time { get; set; }

        public bool isPlaying => playing || oneShotsLeft > 0f;

        /// <summary>Starts the clip where it stands (from the start again when it is playing or ran to its end).</summary>
        public void Play()
        {
            delay = -1f;
            if (clip == null || !Playable()) return;
            if (playing || time >= clip.length) time = 0f;
            playing = true;
            Engine.Played.Add((this, clip));
        }

        public void PlayDelayed(float delay)
        {
            Stop();
            this.delay = delay;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !Playable()) return;
            oneShotsLeft = Mathf.Max(oneShotsLeft, clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
            Engine.Played.Add((this, clip));
        }

        public void Pause() => playing = false;

        public void Stop()
        {
            playing = false;
            delay = -1f;
            oneShotsLeft = 0f;
            time = 0f;
        }

        bool Playable()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        void OnDisable() => Stop();

        void ITickable.Tick()
        {
            float dt = Time.unscaledDeltaTime;
            oneShotsLeft = Mathf.Max(0f, oneShotsLeft - dt);
            if (delay >= 0f && (delay -= dt) < 0f) Play();
            else if (playing && clip != null)
            {
                time += dt * pitch;
                if (time < clip.length) return;
                if (loop) time = clip.length > 0f ? time % clip.length : 0f;
                else { time = clip.length; playing = false; }
            }
        }
    }

    public class AudioListener : AudioBehaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>Sets an exposed parameter; a name the mixer does not expose changes nothing.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object { }
}
