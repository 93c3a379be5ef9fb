// Stand-in for Unity's Time, Input, Debug, Application, PlayerPrefs and Camera: game time from the
// player's frames, input set by the player's commands, logs to standard error, PlayerPrefs kept in a
// JSON file, and an orthographic 1080x1920 camera of 100 pixels a unit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time, input and the camera are driven by the player's commands rather than a device, so they
    /// hold only what those commands set. Unity's own classes report real frames, hardware input
    /// and the camera's projection.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float time => (float)Engine.time;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, KeypadMinus = 269, KeypadPlus = 270 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
    }

    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown;

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only the left button (0) can read as held. Unity also reports buttons 1 and 2, which
        /// always give false here.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        // Set by the player (Engine.Run) for the frames a command lasts.
        internal static void SetTouch(Touch? touch)
        {
            touches.Clear();
            if (touch is { } t) touches.Add(t);
        }

        internal static void SetMouse(bool held, bool down) { mouseHeld = held; mouseDown = down; }
        internal static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }

        internal static void Clear()
        {
            touches.Clear();
            keys.Clear();
            mouseHeld = mouseDown = false;
            mousePosition = default;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        LogType filterLogType { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public LogType filterLogType { get; set; } = LogType.Log;
        }

        public static ILogger unityLogger { get; } = new Logger();

        static void Write(LogType type, object message)
        {
            if (type <= unityLogger.filterLogType || type == LogType.Exception) Console.Error.WriteLine($"[{type}] {message}");
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            Write(LogType.Exception, exception);
        }
    }

    public static class Application
    {
        /// <summary>The environment variable PERSISTENT_DATA_PATH, else ~/.config/unity3d/MilkTea.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "MilkTea");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on each set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _prefs;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Prefs =>
            _prefs ??= System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                : new Dictionary<string, JsonElement>();

        static void Set(string key, object value)
        {
            Prefs[key] = JsonSerializer.SerializeToElement(value);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs));
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static float GetFloat(string key, float defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        /// <summary>Forgets what was read, so the next call reads the file again.</summary>
        internal static void Clear() => _prefs = null;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public const float Width = 1080, Height = 1920, PixelsPerUnit = 100;

        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Width / 2) / PixelsPerUnit, c.y + (p.y - Height / 2) / PixelsPerUnit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            // Both conversions ignore the camera's rotation, its orthographicSize and the real
            // screen size, all of which Unity's projection uses.
            return new Vector3((p.x - c.x) * PixelsPerUnit + Width / 2, (p.y - c.y) * PixelsPerUnit + Height / 2, p.z - c.z);
        }
    }
}
