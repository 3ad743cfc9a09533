// The host's part of a scene file: makes a scene's objects and fills the references that a scene file
// would hold. Engine objects (GameObjects, Unity and package components, blank assets) are made for any
// null serialized reference; references to the game's own classes are the scene builder's to set.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class SceneKit
    {
        static readonly Assembly gameAssembly = typeof(Disclaimer).Assembly;

        /// <summary>A new object holding a T whose engine references are filled.</summary>
        public static T Make<T>(string name = null, Transform parent = null) where T : Component
        {
            T component = New(typeof(T), name ?? typeof(T).Name, parent) as T;
            Fill(component);
            return component;
        }

        /// <summary>Gives each null serialized reference of an engine type a new blank one.</summary>
        public static void Fill(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    object value = f.GetValue(target);
                    if (value is UnityEngine.Object o ? o == null : value == null)
                    {
                        object blank = Blank(f.FieldType, f.Name);
                        if (blank != null) f.SetValue(target, blank);
                    }
                }
            }
        }

        /// <summary>A blank engine object of the type: a GameObject, an engine component on its own object, or an asset.</summary>
        public static object Blank(Type type, string name)
        {
            if (type.Assembly == gameAssembly || type.IsAbstract || !typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
            if (type == typeof(GameObject)) return new GameObject(name);
            if (typeof(Component).IsAssignableFrom(type)) return New(type, name, null);
            return typeof(Engine).GetMethod(nameof(Engine.CreateAsset)).MakeGenericMethod(type).Invoke(null, new object[] { name, 1f });
        }

        static Component New(Type type, string name, Transform parent)
        {
            bool ui = typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(RectTransform);
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            if (!typeof(UnityEngine.UI.Text).IsAssignableFrom(type)) return go.AddComponent(type);
            // A scene's UI text holds its font before it is enabled (the font plug-in reads it then).
            go.SetActive(false);
            var text = (UnityEngine.UI.Text)go.AddComponent(type);
            text.font = new Font("Arial");
            go.SetActive(true);
            return text;
        }
    }
}
