// Stand-in for Unity's Application, Time, Debug, PlayerPrefs, Screen and SceneManagement (engine API).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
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
        public static int loadedLevel => s_level;
        public static int levelCount => EngineLoop.Scenes.Count;
        public static bool isLoadingLevel => false;
        public static void LoadLevel(string name) => EngineLoop.RequestScene(name, false);
        public static void LoadLevel(int index) => LoadLevel(EngineLoop.Scenes[index]);
        public static AsyncOperation LoadLevelAsync(string name) => EngineLoop.RequestScene(name, false);
        public static AsyncOperation LoadLevelAsync(int index) => LoadLevelAsync(EngineLoop.Scenes[index]);
        public static void LoadLevelAdditive(string name) => EngineLoop.RequestScene(name, true);
        public static void LoadLevelAdditive(int index) => LoadLevelAdditive(EngineLoop.Scenes[index]);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => EngineLoop.RequestScene(name, true);
        public static AsyncOperation LoadLevelAdditiveAsync(int index) => LoadLevelAdditiveAsync(EngineLoop.Scenes[index]);

        public static string persistentDataPath => EngineLoop.PersistentDataPath;
        public static string temporaryCachePath { get { var p = Path.Combine(EngineLoop.PersistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath => Path.GetFullPath(Path.Combine(EngineLoop.ResourcesRoot, ".."));
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0.0";
        public static string bundleIdentifier { get; set; } = "com.standin.game";
        public static string identifier => bundleIdentifier;
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static string unityVersion => "5.4.0f3";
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
        public static void OpenURL(string url) => Debug.Log("[Application.OpenURL] " + url);
    }

    public sealed class Time
    {
        public static float deltaTime => EngineLoop.s_deltaTime;
        public static float smoothDeltaTime => EngineLoop.s_deltaTime;
        public static float unscaledDeltaTime => EngineLoop.s_unscaledDelta;
        public static float time => EngineLoop.s_time;
        public static float unscaledTime => EngineLoop.s_unscaledTime;
        public static float realtimeSinceStartup => EngineLoop.s_unscaledTime;
        public static float timeSinceLevelLoad => EngineLoop.s_time - EngineLoop.s_levelLoadTime;
        public static float timeScale { get => EngineLoop.s_timeScale; set => EngineLoop.s_timeScale = value < 0 ? 0 : value; }
        public static float fixedDeltaTime { get; set; } = EngineLoop.FrameTime;
        public static float fixedTime => EngineLoop.s_time;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount => EngineLoop.s_frame;
    }

    public sealed class Debug
    {
        static readonly object s_lock = new object();
        public static bool isDebugBuild => true;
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
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogError(object message, Object context) => Write(message, LogType.Error);
        public static void LogException(Exception e) => EngineLoop.ReportException(e);
        public static void LogException(Exception e, Object context) => EngineLoop.ReportException(e);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Log);
        public static void LogWarningFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Warning);
        public static void LogErrorFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Error);
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", LogType.Assert); }
        public static void Assert(bool condition, object message) { if (!condition) Write(message, LogType.Assert); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }

    public sealed class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_data;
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
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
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
        public static float dpi => 320f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) => SetResolution(w, h, fullscreen);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public struct Scene
    {
        internal string m_name;
        public string name => m_name;
        public int buildIndex => EngineLoop.Scenes.IndexOf(m_name);
        public bool isLoaded => m_name != null;
        public bool IsValid() => m_name != null;
        public string path => m_name;
    }
    public class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { m_name = Application.loadedLevelName };
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineLoop.RequestScene(sceneName, mode == LoadSceneMode.Additive);
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(EngineLoop.Scenes[index], mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineLoop.RequestScene(sceneName, mode == LoadSceneMode.Additive);
        public static bool UnloadScene(string sceneName) => true;
        public static bool UnloadScene(int index) => true;
        public static int sceneCount => 1;
    }
}
