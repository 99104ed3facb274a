// The start: does the Unity player's part and no more. It sets the engine's paths, registers the
// renderer's delegates and the phone host's elements for the SmartGlass plugin (what the host page
// did), builds the scene, then runs frames on this thread and takes typed lines:
//   MethodName arg...        an ActionScript call to the movie in front (@N MethodName: movie N);
//                            args are numbers, true/false, null, @root, [a,b] arrays, {k:v,k:v}
//                            objects (no spaces) or text ("quoted" for spaces)
//   touch X Y [X2 Y2]        a tap with one or two fingers (screen pixels, origin bottom left)
//   drag X1 Y1 X2 Y2 [X3 Y3 X4 Y4]   one finger (or two) moved from the first point to the second
//   back, pause, resume, quit, click LABEL (presses a debug menu button drawn in the next
//                            frame), gui (prints the debug menu's controls drawn in the last frame)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GFxUnity3D;
using Microsoft.Phone.Controls;
using SELLARIA.WP8.SmartGlassPlugin;
using System.Windows.Controls;
using UnityEngine;

public static class Program
{
    private const float FRAME_SECONDS = 1f / 30f;

    private static readonly ConcurrentQueue<Action> _mainThreadWork = new ConcurrentQueue<Action>();
    private static readonly HashSet<long> _registeredMovies = new HashSet<long>();
    private static readonly Queue<Touch[]> _touchFrames = new Queue<Touch[]>();

