// Stand-in for DOTween (DG.Tweening): tweens interpolate on the Unity stand-in's clock.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public abstract class Tween { }
    public abstract class Tweener : Tween { }
    public sealed class Sequence : Tween { }
    public static class DOTween { }
}
namespace DG.Tweening.Core { internal static class NamespaceMarker { } }
