// Stand-in for Unity's Application, Screen, Cursor and GUIUtility: the player window's state.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The URLs opened, in order (the player would hand them to the browser).</summary>
        internal static readonly List<string> openedUrls = new List<string>();

        public static bool isPlaying => true;

        internal static bool quitRequested;

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("Opening URL: " + url);
        }

        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
