// The start: does what Unity's player and BepInEx do for the game, and no more. It loads the plug-ins
// from BepInEx's plug-ins folder, loads the first scene, and runs frames; the log goes to the console.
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
            float seconds = args.Length > 0 && float.TryParse(args[0], out float s) ? s : 5f;
            Engine.Reset();
            Paths.PluginPath = Path.Combine(AppContext.BaseDirectory, "BepInEx", "plugins");
            Chainloader.LoadPlugins();
            Engine.Run(seconds);
            return Engine.Exceptions.Count == 0 ? 0 : 1;
        }
    }
}
