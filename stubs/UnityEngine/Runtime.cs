// Stand-in for the Unity engine (see README): time, input, events, logging, application,
// JSON and scene management.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The internal BeginFrame, EndFrame and ProcessPendingLoad hooks move game time forward, clear
    /// the keys given to Press, and carry out a scene load requested through LoadScene. Unlike
    /// Unity, deltaTime is always one sixtieth of a second times timeScale, and
    /// realtimeSinceStartup also grows by that fixed step each frame rather than following the wall
    /// clock.
    /// </summary>
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime => FrameTime * timeScale;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void BeginFrame()
        {
            time += deltaTime;
            realtimeSinceStartup += FrameTime;
            frameCount++;
        }
        internal static void Reset() { time = 0; realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
    }

    /// <summary>A key pressed by the player is down and held for exactly one frame. No gamepad.</summary>
    public static class Input
    {
        static readonly List<KeyCode> s_down = new List<KeyCode>();
        public static void Press(params KeyCode[] keys) => s_down.AddRange(keys);
        internal static void EndFrame() => s_down.Clear();
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKey(KeyCode key) => s_down.Contains(key);
        public static bool GetMouseButtonDown(int button) => s_down.Contains(KeyCode.Mouse0 + button);
        public static bool anyKeyDown => s_down.Count > 0;
        public static bool anyKey => s_down.Count > 0;
        /// <summary>
        /// Always 0, whereas Unity returns the current value of the named input axis.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        internal static Event KeyEvent()
        {
            KeyCode key = s_down.FirstOrDefault(k => k < KeyCode.Mouse0 || k > KeyCode.Mouse2);
            return new Event { type = key != KeyCode.None ? EventType.KeyDown : EventType.Repaint, keyCode = key };
        }
    }

    public enum EventType { KeyDown = 4, Repaint = 7 }

    public class Event
    {
        public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
        public EventType type;
        public KeyCode keyCode;
        public bool isKey => type == EventType.KeyDown;
    }

    /// <summary>
    /// Messages are kept in a list for TakeLines rather than going to Unity's console, warnings and
    /// errors get a text prefix, and DrawLine does nothing.
    /// </summary>
    public static class Debug
    {
        static readonly List<string> s_lines = new List<string>();
        public static void Log(object message) => s_lines.Add(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => s_lines.Add("Warning: " + message);
        public static void LogError(object message) => s_lines.Add("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        /// <summary>What was logged since the last call.</summary>
        public static List<string> TakeLines()
        {
            var lines = s_lines.ToList();
            s_lines.Clear();
            return lines;
        }
    }

    public static class Application
    {
        /// <summary>GAME_DATA_PATH, else a folder under the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "OrpheusDungeon");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static void Quit() => Engine.s_quitRequested = true;
    }

    /// <summary>JsonUtility on System.Text.Json: public and [SerializeField] fields; malformed JSON throws ArgumentException.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        public static string ToJson(object obj)
        {
            var values = new Dictionary<string, object>();
            foreach (FieldInfo f in Fields(obj.GetType())) values[f.Name] = f.GetValue(obj);
            return JsonSerializer.Serialize(values, s_options);
        }

        public static T FromJson<T>(string json)
        {
            object obj = typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? ScriptableObject.CreateInstance(typeof(T)) : Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try
            {
                using JsonDocument doc = JsonDocument.Parse(json);
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: not an object");
                foreach (FieldInfo f in Fields(objectToOverwrite.GetType()))
                    if (doc.RootElement.TryGetProperty(f.Name, out JsonElement value))
                        f.SetValue(objectToOverwrite, value.Deserialize(f.FieldType, s_options));
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>Scenes are builders registered by the start, in build order.</summary>
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();
        static Scene s_active = new Scene { buildIndex = -1, name = "" };
        static (int index, AsyncOperation op)? s_pending;

        public static void AddScene(string name, Action build) => s_scenes.Add((name, build));
        public static Scene GetActiveScene() => s_active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(s_scenes.FindIndex(s => s.name == sceneName));
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_scenes.Count)
                throw new ArgumentException("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            var op = new AsyncOperation();
            s_pending = (sceneBuildIndex, op);
            return op;
        }

        internal static void ProcessPendingLoad()
        {
            if (s_pending is not var (index, op)) return;
            s_pending = null;
            LoadNow(index);
            op.isDone = true;
        }

        /// <summary>Destroys every root not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadNow(int index)
        {
            Engine.UnloadScene();
            s_active = new Scene { buildIndex = index, name = s_scenes[index].name };
            Engine.Build(s_scenes[index].build);
        }

        internal static void Reset()
        {
            s_scenes.Clear();
            s_pending = null;
            s_active = new Scene { buildIndex = -1, name = "" };
        }
    }
}
