// Stand-in for Unity's video (UnityEngine.Video): a player plays its clip for the clip's length on the
// clock (it does not loop) and raises loopPointReached at its end; nothing is shown.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; internal set; }
    }

    public class VideoPlayer : Behaviour, ITickable
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        VideoClip current;

        /// <summary>A new clip stops the one playing; Play starts it.</summary>
        public VideoClip clip
        {
            get => current;
            set
            {
                if (value != current) Stop();
                current = value;
            }
        }

        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public double time { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        void OnDisable() => Stop();

        void ITickable.Tick()
        {
            if (!isPlaying || clip == null) return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            Stop();
            loopPointReached?.Invoke(this);
        }
    }
}
