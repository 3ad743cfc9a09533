// Stand-in for the Unity engine's player loop. Not Unity API: the internal part keeps the live objects,
// sends the messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy)
// by reflection, runs coroutines and invokes on the simulated clock, destroys and loads scenes.
// The public part is the host's control (used only by Player/ and tests/): step frames, press keys,
// move the mouse, send trigger, collision and mouse messages, and build the scenes that load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> liveComponents = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly HashSet<Behaviour> live = new HashSet<Behaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> pendingAwake;
        static float fixedAccumulator;

        /// <summary>Exceptions that the game's code threw into the engine; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Every line written by Debug.Log*, as the player's log holds it.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Raised by Reset so that other stand-ins can clear their own state.</summary>
        public static event Action OnReset;

        // ---------- host control ----------

        /// <summary>Empties the world: objects, clock, input, scenes, PlayerPrefs and the log.</summary>
        public static void Reset()
        {
            // The world is dropped at once: each object and component is only marked destroyed; no OnDisable or OnDestroy is sent.
            foreach (GameObject go in gameObjects.ToArray()) go.OnDestroyedByEngine();
            foreach (Component c in liveComponents.ToArray()) c.OnDestroyedByEngine();
            gameObjects.Clear();
            liveComponents.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            awoken.Clear();
            started.Clear();
            live.Clear();
            pendingAwake = null;
            fixedAccumulator = 0f;
            Exceptions.Clear();
            Log.Clear();
            Time.ResetClock();
            Input.ResetInput();
            PlayerPrefs.DeleteAll();
            Application.openedUrls.Clear();
            Application.quitRequested = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            ResetScenes();
            ResetAssets();
            OnReset?.Invoke();
        }

        /// <summary>Runs one frame of the player loop, with the given real time elapsed.</summary>
        public static void Step(float seconds = 1f / 60f)
        {
            Time.Advance(seconds);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                // Each fixed step here only sends FixedUpdate and resumes fixed waits, with no
                // physics simulation, whereas Unity runs its physics step right after FixedUpdate.
                SendToAll("FixedUpdate");
                ResumeCoroutines(WaitKind.Fixed);
                Time.inFixedStep = false;
            }
            foreach (Component c in liveComponents.ToArray())
                if (c is IBeforeUpdate t && !c.destroyed && ((Behaviour)c).isActiveAndEnabled) Guard(t.BeforeUpdate);
            SendToAll("Update");
            ResumeCoroutines(WaitKind.Frame);
            RunInvokes();
            foreach (Component c in liveComponents.ToArray())
                if (c is ITickable t && !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Guard(t.Tick);
            SendToAll("LateUpdate");
            // End-of-frame waits resume straight after LateUpdate because this loop renders
            // nothing and sends no OnGUI; in Unity they resume only after the cameras and GUI have
            // rendered the frame.
            ResumeCoroutines(WaitKind.EndOfFrame);
            RunDestroys();
            ProcessSceneLoads();
            Input.EndFrame();
        }

        /// <summary>Runs frames until the clock has moved on by the given seconds.</summary>
        public static void Run(float seconds, float frame = 1f / 60f)
        {
            float end = Time.unscaledTime + seconds - frame / 2f;
            while (Time.unscaledTime < end) Step(frame);
        }

        /// <summary>Runs frames until the condition holds, at most for the given seconds; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float frame = 1f / 60f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end) return false;
                Step(frame);
            }
            return true;
        }

        /// <summary>Objects created inside the action are awoken together when it ends, as a loaded scene's are.</summary>
        public static void Build(Action action)
        {
            bool outer = pendingAwake == null;
            if (outer) pendingAwake = new List<Component>();
            try { action(); }
            finally
            {
                if (outer)
                {
                    List<Component> pending = pendingAwake;
                    pendingAwake = null;
                    foreach (Component c in pending)
                        if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
                }
            }
        }

        /// <summary>Sends a trigger message ("Enter", "Stay" or "Exit") to the object, about the other collider.</summary>
        public static void Trigger(GameObject target, Collider other, string phase = "Enter")
            => target.SendMessage("OnTrigger" + phase, other);

        /// <summary>Sends a collision message ("Enter", "Stay" or "Exit") to the object.</summary>
        public static void Collide(GameObject target, Collision collision, string phase = "Enter")
            => target.SendMessage("OnCollision" + phase, collision);

        /// <summary>Sends a mouse message ("Down", "Up", "Enter", "Exit", "Over", "Drag") to the object under the cursor.</summary>
        public static void Mouse(GameObject target, string phase) => target.SendMessage("OnMouse" + phase);

        // ---------- registry ----------

        internal static void Register(GameObject go) => gameObjects.Add(go);

        internal static IEnumerable<GameObject> AllGameObjects() => gameObjects.Where(g => !g.destroyed);

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
                return AllGameObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>().ToList();
            return liveComponents.Where(c => !c.destroyed && type.IsInstanceOfType(c)
                && (includeInactive || c.gameObject.activeInHierarchy)).Cast<Object>().ToList();
        }

        internal static IEnumerable<Component> LiveComponents => liveComponents;

        internal static void ComponentAdded(Component c)
        {
            liveComponents.Add(c);
            if (pendingAwake != null) pendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (c is MonoBehaviour mb && !awoken.Contains(mb))
            {
                awoken.Add(mb);
                Message(mb, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy && !live.Contains(b))
            {
                live.Add(b);
                Message(b, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c is Behaviour b && live.Remove(b)) Message(b, "OnDisable");
        }

        internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
        {
            if (pendingAwake != null) return;
            foreach (GameObject g in Subtree(go).Where(g => g == go || g.activeSelf).ToList())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (nowActive) { if (g.activeInHierarchy) Activate(c); }
                    else
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour mb) StopAllCoroutines(mb);
                    }
                }
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (pendingAwake != null) return;
            if (value) Activate(b); else Deactivate(b);
        }

        // ---------- messages ----------

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methodCache[(type, name)] = found;
            return found;
        }

        internal static void Message(Component target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        static void SendToAll(string message)
        {
            foreach (Component c in liveComponents.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled && started.Contains(mb)) Message(mb, message);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in liveComponents.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled && awoken.Contains(mb) && !started.Contains(mb))
                    {
                        started.Add(mb);
                        any = true;
                        Message(mb, "Start");
                    }
                }
            }
        }

        /// <summary>Sends a message to every live MonoBehaviour, as Unity does for OnApplicationQuit.</summary>
        internal static void Broadcast(string message)
        {
            foreach (Component c in liveComponents.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Message(mb, message);
        }

        // ---------- coroutines and invokes ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object current = top.Current;
                co.waitFrame = Time.frameCount;
                switch (current)
                {
                    case WaitForSeconds w:
                        co.kind = WaitKind.Frame;
                        co.until = () => Time.time >= w.end;
                        w.end = Time.time + w.m_Seconds;
                        return;
                    case WaitForSecondsRealtime w:
                        float end = Time.realtimeSinceStartup + w.waitTime;
                        co.kind = WaitKind.Frame;
                        co.until = () => Time.realtimeSinceStartup >= end;
                        return;
                    case WaitForEndOfFrame _:
                        co.kind = WaitKind.EndOfFrame;
                        co.until = null;
                        return;
                    case WaitForFixedUpdate _:
                        co.kind = WaitKind.Fixed;
                        co.until = null;
                        return;
                    case Coroutine other:
                        co.kind = WaitKind.Frame;
                        co.until = () => other.done;
                        return;
                    case AsyncOperation op:
                        co.kind = WaitKind.Frame;
                        co.until = () => op.isDone;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        co.kind = WaitKind.Frame;
                        co.until = null;
                        return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.stack.Clear();
            coroutines.Remove(co);
        }

        static void ResumeCoroutines(WaitKind kind)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.kind != kind || kind == WaitKind.Frame && co.waitFrame == Time.frameCount) continue;
                if (co.until != null && !co.until()) continue;
                co.until = null;
                Advance(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner) Finish(routine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.root == routine).ToArray()) Finish(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.methodName == methodName).ToArray()) Finish(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner).ToArray()) Finish(co);
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Time.time + delay));
        internal static void CancelInvoke(MonoBehaviour target, string method) => invokes.RemoveAll(i => i.target == target && i.method == method);

        /// <summary>As in Unity, an invoke still runs when its object was deactivated meanwhile (unlike a coroutine).</summary>
        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(inv);
                if (!inv.target.destroyed) Message(inv.target, inv.method);
            }
        }

        // ---------- destroy ----------

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        static void RunDestroys()
        {
            foreach (var d in destroyQueue.Where(d => d.due <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            // A Transform falls through every branch below and is left as it is with no message,
            // whereas Unity refuses to destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                List<GameObject> all = Subtree(go).ToList();
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.OnDestroyedByEngine();
                    gameObjects.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.OnDestroyedByEngine();
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Deactivate(c);
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                invokes.RemoveAll(i => i.target == mb);
                if (awoken.Contains(mb)) Message(mb, "OnDestroy");
                awoken.Remove(mb);
                started.Remove(mb);
            }
            c.OnDestroyedByEngine();
            liveComponents.Remove(c);
        }

        // ---------- instantiate ----------

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null) return original.CloneObject();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = null;
            Build(() =>
            {
                clone = CloneTree(sourceGo, map);
                if (parent != null)
                {
                    Vector3 lp = sourceGo.transform.localPosition;
                    Quaternion lr = sourceGo.transform.localRotation;
                    clone.transform.SetParent(parent, false);
                    clone.transform.localPosition = lp;
                    clone.transform.localRotation = lr;
                }
                else
                {
                    clone.transform.position = sourceGo.transform.position;
                    clone.transform.rotation = sourceGo.transform.rotation;
                }
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src && !(src is Transform)) CopySerialized(src, (Component)pair.Value, map);
            });
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            map[source.transform] = go.transform;
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = go.AddComponent(c.GetType());
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(go.transform, false);
                childClone.transform.localPosition = child.localPosition;
                childClone.transform.localRotation = child.localRotation;
                childClone.transform.localScale = child.localScale;
            }
            return go;
        }

        static void CopySerialized(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Object).Assembly;
                    if (!serialized) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        /// <summary>Fills the null serialized fields of a new component or asset as Unity's serializer does:
        /// strings empty, arrays and lists empty, serializable classes (UnityEvent...) created; references stay null.</summary>
        internal static void InitSerialized(object target, int depth = 0)
        {
            if (depth > 7) return;
            for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(target) != null) continue;
                    object value = NewSerialized(f.FieldType, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static object NewSerialized(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType()) ? Array.CreateInstance(type.GetElementType(), 0) : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0]) ? Activator.CreateInstance(type) : null;
            if (!IsSerializableClass(type)) return null;
            // Unity's serializer makes a class without a parameterless constructor too.
            object value = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            InitSerialized(value, depth + 1);
            return value;
        }

        static bool IsSerializable(Type type) => type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || IsSerializableClass(type);

        static bool IsSerializableClass(Type type) => type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
            && !typeof(Object).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly;

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsSerializable && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopySerialized(value, copy, map);
                return copy;
            }
            return value;
        }

        sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    /// <summary>A built-in component that the engine updates each frame (audio, animator, agents...).</summary>
    internal interface ITickable
    {
        void Tick();
    }

    /// <summary>A built-in behaviour that takes the frame's input before the Update messages, as Unity's event system does.</summary>
    internal interface IBeforeUpdate
    {
        void BeforeUpdate();
    }

    internal enum WaitKind { Frame, Fixed, EndOfFrame }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal WaitKind kind;
        internal Func<bool> until;
        internal int waitFrame;

        internal Coroutine() { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        internal float end;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float endTime = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (endTime < 0f) endTime = Time.realtimeSinceStartup + waitTime;
                bool waiting = Time.realtimeSinceStartup < endTime;
                if (!waiting) endTime = -1f;
                return waiting;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
}
