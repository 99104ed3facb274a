using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// The game's server stand-in as a process on a test's own loopback address, serving a state file
/// of the tests folder (with the server's options given); stopped on Dispose.
/// </summary>
public sealed class TestServer : IDisposable
{
    /// <summary>
    /// The shipped state file.
    /// </summary>
    public const string ShippedState = "../stubs/GameServer/state.json";

    private readonly Process _process;
    private readonly StringBuilder _output = new StringBuilder();

    public TestServer(string address, string stateFile = ShippedState, params string[] options)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), "--bind", address, "--state",
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../..", stateFile)) }.Concat(options))
        {
            info.ArgumentList.Add(arg);
        }
        ManualResetEventSlim bound = new ManualResetEventSlim();
        _process = new Process { StartInfo = info };
        _process.OutputDataReceived += (sender, e) =>
        {
            lock (_output)
            {
                _output.AppendLine(e.Data);
            }
            bound.Set();
        };
        _process.Start();
        _process.BeginOutputReadLine();
        Assert.True(bound.Wait(10000));
    }

    /// <summary>
    /// What the server printed.
    /// </summary>
    public string Output
    {
        get { lock (_output) { return _output.ToString(); } }
    }

    /// <summary>
    /// A line typed into the server (update FILE, quit).
    /// </summary>
    public void Type(string line)
    {
        _process.StandardInput.WriteLine(line);
    }

    public void Quit()
    {
        Type("quit");
        Assert.True(_process.WaitForExit(5000));
    }

    /// <summary>
    /// Starts the app, picks full screen and PC, connects to the game found and waits for
    /// PipboyMenu.swf's movie.
    /// </summary>
    public static void Connect(string address)
    {
        TestPlayer.Start("--discovery", address);
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "DispatchToMenu OnItemSelected [0]");
        Assert.True(TestPlayer.WaitFor("SetList("));
        TestPlayer.Type("DispatchToMenu OnListItemSelected [0]");
        Assert.True(TestPlayer.WaitFor("Connection.Success"));
        TestPlayer.Type("DispatchToMenu OnPopupAnimFinished []");
        Assert.True(TestPlayer.WaitFor("PipboyMenu.swf: SetPlatform"));
    }

    /// <summary>
    /// Runs frames until the text is printed after the lines typed; false when the time is up.
    /// </summary>
    public static bool WaitAfter(string[] lines, string text)
    {
        int from = TestPlayer.Output.Length;
        TestPlayer.Type(lines);
        DateTime until = DateTime.UtcNow.AddSeconds(10);
        while (TestPlayer.Output.IndexOf(text, from, StringComparison.Ordinal) < 0 && DateTime.UtcNow < until)
        {
            TestPlayer.Frames(1);
            Thread.Sleep(20);
        }
        return TestPlayer.Output.IndexOf(text, from, StringComparison.Ordinal) >= 0;
    }

    public void Dispose()
    {
        if (!_process.HasExited)
        {
            _process.Kill();
        }
        _process.WaitForExit();
    }
}
