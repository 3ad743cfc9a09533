// Stand-in for the Bezier Path Creator package (PathCreation): a path through its points, computed for real.
namespace PathCreation
{
    public class PathCreator : UnityEngine.MonoBehaviour { }
    public class VertexPath { }
}
namespace PathCreation.Examples { internal static class NamespaceMarker { } }
