// Stand-in for the Unity player's content: the host's side of assets (not Unity API). The assets of the
// game (clips, sprites, mixers, animator controllers, string tables) are content, not code, and are not
// in the repository; the host registers or makes blank ones here, and sees what was played.
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.Video;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Each sound started (Play, PlayDelayed when it starts, PlayOneShot): the source and the clip.</summary>
        public static readonly List<(AudioSource source, AudioClip clip)> Played = new List<(AudioSource, AudioClip)>();

        /// <summary>Registers the asset that Resources.Load returns for the path. Loaded assets live for the process, as in a player.</summary>
        public static void AddResource(string path, Object asset) => Resources.Register(path, asset);

        /// <summary>Makes a blank asset with a name; clips (audio, video, animation) get the given length in seconds.</summary>
        public static T CreateAsset<T>(string name, float seconds = 0f) where T : Object
        {
            var asset = (T)Resources.Blank(typeof(T), name);
            if (asset is AudioClip audio) audio.length = seconds;
            else if (asset is VideoClip video) video.length = seconds;
            else if (asset is AnimationClip animation) animation.length = seconds;
            return asset;
        }

        /// <summary>Exposes parameters on a mixer (at 0 dB), as the mixer asset would; the others cannot be set.</summary>
        public static void Expose(AudioMixer mixer, params string[] parameters)
        {
            foreach (string p in parameters) mixer.exposed[p] = 0f;
        }

        /// <summary>Gives an animator the states of its controller, each named after its clip and lasting its length;
        /// the first is the default state.</summary>
        public static void AddAnimatorStates(Animator animator, params AnimationClip[] clips) => animator.AddStates(clips);

        /// <summary>Adds an entry to a localization string table.</summary>
        public static void AddLocalizedString(string table, string key, string value)
            => Localization.Settings.LocalizedStringDatabase.entries[(table, key)] = value;

        static void ResetAssets()
        {
            Played.Clear();
            MicrophoneLevel = null;
            Localization.Settings.LocalizedStringDatabase.entries.Clear();
        }
    }
}
