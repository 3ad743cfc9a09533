// Stand-in for BepInEx, the plug-in host: the plug-in attribute, the plug-in base class with its logger,
// the plug-ins folder, and the chain loader's part that finds the plug-in classes of an assembly and
// creates each on a GameObject, so that Unity's Awake runs them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using BepInEx.Unity.Mono;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = new Version(Version);
        }

        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }
    }

    public static class Paths
    {
        /// <summary>The folder the plug-ins and their files are in; the host sets it.</summary>
        public static string PluginPath { get; set; } = "";
    }

    /// <summary>The chain loader's part: loads the plug-in assemblies and starts each plug-in class.</summary>
    public static class Chainloader
    {
        static GameObject manager;

        /// <summary>Loads every assembly (*.dll) in Paths.PluginPath and starts its plug-ins.</summary>
        public static List<BaseUnityPlugin> LoadPlugins()
        {
            var plugins = new List<BaseUnityPlugin>();
            foreach (string dll in Directory.GetFiles(Paths.PluginPath, "*.dll"))
            {
                Assembly assembly;
                try { assembly = Assembly.LoadFrom(dll); }
                catch (BadImageFormatException) { continue; }
                plugins.AddRange(LoadPlugins(assembly));
            }
            return plugins;
        }

        /// <summary>Starts every [BepInPlugin] class of the assembly on the plug-in manager object.</summary>
        public static List<BaseUnityPlugin> LoadPlugins(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var plugins = new List<BaseUnityPlugin>();
            foreach (Type type in types.Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttribute<BepInPlugin>() != null))
            {
                if (manager == null)
                {
                    manager = new GameObject("BepInEx_Manager");
                    UnityEngine.Object.DontDestroyOnLoad(manager);
                }
                BepInPlugin info = type.GetCustomAttribute<BepInPlugin>();
                Console.WriteLine($"[Info   :   BepInEx] Loading [{info.Name} {info.Version}]");
                plugins.Add((BaseUnityPlugin)manager.AddComponent(type));
            }
            return plugins;
        }
    }
}

namespace BepInEx.Logging
{
    public enum LogLevel { None = 0, Fatal = 1, Error = 2, Warning = 4, Message = 8, Info = 16, Debug = 32 }

    public class ManualLogSource
    {
        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        public string SourceName { get; }

        public void Log(LogLevel level, object data)
        {
            // BepInEx writes its sources and Unity's log to the same console; here that is Debug's.
            UnityEngine.Debug.Log($"[{level,-7}:{SourceName,10}] {data}");
        }

        public void LogInfo(object data) => Log(LogLevel.Info, data);

        public void LogError(object data) => Log(LogLevel.Error, data);
    }
}

namespace BepInEx.Unity.Mono
{
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info?.Name ?? GetType().Name);
        }

        protected ManualLogSource Logger { get; }
    }
}
