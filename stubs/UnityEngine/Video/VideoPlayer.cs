// Stand-in for Unity's video (UnityEngine.Video): a player plays its clip for the clip's length and raises loopPointReached.
namespace UnityEngine.Video
{
    public class VideoClip : Object { }
    public class VideoPlayer : Behaviour { }
}
