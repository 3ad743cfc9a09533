// Stand-in for Unity's scene management: the build's scene list, loading by name or build index (single
// or additive, at once or asynchronously), the active scene and sceneLoaded. A scene's objects come from
// the host (Engine.SceneBuilder); no scene files exist.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;
        internal string sceneName;
        internal int index;

        public string name => sceneName;
        public int buildIndex => index;
        public bool isLoaded { get { int h = handle; return h != 0 && SceneManager.loaded.Any(s => s.handle == h); } }
        public bool IsValid() => handle != 0;

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object obj) => obj is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        internal static Scene active;
        internal static int nextHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings => Engine.BuildScenes.Count;

        public static Scene GetActiveScene() => active;

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene;
            return true;
        }

        public static Scene GetSceneByBuildIndex(int buildIndex) => loaded.FirstOrDefault(s => s.buildIndex == buildIndex);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestSceneLoad(Engine.BuildScenes.IndexOf(sceneName), sceneName, mode, null);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Engine.RequestSceneLoad(sceneBuildIndex, null, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.RequestSceneLoad(Engine.BuildScenes.IndexOf(sceneName), sceneName, mode, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.RequestSceneLoad(sceneBuildIndex, null, mode, op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            Engine.UnloadScene(scene);
            // The operation is complete before it is returned. A completed handler added after the
            // call never runs, unlike Unity, where unloading finishes on a later frame.
            op.Complete();
            return op;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        internal static void ResetManager()
        {
            loaded.Clear();
            active = default;
            sceneLoaded = null;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
            => buildIndex >= 0 && buildIndex < Engine.BuildScenes.Count ? "Assets/Scenes/" + Engine.BuildScenes[buildIndex] + ".unity" : "";
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool activationAllowed = true;

        public float progress { get; internal set; }
        public bool isDone { get; private set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get => activationAllowed; set => activationAllowed = value; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
