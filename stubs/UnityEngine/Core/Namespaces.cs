// Stand-in for Unity namespaces that the code imports without using anything from them (UnityEngine.UIElements, UnityEngine.PlayerLoop, UnityEngine.Playables).
namespace UnityEngine.UIElements { internal static class NamespaceMarker { } }
namespace UnityEngine.PlayerLoop { internal static class NamespaceMarker { } }
namespace UnityEngine.Playables { internal static class NamespaceMarker { } }
