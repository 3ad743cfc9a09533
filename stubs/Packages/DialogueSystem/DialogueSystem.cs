// Stand-in for the Dialogue System for Unity (PixelCrushers.DialogueSystem): one conversation at a time with
// its actor and conversant, the Lua variable table, and the UI members the game sets. The dialogue database
// is content: what a conversation says, and when it ends, is the host's part (PackageHost).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PixelCrushers { internal static class NamespaceMarker { } }

namespace PixelCrushers.DialogueSystem
{
    public static class DialogueManager
    {
        internal static string conversation;
        internal static Transform actor, conversant;
        internal static int entryID;
        internal static readonly List<string> started = new List<string>();

        static DialogueManager() => Engine.OnReset += () => { conversation = null; actor = conversant = null; started.Clear(); };

        public static void StartConversation(string title) => StartConversation(title, null, null, -1);

        // With no participant given, the Dialogue Manager's own object takes the part (the database that
        // names the actors is content). Each participant gets OnConversationStart with the other one.
        public static void StartConversation(string title, Transform actor, Transform conversant, int initialDialogueEntryID)
        {
            if (conversation != null)
            {
                Debug.LogWarning($"Dialogue System: conversation '{conversation}' is still running; '{title}' is not started.");
                return;
            }
            Transform manager = Object.FindObjectOfType<DialogueSystemController>()?.transform;
            conversation = title;
            DialogueManager.actor = actor ?? manager;
            DialogueManager.conversant = conversant ?? manager;
            entryID = initialDialogueEntryID;
            started.Add(title);
            Tell("OnConversationStart");
        }

        public static void StopConversation()
        {
            if (conversation == null) return;
            conversation = null;
            Tell("OnConversationEnd");
            actor = conversant = null;
        }

        static void Tell(string message)
        {
            Transform a = actor, c = conversant;
            if (a != null) a.gameObject.SendMessage(message, c);
            if (c != null && c != a) c.gameObject.SendMessage(message, a);
        }
    }

    public static class DialogueLua
    {
        static readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        static DialogueLua() => Engine.OnReset += variables.Clear;

        public static void SetVariable(string variable, object value) => variables[variable] = value;

        public static Lua.Result GetVariable(string variable) => new Lua.Result(variables.TryGetValue(variable, out object v) ? v : null);
    }

    public static class Lua
    {
        public struct Result
        {
            readonly object value;

            internal Result(object value) { this.value = value; }

            // A number as an int; a numeric string is read; anything else (nil, booleans, text) is 0.
            public int asInt
            {
                get
                {
                    switch (value)
                    {
                        case null: case bool _: return 0;
                        case string s: return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
                        default: return (int)Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    }
                }
            }
        }
    }

    public class DialogueSystemController : MonoBehaviour
    {
        public StandardDialogueUI dialogueUI;
    }

    public class StandardDialogueUI : MonoBehaviour { }

    // The game's copy of this asset was customised with the square marker beside each response.
    public class StandardUIResponseButton : MonoBehaviour
    {
        public GameObject square;
    }
}

namespace PixelCrushers.DialogueSystem.Wrappers
{
    public class DialogueSystemController : PixelCrushers.DialogueSystem.DialogueSystemController { }
}
