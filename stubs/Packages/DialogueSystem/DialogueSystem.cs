// Stand-in for the Dialogue System for Unity (PixelCrushers.DialogueSystem): conversations, the Lua variable table and the UI members the game sets.
namespace PixelCrushers { internal static class NamespaceMarker { } }
namespace PixelCrushers.DialogueSystem
{
    public static class DialogueManager { }
    public static class DialogueLua { }
    public class DialogueSystemController : UnityEngine.MonoBehaviour { }
    public class StandardDialogueUI : UnityEngine.MonoBehaviour { }
    public class StandardUIResponseButton : UnityEngine.MonoBehaviour { }
}
namespace PixelCrushers.DialogueSystem.Wrappers
{
    public class DialogueSystemController : PixelCrushers.DialogueSystem.DialogueSystemController { }
}
