// Stand-in for the A* Pathfinding Project (Pathfinding): the code imports the namespace and uses nothing from it.
namespace Pathfinding { internal static class NamespaceMarker { } }
