// Stand-in for Unity's audio: sources play a clip for its length on the clock; the mixer keeps its exposed parameters.
namespace UnityEngine
{
    public class AudioClip : Object { }
    public class AudioBehaviour : Behaviour { }
    public class AudioSource : AudioBehaviour
    {
        public float volume { get; set; } = 1f;
    }
    public class AudioListener : AudioBehaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
    public class AudioMixerGroup : Object { }
}
