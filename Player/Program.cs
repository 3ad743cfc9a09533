// The start: does what Unity's player and BepInEx do for the game, and no more. It loads the plug-ins
// from BepInEx's plug-ins folder, loads the first scene (Disclaimer), runs frames until the main menu is
// up, and then for the given seconds of game clock; the log goes to the console.
using System;
using System.IO;
using BepInEx;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = args.Length > 0 && float.TryParse(args[0], out float s) ? s : 3f;
            Engine.Reset();
            Scenes.Install();
            Paths.PluginPath = Path.Combine(AppContext.BaseDirectory, "BepInEx", "plugins");
            Chainloader.LoadPlugins();
            Engine.StartScene("Disclaimer");
            if (!Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIManagerMainMenu>() != null, 30f))
            {
                Debug.LogError("The main menu did not come up.");
                return 1;
            }
            Debug.Log("Main menu is up.");
            Engine.Run(seconds);
            return Engine.Exceptions.Count == 0 ? 0 : 1;
        }
    }
}
