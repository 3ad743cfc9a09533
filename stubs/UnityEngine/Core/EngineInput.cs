// Stand-in for the Unity player's input devices: the host's side of Input (not Unity API).
namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Holds a key (or mouse button, KeyCode.Mouse0...) down; GetKeyDown is true during the next frame.</summary>
        public static void Press(KeyCode key) => Input.Press(key);

        /// <summary>Lets a held key go; GetKeyUp is true during the next frame.</summary>
        public static void Release(KeyCode key) => Input.Release(key);

        /// <summary>Presses the key for one frame, then releases it in the following frame.</summary>
        public static void Tap(KeyCode key)
        {
            Input.Press(key);
            Step();
            Input.Release(key);
            Step();
        }

        /// <summary>Sets an input axis ("Horizontal", "Vertical"; "Mouse X", "Mouse Y" and "Mouse ScrollWheel" last one frame).</summary>
        public static void SetAxis(string axis, float value) => Input.SetAxis(axis, value);

        /// <summary>Moves the mouse cursor to a screen position.</summary>
        public static void MoveMouse(Vector3 screenPosition) => Input.mousePosition = screenPosition;

        /// <summary>Types text: Input.inputString holds it during the next frame.</summary>
        public static void Type(string text) => Input.inputString = text;
    }
}

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Whether the game has asked the player to quit (Application.Quit).</summary>
        public static bool QuitRequested => Application.quitRequested;

        /// <summary>The URLs the game has opened in the browser (Application.OpenURL), in order.</summary>
        public static System.Collections.Generic.IReadOnlyList<string> OpenedUrls => Application.openedUrls;
    }
}
