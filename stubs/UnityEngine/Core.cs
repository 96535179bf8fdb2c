// Stand-in for the Unity engine (UnityEngine): Time, Application, QualitySettings, Screen, Debug,
// PlayerPrefs, Resources, TextAsset, legacy Input, attributes. Written from the project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static double s_Time, s_UnscaledTime, s_FixedTime, s_SavedTime;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;
        static bool s_InFixed;

        public static int frameCount { get; private set; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = value; }
        public static float unscaledDeltaTime => s_InFixed ? s_FixedDeltaTime / s_TimeScale : frameCount == 0 ? 0f : Engine.FrameTime;
        public static float deltaTime => s_InFixed ? s_FixedDeltaTime : frameCount == 0 ? 0f : Engine.FrameTime * s_TimeScale;
        public static float time => (float)timeAsDouble;
        public static double timeAsDouble => s_InFixed ? s_FixedTime : s_Time;
        public static float fixedTime => (float)s_FixedTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        /// <summary>
        /// Both realtime values are the sum of each frame's Engine.FrameTime, not a wall clock as
        /// in Unity, so they stand still within a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static double realtimeSinceStartupAsDouble => s_UnscaledTime;

        internal static void BeginFrame()
        {
            frameCount++;
            s_Time += Engine.FrameTime * s_TimeScale;
            s_UnscaledTime += Engine.FrameTime;
        }
        internal static void BeginFixedStep() { s_InFixed = true; s_FixedTime += s_FixedDeltaTime; }
        internal static void EndFixedStep() { s_InFixed = false; }
        internal static void LevelLoaded() { s_SavedTime = s_Time; }
        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_SavedTime = 0;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_InFixed = false;
            frameCount = 0;
        }
    }

    public static class Application
    {
        internal static bool s_QuitPending;

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// A fixed false, as in a built player, even where Unity would run in the editor.
        /// </summary>
        public static bool isEditor => false;

        /// <summary>From the environment variable GAME_DATA_PATH, else a Data folder in the current directory.</summary>
        public static string dataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "Data") : env;
            }
        }
        /// <summary>
        /// The same folder as dataPath, where Unity gives a separate per-user folder.
        /// </summary>
        public static string persistentDataPath => dataPath;

        /// <summary>Quits at the end of the frame, as the player does.</summary>
        public static void Quit() { s_QuitPending = true; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, whatever the window; Unity reports the real screen or window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>The console: messages go to standard error and are kept for the host to read.</summary>
    public static class Debug
    {
        public static readonly List<(LogType type, string message)> Messages = new List<(LogType, string)>();
        public static bool isDebugBuild => true;

        static Debug() { Engine.OnReset += () => Messages.Clear(); }

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Messages.Add((type, text));
            if (Messages.Count > 10000) Messages.RemoveAt(0);
            if (type != LogType.Log || Environment.GetEnvironmentVariable("GAME_LOG") == "1")
                Console.Error.WriteLine($"[{type}] {text}");
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e.ToString());
        /// <summary>
        /// The DrawRay overloads do nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    /// <summary>Kept in memory, saved to PlayerPrefs.txt in Application.persistentDataPath on Save and on quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static PlayerPrefs() { Engine.OnReset += () => s_Values = null; }

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return s_Values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
                    if (p[0] == "i") s_Values[key] = int.Parse(val, CultureInfo.InvariantCulture);
                    else if (p[0] == "f") s_Values[key] = float.Parse(val, CultureInfo.InvariantCulture);
                    else s_Values[key] = val;
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            if (s_Values == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, s_Values.Select(kv =>
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                return type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(val);
            }));
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }
        public string text => m_Text;
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.* beside the program as a TextAsset.</summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            // Only TextAsset is loaded here, from the first file of that name in alphabetical
            // order; any other type gives null, where Unity loads any asset type.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.FindObjects(type, true).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindObjects(typeof(T), true).Cast<T>().ToArray();
    }

    public enum KeyCode { Space = 32, B = 98 }

    /// <summary>
    /// Unity's legacy input, fed by the host as a device would be: keys, named axes and named buttons.
    /// What the host holds reads from the next frame; Down is true on the first frame it is held.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<object> s_Held = new HashSet<object>();
        static HashSet<object> s_Current = new HashSet<object>(), s_Previous = new HashSet<object>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        static Input()
        {
            Engine.BeforeFrame += () => { s_Previous = s_Current; s_Current = new HashSet<object>(s_Held); };
            Engine.OnReset += () => { s_Held.Clear(); s_Current.Clear(); s_Previous.Clear(); s_Axes.Clear(); };
        }

        /// <summary>
        /// An unknown axis reads 0, and a set value is returned at once with no smoothing and in
        /// the same frame, unlike keys; Unity throws on an axis or button not set up and smooths
        /// GetAxis.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButtonDown(string buttonName) => Down(buttonName);
        public static bool GetKeyDown(KeyCode key) => Down(key);

        /// <summary>The device's part: hold or release a key, a named button; set a named axis.</summary>
        public static void SetKey(KeyCode key, bool held) => Hold(key, held);
        public static void SetButton(string buttonName, bool held) => Hold(buttonName, held);
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        static void Hold(object input, bool held) { if (held) s_Held.Add(input); else s_Held.Remove(input); }
        static bool Down(object input) => s_Current.Contains(input) && !s_Previous.Contains(input);
    }

    // ---- attributes (the inspector's; nothing reads them but the serializer) ----

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = false)]
    public class PropertyAttribute : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    public sealed class SelectionBaseAttribute : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
}
