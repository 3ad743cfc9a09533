// Stand-in for Unity's AssetBundle and Font. A bundle file here is a blank placeholder in its plainest
// form: a text file listing the assets it holds, one "Type: name" a line; loading an asset gives a blank
// asset of that type and name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class AssetBundle : Object
    {
        readonly HashSet<(string type, string name)> contents = new HashSet<(string, string)>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            foreach (string line in File.ReadAllLines(path))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) bundle.contents.Add((line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (destroyed || !contents.Contains((typeof(T).Name, name))) return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }
}
