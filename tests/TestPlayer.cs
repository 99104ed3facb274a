using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the app as the start program does, in this process: a fresh scene in a fresh data folder,
/// typed lines and frames, with what the stand-ins print captured. Tests using it belong to the
/// "Engine" collection, since the engine, its scene and the console are shared.
/// </summary>
public static class TestPlayer
{
    private static StringWriter _output = new StringWriter();

    /// <summary>
    /// The data folder of the running scene.
    /// </summary>
    public static string DataFolder { get; private set; }

    /// <summary>
    /// Destroys the previous scene and starts the app with these options (a new data folder
    /// unless given).
    /// </summary>
    public static void Start(params string[] args)
    {
        Engine.Shutdown();
        if (!args.Contains("--data"))
        {
            args = new[] { "--data", Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N")) }.Concat(args).ToArray();
        }
        DataFolder = args[Array.IndexOf(args, "--data") + 1];
        _output = new StringWriter();
        Console.SetOut(_output);
        Program.Start(args);
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Program.Frame();
        }
    }

    /// <summary>
    /// Each line as typed in the player, followed by a few frames.
    /// </summary>
    public static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Handle(line);
            Frames(3);
        }
    }

    /// <summary>
    /// Runs frames until the printed output holds the text, or the time is up; true when found.
    /// </summary>
    public static bool WaitFor(string text, int milliseconds = 10000)
    {
        DateTime until = DateTime.UtcNow.AddMilliseconds(milliseconds);
        while (!Output.Contains(text) && DateTime.UtcNow < until)
        {
            Frames(1);
            System.Threading.Thread.Sleep(20);
        }
        return Output.Contains(text);
    }

    /// <summary>
    /// What the app and the stand-ins printed since the start.
    /// </summary>
    public static string Output
    {
        get { return _output.ToString(); }
    }
}
