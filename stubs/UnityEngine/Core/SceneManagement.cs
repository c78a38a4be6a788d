// Stand-in for Unity's scene management (UnityEngine.SceneManagement): named scenes created empty
// (or by EngineLoop.SceneBuilders), additive loads and unloads, async operations over frames, scene events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        public readonly int handle = ++s_NextHandle;
        public string name;
        public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;
        /// <summary>
        /// In this stub the path is always built from the scene name under Assets/Scenes, not taken
        /// from the scene's real location.
        /// </summary>
        public string path => m_Data == null ? null : "Assets/Scenes/" + m_Data.name + ".unity";
        public int buildIndex => m_Data == null ? -1 : EngineLoop.BuildScenes.IndexOf(m_Data.name);
        public bool isLoaded => m_Data != null && m_Data.loaded;
        public bool isDirty => false;
        public int rootCount => m_Data?.roots.Count(r => !r.m_Destroyed) ?? 0;
        public bool IsValid() => m_Data != null;
        public GameObject[] GetRootGameObjects() => m_Data?.roots.Where(r => !r.m_Destroyed).ToArray() ?? new GameObject[0];
        public void GetRootGameObjects(List<GameObject> roots) { roots.Clear(); roots.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public bool Equals(Scene o) => m_Data == o.m_Data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static partial class SceneManager
    {
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active;
        static SceneData s_DontDestroy;
        static SceneData s_BuildTarget;
        static readonly List<PendingOp> s_Pending = new List<PendingOp>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        sealed class PendingOp
        {
            public AsyncOperation op;
            public string loadName;
            public LoadSceneMode mode;
            public SceneData unload;
            public int framesLeft;
            public bool beforeUpdate;
        }

        static SceneManager() { ResetScenes(); }

        internal static void ResetScenes()
        {
            s_Loaded.Clear(); s_Pending.Clear();
            s_DontDestroy = null; s_BuildTarget = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            // In this stub play starts in an empty active scene named Untitled that has no build
            // index.
            s_Active = new SceneData { name = "Untitled", loaded = true };
            s_Loaded.Add(s_Active);
        }

        public static int sceneCount => s_Loaded.Count;
        public static int sceneCountInBuildSettings => EngineLoop.BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.loaded || scene.m_Data == s_DontDestroy) return false;
            if (scene.m_Data == s_Active) return true;
            var old = s_Active;
            s_Active = scene.m_Data;
            var h = activeSceneChanged;
            if (h != null) EngineLoop.Guard(() => h(new Scene(old), scene));
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(s_Loaded.FirstOrDefault(s => s.name == name));
        public static Scene GetSceneByBuildIndex(int index) =>
            index >= 0 && index < EngineLoop.BuildScenes.Count ? GetSceneByName(EngineLoop.BuildScenes[index]) : default;

        /// <summary>
        /// In this stub a duplicate name just adds a second scene, whereas Unity throws when a
        /// scene with that name is already loaded.
        /// </summary>
        public static Scene CreateScene(string sceneName)
        {
            var data = new SceneData { name = sceneName, loaded = true };
            s_Loaded.Add(data);
            return new Scene(data);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) =>
            s_Pending.Add(new PendingOp { op = new AsyncOperation(), loadName = sceneName, mode = mode, beforeUpdate = true });
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex));
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var p = new PendingOp { op = new AsyncOperation(), loadName = sceneName, mode = mode, framesLeft = 2 };
            s_Pending.Add(p);
            return p.op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.loaded || s_Pending.Any(p => p.unload == scene.m_Data))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            if (s_Loaded.Count(s => s.loaded) <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + scene.name + " is not supported.");
                return null;
            }
            var p = new PendingOp { op = new AsyncOperation(), unload = scene.m_Data, framesLeft = 1 };
            s_Pending.Add(p);
            return p.op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || scene.m_Data == null || go.transform.parent != null) return;
            RemoveRoot(go);
            AddRoot(go, scene.m_Data);
        }

        /// <summary>
        /// An index outside the build list still loads an empty scene named "Scene" plus the index;
        /// Unity reports an error and loads nothing.
        /// </summary>
        static string NameOf(int index) => index >= 0 && index < EngineLoop.BuildScenes.Count ? EngineLoop.BuildScenes[index] : "Scene" + index;

        // ---- internals used by the core ----

        internal static SceneData TargetSceneForNewObjects() => s_BuildTarget ?? s_Active;
        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            scene.roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) => go.m_Scene?.roots.Remove(go);
        internal static int RootIndex(GameObject go) => go.m_Scene?.roots.IndexOf(go) ?? 0;
        internal static void SetRootIndex(GameObject go, int index)
        {
            var roots = go.m_Scene?.roots; if (roots == null) return;
            roots.Remove(go);
            roots.Insert(Mathf.Clamp(index, 0, roots.Count), go);
        }
        internal static IEnumerable<GameObject> AllRoots()
        {
            var all = s_Loaded.SelectMany(s => s.roots);
            if (s_DontDestroy != null) all = all.Concat(s_DontDestroy.roots);
            return all.Where(r => !r.m_Destroyed).ToArray();
        }
        internal static void MoveToDontDestroy(GameObject go)
        {
            if (s_DontDestroy == null) s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", loaded = true };
            if (go.m_Scene == s_DontDestroy) return;
            RemoveRoot(go);
            AddRoot(go, s_DontDestroy);
        }

        internal static void ProcessPendingOperations(bool frameStart)
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (frameStart && !p.beforeUpdate) continue;
                if (!frameStart && p.beforeUpdate) continue;
                if (p.framesLeft > 0)
                {
                    p.framesLeft--;
                    p.op.progress = Math.Min(0.9f, p.op.progress + 0.45f);
                    continue;
                }
                if (p.loadName != null && !p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                s_Pending.Remove(p);
                if (p.loadName != null) Load(p.loadName, p.mode); else Unload(p.unload);
                p.op.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_Loaded.ToArray()) Unload(s, true);
            // In this stub any name loads, as an empty scene unless EngineLoop.SceneBuilders has a
            // builder for it; Unity refuses scenes missing from the build settings.
            var data = new SceneData { name = name, loaded = true };
            s_Loaded.Add(data);
            // A single load's scene is the active one while its objects wake.
            if (mode == LoadSceneMode.Single) s_Active = data;
            if (EngineLoop.SceneBuilders.TryGetValue(name, out var build))
            {
                var prev = s_BuildTarget;
                s_BuildTarget = data;
                try { EngineLoop.Guard(() => build(new Scene(data))); }
                finally { s_BuildTarget = prev; }
            }
            if (mode == LoadSceneMode.Single)
            {
                var changed = activeSceneChanged;
                if (changed != null) EngineLoop.Guard(() => changed(default, new Scene(data)));
            }
            else if (s_Active == null || !s_Active.loaded) SetActiveScene(new Scene(data));
            var h = sceneLoaded;
            if (h != null) EngineLoop.Guard(() => h(new Scene(data), mode));
        }

        static void Unload(SceneData scene, bool force = false)
        {
            if (!scene.loaded) return;
            foreach (var root in scene.roots.ToArray()) EngineLoop.DestroyNow(root, true);
            scene.roots.Clear();
            scene.loaded = false;
            s_Loaded.Remove(scene);
            if (s_Active == scene && s_Loaded.Count > 0 && !force) SetActiveScene(new Scene(s_Loaded[0]));
            else if (s_Active == scene && force) s_Active = null;
            var h = sceneUnloaded;
            if (h != null) EngineLoop.Guard(() => h(new Scene(scene)));
        }
    }
}
