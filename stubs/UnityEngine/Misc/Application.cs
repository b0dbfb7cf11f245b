// Stand-in for Unity's Application, AsyncOperation, Debug, PlayerPrefs (a JSON file) and SystemInfo (read from this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, NaCl = 12, LinuxPlayer = 13,
        FlashPlayer = 15, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21, BB10Player = 22
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    // A level load started by Application.LoadLevelAsync. The load is handed to the engine host at once, so it is done when returned.
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation() { }

        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_RegisteredHandler;
        static string s_PersistentDataPath, s_DataPath;
        [ThreadStatic] static bool s_InLogCallback;

        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }

        // Stand-in settings: the platform the game believes it runs on, and its data folders (default: beside the program, created on use).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get { return Folder(s_PersistentDataPath, "PersistentData"); } set { s_PersistentDataPath = value; } }
        public static string dataPath { get { return Folder(s_DataPath, "Data"); } set { s_DataPath = value; } }
        public static string temporaryCachePath { get { return Folder(null, "TemporaryCache"); } }

        static string Folder(string path, string defaultName)
        {
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, defaultName);
            Directory.CreateDirectory(path);
            return path;
        }

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static int loadedLevel { get { return EngineHost.loadedLevel; } }
        public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }

        public static void LoadLevel(int index) { EngineHost.LoadScene(index.ToString()); }
        public static void LoadLevel(string name) { EngineHost.LoadScene(name); }

        public static AsyncOperation LoadLevelAsync(int index) { EngineHost.LoadScene(index.ToString()); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAsync(string levelName) { EngineHost.LoadScene(levelName); return new AsyncOperation(); }

        public static void Quit() { EngineHost.quitRequested = true; }

        public static void OpenURL(string url) { Say("Application.OpenURL: " + url); }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Say("Application.ExternalCall: " + functionName + "(" + (args == null ? "" : string.Join(", ", args)) + ")");
        }

        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 0); }
        // No renderer: a blank PNG of the screen's size, where Unity puts it (on a phone, under persistentDataPath).
        public static void CaptureScreenshot(string filename, int superSize)
        {
            Say("Application.CaptureScreenshot: " + filename);
            bool phone = platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
            File.WriteAllBytes(phone ? Path.Combine(persistentDataPath, filename) : filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }

        static void Say(string line) { if (Debug.printToConsole) Console.Out.WriteLine(line); }

        // Only one handler is registered at a time; a new one replaces the old.
        public static void RegisterLogCallback(LogCallback handler) { s_RegisteredHandler = handler; }

        internal static bool HasLogCallbacks { get { return s_RegisteredHandler != null || logMessageReceived != null; } }

        internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
        {
            if (s_InLogCallback) return;
            s_InLogCallback = true;
            try
            {
                if (s_RegisteredHandler != null) s_RegisteredHandler(condition, stackTrace, type);
                LogCallback e = logMessageReceived;
                if (e != null) e(condition, stackTrace, type);
            }
            finally { s_InLogCallback = false; }
        }
    }

    public sealed class Debug
    {
        // Stand-in setting: false keeps the log lines off the console (the log callbacks still run).
        public static bool printToConsole = true;

        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, "Log: ", Text(message), null); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", Text(message), null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", Text(message), null); }
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            if (exception == null) { LogError("Null exception"); return; }
            string condition = exception.GetType().Name + ": " + exception.Message;
            string trace = exception.StackTrace ?? "";
            string firstFrame = trace.Split('\n')[0].Trim();
            if (printToConsole) Console.Out.WriteLine("Exception: " + condition + (firstFrame.Length > 0 ? " (" + firstFrame + ")" : ""));
            if (Application.HasLogCallbacks) Application.CallLogCallbacks(condition, trace, LogType.Exception);
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(LogType type, string prefix, string message, string trace)
        {
            if (printToConsole) Console.Out.WriteLine(prefix + message);
            if (Application.HasLogCallbacks)
                Application.CallLogCallbacks(message, trace ?? new System.Diagnostics.StackTrace(2, false).ToString(), type);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }
    }

    // Kept in a JSON file ({"ints":{}, "floats":{}, "strings":{}}), loaded on first use and rewritten on every change.
    public sealed class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static string s_FilePath;
        static Dictionary<string, object> s_Values;

        // Stand-in setting: where the prefs live; setting it reloads from the new file.
        public static string filePath
        {
            get { lock (s_Lock) return s_FilePath ?? (s_FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.prefs")); }
            set { lock (s_Lock) { s_FilePath = value; s_Values = null; } }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                string path = filePath;
                if (!File.Exists(path)) return s_Values;
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                    {
                        JsonElement part;
                        if (doc.RootElement.TryGetProperty("ints", out part))
                            foreach (JsonProperty p in part.EnumerateObject()) s_Values[p.Name] = p.Value.GetInt32();
                        if (doc.RootElement.TryGetProperty("floats", out part))
                            foreach (JsonProperty p in part.EnumerateObject()) s_Values[p.Name] = p.Value.GetSingle();
                        if (doc.RootElement.TryGetProperty("strings", out part))
                            foreach (JsonProperty p in part.EnumerateObject()) s_Values[p.Name] = p.Value.GetString() ?? "";
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
                }
                return s_Values;
            }
        }

        static void WriteFile()
        {
            string path = filePath;
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (string part in new[] { "ints", "floats", "strings" })
                {
                    w.WriteStartObject(part);
                    foreach (KeyValuePair<string, object> kv in s_Values)
                    {
                        if (part == "ints" && kv.Value is int) w.WriteNumber(kv.Key, (int)kv.Value);
                        else if (part == "floats" && kv.Value is float) w.WriteNumber(kv.Key, (float)kv.Value);
                        else if (part == "strings" && kv.Value is string) w.WriteString(kv.Key, (string)kv.Value);
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            string temp = path + "." + Environment.ProcessId + ".tmp";
            File.WriteAllBytes(temp, stream.ToArray());
            File.Move(temp, path, true);
        }

        static void Set(string key, object value) { lock (s_Lock) { Values[key] = value; WriteFile(); } }

        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return key != null && Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (s_Lock) return key != null && Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (key != null && Values.Remove(key)) WriteFile(); } }
        public static void DeleteAll() { lock (s_Lock) { Values.Clear(); WriteFile(); } }
        public static void Save() { lock (s_Lock) { Dictionary<string, object> v = Values; WriteFile(); } }
    }

    public sealed class SystemInfo
    {
        static string s_Model, s_Processor, s_Id;

        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return s_Model ?? (s_Model = ReadLine("/sys/class/dmi/id/product_name", null) ?? RuntimeInformation.OSArchitecture.ToString()); } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceUniqueIdentifier
        {
            get { return s_Id ?? (s_Id = ReadLine("/etc/machine-id", null) ?? Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant()); }
        }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return s_Processor ?? (s_Processor = CpuName() ?? RuntimeInformation.ProcessArchitecture.ToString()); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        // There is no graphics device here.
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }

        static string ReadLine(string path, string fallback)
        {
            try
            {
                if (File.Exists(path))
                {
                    string s = File.ReadAllText(path).Trim();
                    if (s.Length > 0) return s;
                }
            }
            catch (Exception) { }
            return fallback;
        }

        static string CpuName()
        {
            string info = ReadLine("/proc/cpuinfo", null);
            if (info == null) return null;
            foreach (string line in info.Split('\n'))
                if (line.StartsWith("model name", StringComparison.Ordinal) && line.IndexOf(':') > 0)
                    return line.Substring(line.IndexOf(':') + 1).Trim();
            return null;
        }
    }
}
