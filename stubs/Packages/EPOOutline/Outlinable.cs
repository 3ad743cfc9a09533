// Stand-in for Easy Performant Outline (EPOOutline): an outline component that keeps its values.
namespace EPOOutline
{
    public class Outlinable : UnityEngine.MonoBehaviour { }
}
