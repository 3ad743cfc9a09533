// Stand-in for Unity's Resources: assets by path. An asset the host registered (Engine.AddResource) is
// returned; otherwise a blank placeholder of the asked type, named after the path and kept per path, as
// the missing content would be (a ScriptableObject comes back with its defaults).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (registered.TryGetValue(path, out Object asset) && asset != null) return asset as T;
            if (typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(GameObject) || typeof(T).IsAbstract) return null;
            if (!placeholders.TryGetValue((path, typeof(T)), out Object blank))
                placeholders[(path, typeof(T))] = blank = Blank(typeof(T), Path.GetFileName(path));
            return (T)blank;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
            => Engine.FindAll(typeof(T), true).Concat(registered.Values).Concat(placeholders.Values).OfType<T>().Distinct().ToArray();

        internal static void Register(string path, Object asset) => registered[path] = asset;

        internal static Object Blank(Type type, string name)
        {
            Object asset = typeof(ScriptableObject).IsAssignableFrom(type)
                ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