    private static int Main(string[] args)
    {
        Start(args);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Add(line);
            }
        }) { IsBackground = true };
        reader.Start();

        while (!Application.isQuitting)
        {
            string line;
            while (lines.TryTake(out line))
            {
                Console.WriteLine("> " + line);
                if (!Handle(line.Trim()))
                {
                    Application.Quit();
                }
            }
            Frame();
            Thread.Sleep((int)(FRAME_SECONDS * 1000));
        }
        // The player's process ends at quit, with whatever threads the app still runs.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>
    /// Points the engine's folders and the discovery address where the options say, registers
    /// what the host page registered, and builds the scene.
    /// </summary>
    public static void Start(params string[] args)
    {
        Dictionary<string, string> options = ParseOptions(args);
        string data = Path.GetFullPath(Option(options, "data", "PlayerData"));
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        Application.dataPath = Path.Combine(data, "Data");
        Application.streamingAssetsPath = Path.GetFullPath(Option(options, "assets", FindStreamingAssets()));
        string discovery = Option(options, "discovery", "127.0.0.1");
        SocketDiscoveryChannel.DiscoveryAddress = discovery;
        Microsoft.Xbox.SmartGlass.DiscoveryManager.DiscoveryAddress = System.Net.IPAddress.Parse(discovery);
        SystemInfo.deviceModel = Option(options, "device-model", SystemInfo.deviceModel);
        Screen.dpi = float.Parse(Option(options, "dpi", "320"), CultureInfo.InvariantCulture);

        Gfx.DelegatesMapping.SetDelegates();
        SmartGlassPlugin._SetUIElements(new PhoneApplicationPage(), new DrawingSurfaceBackgroundGrid());
        SmartGlassPlugin._SetUnityMessageDelegate((callback, message) => _mainThreadWork.Enqueue(() => callback(message)));
        Scene.Build();
    }

    /// <summary>
    /// One frame: the plugin's callbacks, the next touches, the engine's frame, then the first
    /// call of each new movie.
    /// </summary>
    public static void Frame()
    {
        Action work;
        while (_mainThreadWork.TryDequeue(out work))
        {
            work();
        }
        Input.SetTouches(_touchFrames.Count > 0 ? _touchFrames.Dequeue() : new Touch[0]);
        Engine.RunFrame(FRAME_SECONDS);
        RegisterNewMovies();
    }

    /// <summary>
    /// A movie hands its root to C# on its first frame (RegisterMovie); here that call is made for it.
    /// </summary>
    private static void RegisterNewMovies()
    {
        foreach (long id in SFExports.GetMovieIds())
        {
            if (_registeredMovies.Add(id))
            {
                Scaleform.GFx.ExternalInterface.Call(id, "RegisterMovie", SFExports.GetRoot(id));
            }
        }
    }

    /// <summary>
    /// Carries out a typed line; false for quit.
    /// </summary>
    public static bool Handle(string line)
    {
        List<string> words = Split(line);
        if (words.Count == 0)
        {
            return true;
        }
        string[] rest = words.Skip(1).ToArray();
        switch (words[0])
        {
            case "quit":
                return false;
            case "back":
                Input.ReleaseKey(KeyCode.Escape);
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "click":
                GUI.Click(string.Join(" ", rest));
                break;
            case "gui":
                Console.WriteLine("[GUI] " + string.Join(" | ", GUI.LastFrame));
                break;
            case "touch":
                Gesture(rest, rest);
                break;
            case "drag":
                Gesture(Take(rest, 0), Take(rest, 2));
                break;
            default:
                long movie = SFExports.FrontMovieId;
                if (words[0].StartsWith("@"))
                {
                    movie = long.Parse(words[0].Substring(1));
                    words.RemoveAt(0);
                }
                object[] callArgs = words.Skip(1).Select(w => Argument(w, movie)).ToArray();
                Scaleform.GFx.ExternalInterface.Call(movie, words[0], callArgs);
                break;
        }
        return true;
    }

    /// <summary>
    /// Every other pair of numbers, from the first or the second: a drag gives the fingers' start
    /// points, then their end points.
    /// </summary>
    private static string[] Take(string[] numbers, int offset)
    {
        return numbers.Where((n, i) => i % 4 == offset || i % 4 == offset + 1).ToArray();
    }

    /// <summary>
    /// Fingers go down at the start points, start moving there, move to the end points and are
    /// lifted, one frame each (a finger's first move is where a drag takes hold).
    /// </summary>
    private static void Gesture(string[] start, string[] end)
    {
        Vector2[] from = Points(start);
        Vector2[] to = Points(end);
        Func<TouchPhase, Vector2[], Touch[]> frame = (phase, at) => at.Select((p, i) => new Touch { fingerId = i, phase = phase, position = p, deltaPosition = p - from[i] }).ToArray();
        _touchFrames.Enqueue(frame(TouchPhase.Began, from));
        if (start != end)
        {
            _touchFrames.Enqueue(frame(TouchPhase.Moved, from));
            _touchFrames.Enqueue(frame(TouchPhase.Moved, to));
        }
        _touchFrames.Enqueue(frame(TouchPhase.Ended, to));
    }

    private static Vector2[] Points(string[] numbers)
    {
        float[] n = numbers.Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        return Enumerable.Range(0, n.Length / 2).Select(i => new Vector2(n[2 * i], n[2 * i + 1])).ToArray();
    }

    private static object Argument(string word, long movie)
    {
        double number;
        if (word == "@root")
        {
            return SFExports.GetRoot(movie);
        }
        if (word.StartsWith("[") && word.EndsWith("]"))
        {
            return Items(word).Select(w => Argument(w, movie)).ToList();
        }
        if (word.StartsWith("{") && word.EndsWith("}"))
        {
            SFObject obj = new SFObject("Object", false);
            foreach (string item in Items(word))
            {
                int colon = item.IndexOf(':');
                obj.Members[item.Substring(0, colon)] = Argument(item.Substring(colon + 1), movie);
            }
            return obj;
        }
        if (word.Length > 1 && word.StartsWith("\"") && word.EndsWith("\""))
        {
            return word.Substring(1, word.Length - 2);
        }
        if (word == "null")
        {
            return null;
        }
        if (word == "true" || word == "false")
        {
            return word == "true";
        }
        if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            return number;
        }
        return word;
    }

    /// <summary>
    /// The comma-separated items of an [array] or {object} literal, nested literals kept whole.
    /// </summary>
    private static List<string> Items(string literal)
    {
        List<string> items = new List<string>();
        int depth = 0, start = 1;
        for (int i = 1; i < literal.Length - 1; i++)
        {
            char c = literal[i];
            depth += (c == '[' || c == '{') ? 1 : (c == ']' || c == '}') ? -1 : 0;
            if (c == ',' && depth == 0)
            {
                items.Add(literal.Substring(start, i - start));
                start = i + 1;
            }
        }
        items.Add(literal.Substring(start, literal.Length - 1 - start));
        return items.Where(item => item.Length > 0).ToList();
    }

    /// <summary>
    /// Words split at spaces; a "quoted text" is one word.
    /// </summary>
    private static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (line[i] == ' ')
            {
                i++;
                continue;
            }
            int end = line[i] == '"' ? line.IndexOf('"', i + 1) : line.IndexOf(' ', i);
            if (end < 0)
            {
                end = line.Length;
            }
            words.Add(line[i] == '"' ? line.Substring(i + 1, end - i - 1) : line.Substring(i, end - i));
            i = end + 1;
        }
        return words;
    }

    private static Dictionary<string, string> ParseOptions(string[] args)
    {
        Dictionary<string, string> options = new Dictionary<string, string>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            options[args[i].TrimStart('-')] = args[i + 1];
        }
        return options;
    }

    private static string Option(Dictionary<string, string> options, string name, string fallback)
    {
        string value;
        return options.TryGetValue(name, out value) ? value : fallback;
    }

    /// <summary>
    /// The StreamingAssets folder of the repository the player was built in.
    /// </summary>
    private static string FindStreamingAssets()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "StreamingAssets");
            if (Directory.Exists(candidate))
            {
                return candidate;
            }
        }
        return "StreamingAssets";
    }
}
