// Stand-in for Unity's Application, Time, Debug, PlayerPrefs, Screen and SceneManagement (engine API).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Engine settings, time, logging, saved preferences and scene queries read and write static
    /// state kept by EngineLoop, with fixed defaults where Unity asks the device.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static LogCallback s_legacyLog;
        public static void RegisterLogCallback(LogCallback handler) => s_legacyLog = handler;
        [ThreadStatic] static bool s_inLog;
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            if (s_inLog || !EngineLoop.OnMainThread) return;
            s_inLog = true;
            try { s_legacyLog?.Invoke(condition, stack ?? "", type); logMessageReceived?.Invoke(condition, stack ?? "", type); }
            catch (Exception e) { Console.Error.WriteLine("[error] in log callback: " + e); }
            finally { s_inLog = false; }
        }

        internal static int s_level;
        internal static string s_levelName = "";
        public static string loadedLevelName => s_levelName;
        public static void LoadLevel(string name) => EngineLoop.RequestScene(name, false);
        public static void LoadLevel(int index) => LoadLevel(EngineLoop.Scenes[index]);
        public static AsyncOperation LoadLevelAsync(string name) => EngineLoop.RequestScene(name, false);
        public static AsyncOperation LoadLevelAsync(int index) => LoadLevelAsync(EngineLoop.Scenes[index]);
        public static void LoadLevelAdditive(string name) => EngineLoop.RequestScene(name, true);
        public static void LoadLevelAdditive(int index) => LoadLevelAdditive(EngineLoop.Scenes[index]);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => EngineLoop.RequestScene(name, true);
        public static AsyncOperation LoadLevelAdditiveAsync(int index) => LoadLevelAdditiveAsync(EngineLoop.Scenes[index]);

        public static string persistentDataPath => EngineLoop.PersistentDataPath;
        /// <summary>
        /// Here this is the parent folder of EngineLoop.ResourcesRoot, not the player's data folder
        /// as in Unity.
        /// </summary>
        public static string dataPath => Path.GetFullPath(Path.Combine(EngineLoop.ResourcesRoot, ".."));
        /// <summary>
        /// Settable with a fixed default here, while in Unity platform, version,
        /// internetReachability and systemLanguage are read-only and come from the build or the
        /// device.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            EngineLoop.QuitRequested = true;
        }
        /// <summary>
        /// Only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[Application.OpenURL] " + url);
    }

    public sealed class Time
    {
        public static float deltaTime => EngineLoop.s_deltaTime;
        public static float unscaledDeltaTime => EngineLoop.s_unscaledDelta;
        public static float time => EngineLoop.s_time;
        public static float unscaledTime => EngineLoop.s_unscaledTime;
        /// <summary>
        /// Counts the fixed frame steps of EngineLoop, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => EngineLoop.s_unscaledTime;
        public static float timeScale { get => EngineLoop.s_timeScale; set => EngineLoop.s_timeScale = value < 0 ? 0 : value; }
        public static float fixedDeltaTime { get; set; } = EngineLoop.FrameTime;
        public static int frameCount => EngineLoop.s_frame;
    }

    public sealed class Debug
    {
        static readonly object s_lock = new object();
        static void Write(object message, LogType type)
        {
            string s = message?.ToString() ?? "Null";
            lock (s_lock)
            {
                if (type == LogType.Log) EngineLoop.Log?.WriteLine(s);
                else if (type == LogType.Warning) EngineLoop.Log?.WriteLine("[warning] " + s);
                else Console.Error.WriteLine("[error] " + s);
            }
            Application.RaiseLog(s, type == LogType.Log ? "" : Environment.StackTrace, type);
        }
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception e) => EngineLoop.ReportException(e);
    }

    public sealed class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_data;
        /// <summary>
        /// Kept as one JSON file under persistentDataPath, where Unity uses a platform store such
        /// as the registry or a plist.
        /// </summary>
        static string FilePath => Path.Combine(EngineLoop.PersistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (s_data != null) return s_data;
                try { s_data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : null; } catch { s_data = null; }
                return s_data ??= new Dictionary<string, JsonElement>();
            }
        }
        static void Put<T>(string key, T v) { Data[key] = JsonSerializer.SerializeToElement(v); }
        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static void DeleteAll() => Data.Clear();
        public static void Save()
        {
            Directory.CreateDirectory(EngineLoop.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
        /// Stand-in: forget the in-memory copy (the next access reads the file again).
        internal static void Reload() => s_data = null;
    }

    public sealed class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;
        public string name => m_name;
    }
    public class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { m_name = Application.loadedLevelName };
        /// <summary>
        /// Returns true and unloads nothing.
        /// </summary>
        public static bool UnloadScene(string sceneName) => true;
    }
}
