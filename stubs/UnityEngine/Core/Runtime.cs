// Stand-in for Unity's Time, Random, Application, Debug, PlayerPrefs (kept on disk), Resources (text
// files from a folder), TextAsset and ScriptableObject (UnityEngine). Time advances with EngineLoop.RunFrame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static partial class Time
    {
        static double s_Time, s_Unscaled;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, which smooths deltaTime over recent frames, this stub returns the current
        /// frame's deltaTime unchanged.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float time => (float)s_Time;
        public static double timeAsDouble => s_Time;
        public static float unscaledTime => (float)s_Unscaled;
        public static double unscaledTimeAsDouble => s_Unscaled;
        /// <summary>
        /// Unlike Unity's wall-clock value, this stub returns the sum of the unscaled frame steps
        /// passed to Advance, so it stands still between frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;
        public static double realtimeSinceStartupAsDouble => s_Unscaled;
        /// <summary>
        /// In this stub the value only resets through ResetClock; Unity restarts it whenever a
        /// scene is loaded in Single mode.
        /// </summary>
        public static float timeSinceLevelLoad => (float)s_Time;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// In this stub fixedTime equals time; in Unity it only moves in steps of fixedDeltaTime.
        /// </summary>
        public static float fixedTime => (float)s_Time;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int captureFramerate { get; set; }

        static float s_FrameDelta;
        internal static void BeginFixedStep() { s_FrameDelta = deltaTime; deltaTime = fixedDeltaTime; }
        internal static void EndFixedStep() { deltaTime = s_FrameDelta; }

        /// <summary>
        /// Unlike Unity, this stub never clamps the step to maximumDeltaTime or takes
        /// captureFramerate into account.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            s_Unscaled += dt;
            s_Time += deltaTime;
        }
        internal static void ResetClock()
        {
            s_Time = s_Unscaled = 0; deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f;
        }
    }

    public static partial class Random
    {
        static System.Random s_Rng = new System.Random();
        public static void InitState(int seed) => s_Rng = new System.Random(seed);
        public static float value => (float)s_Rng.NextDouble();
        /// <summary>
        /// NextDouble never returns 1, so in this stub the maximum is never produced, unlike
        /// Unity's inclusive float Range.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Rng.Next(minInclusive, maxExclusive);
        public static Vector2 insideUnitCircle
        {
            get { double a = s_Rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(s_Rng.NextDouble()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
        }
        public static Vector3 onUnitSphere
        {
            get { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); return v == Vector3.zero ? Vector3.up : v.normalized; }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(s_Rng.NextDouble(), 1.0 / 3.0);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax) => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            var c = Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax), true);
            c.a = Range(alphaMin, alphaMax);
            return c;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27, Switch = 32, PS5 = 44,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;

        /// <summary>
        /// These are fixed answers in this stub, whereas Unity reports the real play mode, editor,
        /// batch mode and focus state.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isBatchMode => false;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; } = true;
        /// <summary>
        /// In this stub the platform is always WindowsPlayer, whatever system the code runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Dratavex";
        public static string companyName { get; set; } = "";
        public static string identifier { get; set; } = "";
        public static string unityVersion => "stand-in";
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineLoop.PersistentDataPath); return EngineLoop.PersistentDataPath; } }
        public static string dataPath => EngineLoop.DataPath;
        public static string streamingAssetsPath => Path.Combine(EngineLoop.DataPath, "StreamingAssets");
        /// <summary>
        /// In this stub this is the system's shared temporary folder, not Unity's per-application
        /// cache folder.
        /// </summary>
        public static string temporaryCachePath => Path.GetTempPath();

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(f => !f())) return;
            EngineLoop.ExitCode = exitCode;
            EngineLoop.QuitRequested = true;
            quitting?.Invoke();
        }
        /// <summary>
        /// Unity hands the URL to the system to open; this stub only writes it to the log.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void Log(string condition, string stack, LogType type) => logMessageReceived?.Invoke(condition, stack, type);
        internal static void ResetEvents() { logMessageReceived = null; quitting = null; wantsToQuit = null; }
    }

    public static partial class Debug
    {
        /// <summary>Whether log lines are written to the console (the host prints the game's log).</summary>
        public static bool WriteToConsole { get; set; } = true;
        public static bool isDebugBuild => false;

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            if (WriteToConsole)
            {
                string prefix = type == LogType.Log ? "" : type + ": ";
                Console.WriteLine(prefix + text);
            }
            // Listeners always get an empty stack trace here, whereas Unity passes the captured
            // trace.
            Application.Log(text, "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// In this stub every context argument is ignored, so no object is linked to the message.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// These draw nothing in this stub; Unity draws the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public static partial class PlayerPrefs
    {
        /// <summary>
        /// In this stub prefs are kept as JSON in PlayerPrefs.json under persistentDataPath, not in
        /// the registry or plist files Unity uses.
        /// </summary>
        static Dictionary<string, object> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var raw = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                    foreach (var kv in raw) s_Values[kv.Key] = kv.Value is long l ? (int)l : kv.Value is double d ? (float)d : kv.Value;
                }
                return s_Values;
            }
        }
        internal static void Reload() => s_Values = null;
        /// <summary>
        /// This stub writes the whole file to disk on every set or delete, whereas Unity writes on
        /// Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }

    public partial class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    public static partial class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".ink", ".xml", ".yaml", ".md", ".html", ".htm", ".fnt" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (EngineLoop.ResourceObjects.TryGetValue(path, out var obj) && obj && systemTypeInstance.IsInstanceOfType(obj)) return obj;
            // Unlike Unity, which loads any asset type, this stub finds only objects registered in
            // EngineLoop.ResourceObjects and text files with the extensions listed above, read as
            // TextAsset.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var ext in s_TextExtensions)
            {
                string file = Path.Combine(EngineLoop.ResourcesPath, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            string prefix = path.TrimEnd('/') + "/";
            foreach (var kv in EngineLoop.ResourceObjects)
                if ((kv.Key.StartsWith(prefix) || kv.Key == path) && kv.Value && systemTypeInstance.IsInstanceOfType(kv.Value)) found.Add(kv.Value);
            string dir = Path.Combine(EngineLoop.ResourcesPath, path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir).OrderBy(f => f))
                    if (s_TextExtensions.Contains(Path.GetExtension(file)))
                        found.Add(new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
            return found.ToArray();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // In this stub the load runs at once, so the request is already complete when it is
            // returned; Unity finishes it on a later frame.
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }
        /// <summary>
        /// In this stub this does nothing, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public partial class ScriptableObject : Object
    {
        public ScriptableObject() { EngineLoop.s_ScriptableObjects.Add(this); }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitSerializedDefaults(so);
            so.OnCreated();
            return so;
        }
        public static ScriptableObject CreateInstance(string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            return type == null ? null : CreateInstance(type);
        }
        internal void OnCreated()
        {
            EngineLoop.Send(this, "Awake");
            EngineLoop.Send(this, "OnEnable");
        }
        public void SetDirty() { }
    }
}
