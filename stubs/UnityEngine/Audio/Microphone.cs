// Stand-in for Unity's Microphone: the player's microphone is the host's (Engine.MicrophoneLevel; none
// by default). While it records, its clip fills at its frequency on the clock, each sample at the level
// the host sets.
namespace UnityEngine
{
    public static class Microphone
    {
        static AudioClip recording;
        static float startTime;

        public static string[] devices => Engine.MicrophoneLevel.HasValue ? new[] { "Microphone" } : new string[0];

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (!Engine.MicrophoneLevel.HasValue) return null;
            startTime = Time.unscaledTime;
            return recording = new AudioClip { name = "Microphone", length = lengthSec, frequency = frequency, sample = () => Engine.MicrophoneLevel ?? 0f };
        }

        /// <summary>The sample the recording has reached in its clip (it wraps round when looping).</summary>
        public static int GetPosition(string deviceName)
        {
            if (recording == null) return 0;
            int total = Mathf.Max(1, (int)(recording.length * recording.frequency));
            return (int)((Time.unscaledTime - startTime) * recording.frequency) % total;
        }

        public static void End(string deviceName) => recording = null;
    }

    public static partial class Engine
    {
        /// <summary>What the player's microphone hears (a sample level, 0 to 1); null when there is no microphone.</summary>
        public static float? MicrophoneLevel { get; set; }
    }
}
