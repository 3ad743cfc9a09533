// Stand-in for the Unity player's scene loading: the host's side of SceneManager (not Unity API).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> sceneRequests = new List<(int, LoadSceneMode, AsyncOperation)>();
        static Scene keptScene = new Scene { handle = -1, sceneName = "DontDestroyOnLoad", index = -1 };
        static Scene? buildingScene;

        /// <summary>The scenes of the build, in build-index order, as the build settings list them.</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>Builds the objects of a scene that is loading (the host's part: no scene files exist).</summary>
        public static Action<string> SceneBuilder;

        internal static Scene SceneForNewObjects => buildingScene ?? SceneManager.active;

        /// <summary>Loads a scene at once (the player's first scene), without waiting for a frame.</summary>
        public static void StartScene(string name) => LoadNow(BuildScenes.IndexOf(name), LoadSceneMode.Single);

        internal static void KeepOnLoad(GameObject root)
        {
            root.ownerScene = keptScene;
        }

        internal static void RequestSceneLoad(int index, string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (index < 0 || index >= BuildScenes.Count)
            {
                Debug.LogError($"Scene '{name ?? index.ToString()}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            sceneRequests.Add((index, mode, op));
        }

        static void ProcessSceneLoads()
        {
            foreach (var request in sceneRequests.ToArray())
            {
                AsyncOperation op = request.op;
                if (op != null)
                {
                    // Progress climbs by a fixed 0.3 each time requests are processed and reaches
                    // 0.9 on the third pass, whereas Unity's follows the real load. As in Unity,
                    // it then holds at 0.9 until allowSceneActivation is true. A request made
                    // without an operation loads on the first pass.
                    op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                    if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                }
                sceneRequests.Remove(request);
                LoadNow(request.index, request.mode);
                op?.Complete();
            }
        }

        static void LoadNow(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in AllGameObjects().Where(g => g.transform.parent == null && g.ownerScene.handle != keptScene.handle).ToList())
                    DestroyNow(root);
                SceneManager.loaded.Clear();
            }
            var scene = new Scene { handle = ++SceneManager.nextHandle, sceneName = BuildScenes[index], index = index };
            SceneManager.loaded.Add(scene);
            if (mode == LoadSceneMode.Single) SceneManager.active = scene;
            buildingScene = scene;
            try { Build(() => SceneBuilder?.Invoke(scene.name)); }
            finally { buildingScene = null; }
            SceneManager.RaiseSceneLoaded(scene, mode);
        }

        internal static void UnloadScene(Scene scene)
        {
            foreach (GameObject root in AllGameObjects().Where(g => g.transform.parent == null && g.ownerScene.handle == scene.handle).ToList())
                DestroyNow(root);
            SceneManager.loaded.RemoveAll(s => s.handle == scene.handle);
        }

        static void ResetScenes()
        {
            sceneRequests.Clear();
            buildingScene = null;
            SceneManager.ResetManager();
        }
    }
}
