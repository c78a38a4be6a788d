// Stand-in for the Unity engine's player loop: object registry, lifecycle messages, coroutines,
// Invoke, deferred Destroy and the one call (RunFrame) that runs a frame. The host and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<Component> s_PendingStart = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeRecord> s_Invokes = new List<InvokeRecord>();
        static readonly List<(Object obj, double time)> s_DestroyQueue = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Raised at the start of each frame, after Time advances.</summary>
        public static event Action PreUpdate;
        /// <summary>Raised after Update and coroutines, before LateUpdate (directors, animation).</summary>
        public static event Action PostUpdate;
        /// <summary>Raised after LateUpdate: one-frame input flags are cleared here.</summary>
        public static event Action PostLateUpdate;
        /// <summary>Raised by Reset so that stand-ins clear their static state.</summary>
        public static event Action Resetting;

        /// <summary>Exceptions that messages, coroutines and Invoke threw (Unity logs them and goes on).</summary>
        public static readonly List<Exception> CaughtExceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static int ExitCode { get; internal set; }

        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "Dratavex", "persistent");
        public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>Scenes in build order, for buildIndex and LoadScene(int).</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        /// <summary>What a scene holds: scene files are not written, so the host or a test builds a scene's objects here when it loads.</summary>
        public static readonly Dictionary<string, Action<Scene>> SceneBuilders = new Dictionary<string, Action<Scene>>();
        /// <summary>Objects that Resources.Load finds by path besides text files on disk.</summary>
        public static readonly Dictionary<string, Object> ResourceObjects = new Dictionary<string, Object>();

        sealed class InvokeRecord { public MonoBehaviour target; public string method; public double time; public float repeat; }

        // ---------------- frame ----------------

        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SceneManager.ProcessPendingOperations(true);
            PreUpdate?.Invoke();
            RunPendingStarts();
            RunFixedSteps();
            foreach (var c in s_Components.ToArray())
                if (c.m_Started && IsLive(c)) Send(c, "Update");
            RunPendingStarts();
            StepCoroutines(false);
            RunInvokes();
            PostUpdate?.Invoke();
            foreach (var c in s_Components.ToArray())
                if (c.m_Started && IsLive(c)) Send(c, "LateUpdate");
            PostLateUpdate?.Invoke();
            // End-of-frame coroutines resume here, before queued destroys run, so an object
            // Destroyed during Update is still present when a WaitForEndOfFrame resumes; Unity
            // destroys it before rendering, which comes before WaitForEndOfFrame.
            StepCoroutines(true);
            ProcessDestroyQueue();
            SceneManager.ProcessPendingOperations(false);
            Compact();
        }

        public static void RunFrames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count && !QuitRequested; i++) RunFrame(deltaTime);
        }

        /// <summary>Runs frames until the condition holds or maxFrames pass; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrame(deltaTime);
            }
            return condition();
        }

        static float s_FixedAccumulator;

        /// <summary>FixedUpdate at Time.fixedDeltaTime steps, as many as the frame's time holds.</summary>
        static void RunFixedSteps()
        {
            s_FixedAccumulator += Time.deltaTime;
            // At most eight FixedUpdate steps run per frame, and the time left over stays in the
            // accumulator for later frames: a 0.5 second frame with a 0.02 step runs 8 steps and
            // carries 0.34 seconds. Unity has no step count limit and caps the frame's time with
            // Time.maximumDeltaTime instead.
            for (int steps = 0; s_FixedAccumulator >= Time.fixedDeltaTime && steps < 8; steps++)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                foreach (var c in s_Components.ToArray())
                    if (c.m_Started && IsLive(c)) Send(c, "FixedUpdate");
                Time.EndFixedStep();
            }
        }

        public static void Reset()
        {
            // The world ends as when play stops: every live object gets OnDisable and OnDestroy.
            foreach (var root in SceneManager.AllRoots()) DestroyNow(root, true);
            foreach (var so in s_ScriptableObjects.ToArray()) if (!so.m_Destroyed) DestroyNow(so, true);
            s_FixedAccumulator = 0;
            foreach (var go in s_GameObjects) go.m_Destroyed = true;
            foreach (var c in s_Components) c.m_Destroyed = true;
            foreach (var so in s_ScriptableObjects) so.m_Destroyed = true;
            s_GameObjects.Clear(); s_Components.Clear(); s_ScriptableObjects.Clear();
            s_PendingStart.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
            CaughtExceptions.Clear();
            SceneBuilders.Clear(); ResourceObjects.Clear(); BuildScenes.Clear();
            QuitRequested = false; ExitCode = 0;
            Time.ResetClock();
            PlayerPrefs.Reload();
            Application.ResetEvents();
            SceneManager.ResetScenes();
            Resetting?.Invoke();
        }

        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] methods of the given assemblies once, in load-type order.</summary>
        public static void RunInitializeOnLoadMethods(params Assembly[] assemblies)
        {
            var found = new List<(RuntimeInitializeLoadType, MethodInfo)>();
            foreach (var asm in assemblies)
                foreach (var t in SafeTypes(asm))
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a != null && m.GetParameters().Length == 0) found.Add((a.loadType, m));
                    }
            int Order(RuntimeInitializeLoadType t) => t switch
            {
                RuntimeInitializeLoadType.SubsystemRegistration => 0,
                RuntimeInitializeLoadType.AfterAssembliesLoaded => 1,
                RuntimeInitializeLoadType.BeforeSplashScreen => 2,
                RuntimeInitializeLoadType.BeforeSceneLoad => 3,
                _ => 4,
            };
            foreach (var (_, m) in found.OrderBy(f => Order(f.Item1)))
                Guard(() => m.Invoke(null, null));
        }
        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // ---------------- registry ----------------

        internal static void Register(GameObject go) => s_GameObjects.Add(go);

        /// <summary>
        /// Makes an object a prefab asset, as the project's prefab files would hold it: out of every
        /// scene, never woken or found, and cloned by Instantiate with its own active state.
        /// Build it inactive, then call this.
        /// </summary>
        public static GameObject AsPrefab(GameObject go)
        {
            if (go.transform.parent != null) go.transform.SetParent(null, false);
            SceneManager.RemoveRoot(go);
            go.m_Scene = null;
            go.m_IsPrefab = true;
            go.m_ActiveSelf = true;
            return go;
        }
        static bool InPrefab(GameObject go)
        {
            Transform t = go.transform; while (t.m_Parent != null) t = t.m_Parent;
            return t.gameObject.m_IsPrefab;
        }
        internal static bool IsLive(Component c) =>
            !c.m_Destroyed && c.m_GameObject != null && c.IsEnabledForMessages && c.m_GameObject.activeInHierarchy;
        public static IEnumerable<GameObject> AllGameObjects() => s_GameObjects.Where(g => !g.m_Destroyed).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
                return s_GameObjects.Where(g => !g.m_Destroyed && !InPrefab(g) && (includeInactive || g.activeInHierarchy)).ToArray();
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return s_ScriptableObjects.Where(s => !s.m_Destroyed && type.IsInstanceOfType(s)).ToArray();
            return s_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject != null
                && !InPrefab(c.m_GameObject) && (includeInactive || c.m_GameObject.activeInHierarchy)).ToArray();
        }

        static void Compact()
        {
            if (Time.frameCount % 60 != 0) return;
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_ScriptableObjects.RemoveAll(s => s.m_Destroyed);
        }

        // ---------------- messages ----------------

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == paramCount) { found = m; break; }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        internal static object Send(Object target, string message)
        {
            var m = FindMethod(target.GetType(), message, 0);
            if (m == null) return null;
            object result = null;
            Guard(() => result = m.Invoke(target, null));
            return result;
        }

        internal static bool SendMessageTo(Component target, string message, object value)
        {
            var m = FindMethod(target.GetType(), message, 1) ?? FindMethod(target.GetType(), message, 0);
            if (m == null) return false;
            Guard(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }));
            return true;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                CaughtExceptions.Add(e);
                Debug.LogException(e);
            }
        }

        // ---------------- lifecycle ----------------

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed) return null;
            if (type == null || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError($"AddComponent: '{type}' is not a concrete component type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform)) ReplaceWithRectTransform(go);
                return go.transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && go.GetComponent(rt) == null && !rt.IsAbstract) AddComponent(go, rt);
                    else if (rt == typeof(RectTransform) && !(go.transform is RectTransform)) ReplaceWithRectTransform(go);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null) return null;
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitSerializedDefaults(c);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            s_Components.Add(c);
            if (go.activeInHierarchy) Awaken(c);
            return c;
        }

        internal static void AttachClone(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            s_Components.Add(c);
        }

        static void ReplaceWithRectTransform(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform { m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[0] = rt;
            old.m_Destroyed = true;
        }

        static void Awaken(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
            }
            if (!c.m_Destroyed && c.IsEnabledForMessages && !c.m_EnableCalled && c.m_GameObject.activeInHierarchy) EnableComponent(c);
        }

        internal static void EnableComponent(Component c)
        {
            if (!c.m_Awoken) { Awaken(c); return; }
            c.m_EnableCalled = true;
            Send(c, "OnEnable");
            if (!c.m_Started && !s_PendingStart.Contains(c)) s_PendingStart.Add(c);
        }

        internal static void DisableComponent(Component c)
        {
            if (!c.m_EnableCalled) return;
            c.m_EnableCalled = false;
            Send(c, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray()) if (!c.m_Destroyed && go.activeInHierarchy) Awaken(c);
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                DisableComponent(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
        }

        static void RunPendingStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                var batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (var c in batch)
                {
                    if (c.m_Started || !IsLive(c) || !c.m_EnableCalled) continue;
                    c.m_Started = true;
                    var r = Send(c, "Start");
                    if (r is IEnumerator e && c is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                        StartCoroutine(mb, e, null);
                }
            }
        }

        // ---------------- destroy ----------------

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj.m_DestroyQueued && delay <= 0) return;
            if (delay <= 0) obj.m_DestroyQueued = true;
            s_DestroyQueue.Add((obj, Time.timeAsDouble + Math.Max(0, delay)));
        }

        static void ProcessDestroyQueue()
        {
            var due = s_DestroyQueue.Where(d => d.time <= Time.timeAsDouble).ToList();
            if (due.Count == 0) return;
            s_DestroyQueue.RemoveAll(d => d.time <= Time.timeAsDouble);
            foreach (var (obj, _) in due) DestroyNow(obj, false);
        }

        internal static void DestroyNow(Object obj, bool immediate)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    Deactivate(go);
                    DestroyHierarchy(go);
                    if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                    else SceneManager.RemoveRoot(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DisableComponent(c);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    if (c.m_Awoken) Send(c, "OnDestroy");
                    c.m_Destroyed = true;
                    c.m_GameObject?.m_Components.Remove(c);
                    CancelInvoke(c as MonoBehaviour, null);
                    break;
                case ScriptableObject so:
                    Send(so, "OnDisable");
                    Send(so, "OnDestroy");
                    so.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyHierarchy(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToArray()) DestroyHierarchy(child.gameObject);
            foreach (var c in go.m_Components.ToArray())
            {
                if (c.m_Awoken) Send(c, "OnDestroy");
                c.m_Destroyed = true;
                CancelInvoke(c as MonoBehaviour, null);
            }
            go.m_Destroyed = true;
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            owner.m_Coroutines.Add(co);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            co.m_Owner?.m_Coroutines.Remove(co);
            s_Coroutines.Remove(co);
            if (co.m_Child != null) StopCoroutine(co.m_Child);
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more = false;
                Guard(() => more = co.m_Routine.MoveNext());
                if (co.m_Done) return;
                if (!more) { Finish(co); return; }
                object y = co.m_Routine.Current;
                co.m_WaitFrame = Time.frameCount;
                co.m_Wait = y;
                co.m_Child = null;
                switch (y)
                {
                    case WaitForSeconds ws:
                        co.m_ResumeTime = Time.timeAsDouble + ws.m_Seconds;
                        return;
                    // A custom yield instruction is first checked on a later frame, so a WaitUntil
                    // whose predicate already holds still costs one frame; Unity runs it as a
                    // nested enumerator at once and goes on in the same frame.
                    case CustomYieldInstruction _:
                        return;
                    case IEnumerator nested:
                        var child = new Coroutine { m_Owner = co.m_Owner, m_Routine = nested };
                        co.m_Owner.m_Coroutines.Add(child);
                        s_Coroutines.Add(child);
                        co.m_Child = child;
                        co.m_Wait = child;
                        Step(child);
                        if (child.m_Done) continue;
                        return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        return;
                    default:
                        return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Owner?.m_Coroutines.Remove(co);
            s_Coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            bool isEnd = co.m_Wait is WaitForEndOfFrame;
            if (isEnd != endOfFrame) return false;
            if (isEnd) return true;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= co.m_ResumeTime && Time.frameCount > co.m_WaitFrame;
                case CustomYieldInstruction cy: return Time.frameCount > co.m_WaitFrame && !cy.keepWaiting;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                // WaitForFixedUpdate falls into this case and resumes after Update on the next
                // frame; Unity resumes it right after a FixedUpdate step, inside the fixed loop.
                default: return Time.frameCount > co.m_WaitFrame;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                var owner = co.m_Owner;
                if (owner == null || owner.m_Destroyed || !owner.gameObject.activeInHierarchy) { StopCoroutine(co); continue; }
                bool ready = false;
                Guard(() => ready = Ready(co, endOfFrame));
                if (ready) Step(co);
            }
        }

        // ---------------- Invoke ----------------

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            s_Invokes.Add(new InvokeRecord { target = target, method = method, time = Time.timeAsDouble + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            if (target == null) return;
            s_Invokes.RemoveAll(r => r.target == (object)target && (method == null || r.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            s_Invokes.Any(r => r.target == (object)target && (method == null || r.method == method));

        static void RunInvokes()
        {
            foreach (var r in s_Invokes.ToArray())
            {
                if (r.time > Time.timeAsDouble) continue;
                if (r.target.m_Destroyed) { s_Invokes.Remove(r); continue; }
                if (r.repeat > 0) r.time += r.repeat; else s_Invokes.Remove(r);
                var m = FindMethod(r.target.GetType(), r.method, 0);
                if (m == null) { Debug.LogError($"Trying to Invoke method: {r.target.GetType().Name}.{r.method} couldn't be called."); continue; }
                Guard(() => m.Invoke(r.target, null));
            }
        }
    }
}
