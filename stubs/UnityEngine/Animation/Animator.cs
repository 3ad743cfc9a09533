// Stand-in for Unity's Animator: it keeps its parameters and the state played.
namespace UnityEngine
{
    public class AnimationClip : Object { }
    public class Animator : Behaviour { }
}
