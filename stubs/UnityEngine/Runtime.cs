// Stand-in for the Unity engine's runtime services (UnityEngine.dll): Time, Screen, Input (fed by
// the start program), PlayerPrefs (kept in a file), Application, Debug (prints), SystemInfo and
// WWW reading local files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static partial class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    /// <summary>
    /// Touches, mouse buttons and keys are set by the start program for the frames that follow and
    /// cleared as each frame ends, as a device reports them.
    /// </summary>
    public static partial class Input
    {
        private static readonly List<Touch> _touches = new List<Touch>();
        private static readonly HashSet<int> _mouseButtons = new HashSet<int>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        public static Touch[] touches
        {
            get { return _touches.ToArray(); }
        }

        public static int touchCount
        {
            get { return _touches.Count; }
        }

        public static bool anyKey
        {
            // Counts keys released this frame and mouse buttons held, unlike Unity, where anyKey
            // is true while any key or mouse button is held down.
            get { return _keysUp.Count > 0 || _mouseButtons.Count > 0; }
        }

        public static Vector3 mousePosition { get; set; }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return _mouseButtons.Contains(button);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _keysUp.Contains(key);
        }

        /// <summary>
        /// Feeds the touches that the next frame reports (the start program's input).
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches.Clear();
            _touches.AddRange(touches);
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down)
            {
                _mouseButtons.Add(button);
            }
            else
            {
                _mouseButtons.Remove(button);
            }
        }

        public static void ReleaseKey(KeyCode key)
        {
            _keysUp.Add(key);
        }

        internal static void EndFrame()
        {
            _keysUp.Clear();
            for (int i = _touches.Count - 1; i >= 0; i--)
            {
                Touch t = _touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    _touches.RemoveAt(i);
                }
                else
                {
                    t.phase = TouchPhase.Stationary;
                    t.deltaPosition = Vector2.zero;
                    _touches[i] = t;
                }
            }
        }
    }

    /// <summary>
    /// Kept in a file under Application.persistentDataPath, one "key\ttype\tvalue" line each,
    /// written on every change.
    /// </summary>
    public static partial class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath ?? ".", "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    Reload();
                }
                return _values;
            }
        }

        /// <summary>
        /// Drops what is held in memory and reads the file again, as a new start of the app does.
        /// </summary>
        public static void Reload()
        {
            _values = new Dictionary<string, string>();
            _loadedFrom = FilePath;
            if (File.Exists(_loadedFrom))
            {
                foreach (string line in File.ReadAllLines(_loadedFrom))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        _values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                }
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s;
            // Values are kept as text with no type, so GetInt also reads a number saved by
            // SetString or SetFloat (3f is saved as "3"), unlike Unity, which gives defaultValue
            // when the stored type differs.
            return Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
            Save();
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s;
            return Values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Save();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        WP8Player = 26
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static string dataPath { get; set; } = Path.GetFullPath("Data");
        public static string persistentDataPath { get; set; } = Path.GetFullPath("Data");
        public static string streamingAssetsPath { get; set; } = Path.GetFullPath("StreamingAssets");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WP8Player;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; }
        public static bool isQuitting { get; private set; }

        /// <summary>
        /// Only prints the URL here, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[Application] OpenURL " + url);
        }

        /// <summary>
        /// Does not stop the program here; it prints and sets isQuitting, while Unity closes the
        /// player.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            isQuitting = true;
        }

        /// <summary>
        /// The handler is dropped and never called, unlike Unity, which passes each log message to
        /// it.
        /// </summary>
        public static void RegisterLogCallback(LogCallback handler)
        {
        }
    }

    public static partial class Debug
    {
        public static bool Enabled { get; set; } = true;

        private static void Print(string prefix, object message)
        {
            if (Enabled)
            {
                Console.WriteLine(prefix + message);
            }
        }

        public static void Log(object message)
        {
            Print("[Log] ", message);
        }

        public static void LogWarning(object message)
        {
            Print("[Warning] ", message);
        }

        public static void LogError(object message)
        {
            Print("[Error] ", message);
        }

        public static void LogException(Exception exception)
        {
            Print("[Exception] ", exception);
        }

        /// <summary>
        /// Does nothing here, while in the Unity editor it pauses play.
        /// </summary>
        public static void Break()
        {
        }
    }

    public static partial class SystemInfo
    {
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static string deviceName { get; set; } = "Stand-in Phone";
    }

    /// <summary>
    /// Reads a local file (file:// or a plain path) on a worker thread.
    /// </summary>
    public partial class WWW : IDisposable
    {
        private readonly System.Threading.Tasks.Task<byte[]> _load;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://", StringComparison.Ordinal) ? url.Substring("file://".Length) : url;
            _load = System.Threading.Tasks.Task.Run(() => File.Exists(path) ? File.ReadAllBytes(path) : null);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return _load.IsCompleted; }
        }

        public byte[] bytes
        {
            get { return _load.Result ?? new byte[0]; }
        }

        public string error
        {
            get { return _load.Result == null ? "File not found: " + url : null; }
        }

        public void Dispose()
        {
        }
    }

    public partial class WWWForm
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            // A repeated field name replaces the earlier value here, while Unity's form keeps
            // every field added.
            _fields[fieldName] = value;
        }
    }
}

namespace UnityEngine.Windows
{
    /// <summary>
    /// The engine's file access on Windows Store platforms, over .NET's.
    /// </summary>
    public static class File
    {
        public static byte[] ReadAllBytes(string path)
        {
            return System.IO.File.ReadAllBytes(path);
        }
    }
}
