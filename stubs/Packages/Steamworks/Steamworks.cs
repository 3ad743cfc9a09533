// Stand-in for Facepunch.Steamworks 2.x (Steamworks): the Steam client is a host that is not here. Init
// succeeds, and achievements are kept in memory for the run, so unlocks and clears can be seen.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamClient
    {
        public static bool IsValid { get; private set; }

        static SteamClient() => Engine.OnReset += () => IsValid = false;

        public static void Init(uint appid, bool asyncCallbacks = true) => IsValid = true;

        // Nothing is ever pending: the in-memory achievements below answer at once.
        public static void RunCallbacks() { }

        public static void Shutdown() => IsValid = false;
    }
}

namespace Steamworks.Data
{
    public struct Achievement
    {
        static readonly HashSet<string> achieved = new HashSet<string>();
        readonly string identifier;

        static Achievement() => Engine.OnReset += achieved.Clear;

        public Achievement(string name) { identifier = name; }

        public bool State => achieved.Contains(identifier);

        // apply (store the stats at once) makes no difference in memory.
        public bool Trigger(bool apply = true)
        {
            achieved.Add(identifier);
            return true;
        }

        public bool Clear()
        {
            achieved.Remove(identifier);
            return true;
        }
    }
}
