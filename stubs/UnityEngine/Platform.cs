// Stand-in for the Unity engine's Application, Debug, PlayerPrefs, Input and Screen (plain headless replacement).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity also defines Assert = 1, which this stub leaves out, so no assertion log type can be
    /// raised.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
        internal static bool HasLogHandler => logMessageReceived != null;

        static string s_PersistentDataPath;
        /// <summary>PERSISTENT_DATA_PATH, else PersistentData beside the assembly; tests may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                s_PersistentDataPath ??= Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string e && e.Length > 0 ? e : Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            // Unity's persistentDataPath is read-only; here it can be set, and setting it drops
            // the in-memory PlayerPrefs so the next read loads the file under the new folder.
            set { s_PersistentDataPath = value; PlayerPrefs.Unload(); }
        }
        /// <summary>
        /// Unlike Unity, OpenURL opens nothing and only logs the address.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>
        /// Unity's Quit ends the player; here it only logs and sets Engine.QuitRequested for the
        /// host to read.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        static bool s_InHandler;
        public static void Log(object message) => Emit(LogType.Log, message);
        public static void LogWarning(object message) => Emit(LogType.Warning, message);
        public static void LogError(object message) => Emit(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Emit(LogType.Log, string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception e, Object context) =>
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");

        static void Emit(LogType type, object message) =>
            Write(type, message?.ToString() ?? "Null", Application.HasLogHandler ? StackTraceUtility.ExtractStackTrace() : "");

        static void Write(LogType type, string condition, string trace)
        {
            string tag = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : type == LogType.Exception ? "Exception" : "Error";
            Console.WriteLine(type == LogType.Exception ? $"[{tag}] {condition}\n{trace}" : $"[{tag}] {condition}");
            if (s_InHandler) return;
            s_InHandler = true;
            try { Application.RaiseLog(condition, trace, type); }
            catch (Exception e) { Console.WriteLine("[Exception] in log handler: " + e); }
            finally { s_InHandler = false; }
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1, false).ToString();
    }

    /// <summary>Kept in memory; Save() writes them to PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        s_Values[p.Name] = p.Value.Type == JTokenType.Integer ? (int)p.Value : (object)(string)p.Value;
                return s_Values;
            }
        }
        internal static void Unload() => s_Values = null;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Values) o[kv.Key] = JToken.FromObject(kv.Value);
            File.WriteAllText(FilePath, o.ToString());
        }
    }

    /// <summary>
    /// Unity also has Moved = 1 and Stationary = 2, which this stub leaves out.
    /// </summary>
    public enum TouchPhase { Began = 0, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Pointer and touch state as set by the host between frames.</summary>
    public static class Input
    {
        static readonly bool[] s_Held = new bool[3], s_Up = new bool[3];
        static Touch[] s_Touches = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static void SetMouseButton(int button, bool down)
        {
            if (s_Held[button] == down) return;
            s_Held[button] = down;
            if (!down) s_Up[button] = true;
        }
        public static bool GetMouseButton(int button) => s_Held[button];
        public static bool GetMouseButtonUp(int button) => s_Up[button];
        public static void SetTouches(params Touch[] touches) => s_Touches = touches ?? new Touch[0];
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static int touchCount => s_Touches.Length;
        internal static void EndFrame() => Array.Clear(s_Up, 0, 3);
        internal static void Reset() { EndFrame(); Array.Clear(s_Held, 0, 3); s_Touches = new Touch[0]; mousePosition = Vector3.zero; }
    }

    public struct Resolution
    {
        public int height { get; set; }
    }

    /// <summary>Screen values set by the host (defaults: a 1080x1920 phone at 320 dpi).</summary>
    public static class Screen
    {
        public static float dpi { get; set; }
        public static Resolution currentResolution { get; set; }
        static Screen() => Reset();
        internal static void Reset()
        {
            dpi = 320;
            currentResolution = new Resolution { height = 1920 };
        }
    }
}
