using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// The game's server stand-in as a process on a test address (stopped on Dispose), and a fresh app
/// connected to it through the player's typed lines, its data movie handed the data object.
/// </summary>
public sealed class PipboySession : IDisposable
{
    /// <summary>
    /// The data object the movie hands over: the lists and corners the menus fill, seven SPECIAL
    /// entries.
    /// </summary>
    public const string DataObject = "{ActiveEffects:[],SPECIALList:[{},{},{},{},{},{},{}],PerksList:[],InvSelectedItems:[],InvItems:[],"
        + "FavoritesList:[],InvComponents:[],TotalDamages:[],TotalResists:[],SlotResists:[],QuestsList:[],WorkshopsList:[],"
        + "GeneralStatsList:[],RadioList:[],LocalMapMarkers:[],WorldMapMarkers:[],RemovedMapMarkerIds:[],WorldMapNWCorner:{},"
        + "WorldMapNECorner:{},WorldMapSWCorner:{},LocalMapNWCorner:{},LocalMapNECorner:{},LocalMapSWCorner:{}}";

    private readonly Process _server;
    private readonly StringBuilder _serverOutput = new StringBuilder();

    public PipboySession(string address, params string[] serverOptions)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), "--state", State(), "--bind", address }.Concat(serverOptions))
        {
            info.ArgumentList.Add(arg);
        }
        _server = Process.Start(info);
        _server.OutputDataReceived += (sender, e) => { lock (_serverOutput) { _serverOutput.AppendLine(e.Data); } };
        _server.BeginOutputReadLine();
        for (int i = 0; i < 500 && !ServerOutput.Contains("game server:"); i++)
        {
            Thread.Sleep(20);
        }

        TestPlayer.Start("--discovery", address);
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "DispatchToMenu OnItemSelected [0]");
        Assert.True(TestPlayer.WaitFor("SetList("));
        TestPlayer.Type("DispatchToMenu OnListItemSelected [0]");
        Assert.True(TestPlayer.WaitFor("[Swrve] event Connection.Success"));
        TestPlayer.Type("DispatchToMenu OnPopupAnimFinished []");
        Assert.True(TestPlayer.WaitFor("PipboyMenu.swf: SetPlatform("));
        TestPlayer.Type("PopulatePipboyInfoObj " + DataObject);
    }

    public string ServerOutput
    {
        get { lock (_serverOutput) { return _serverOutput.ToString(); } }
    }

    /// <summary>
    /// The shipped state file, with changes made to its JSON, written to a temporary file.
    /// </summary>
    public static string State(Action<JsonNode> change = null)
    {
        JsonNode state = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/GameServer/state.json")));
        change?.Invoke(state);
        string path = Path.Combine(Path.GetTempPath(), "state-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, state.ToJsonString());
        return path;
    }

    /// <summary>
    /// The server's typed line "update FILE" with the shipped state so changed.
    /// </summary>
    public void Update(Action<JsonNode> change = null)
    {
        _server.StandardInput.WriteLine("update " + State(change));
    }

    /// <summary>
    /// Runs the player's frames until the server prints a match of the pattern.
    /// </summary>
    public bool ServerPrints(string pattern)
    {
        for (int i = 0; i < 500 && !Regex.IsMatch(ServerOutput, pattern); i++)
        {
            TestPlayer.Frames(1);
            Thread.Sleep(20);
        }
        return Regex.IsMatch(ServerOutput, pattern);
    }

    /// <summary>
    /// True when the server prints this command frame, e.g. Command("UseItem", "[5001,0,1]").
    /// </summary>
    public bool Command(string name, string args)
    {
        return ServerPrints("command " + name + @" \(\d+\) id=\d+ args=" + Regex.Escape(args) + "\n");
    }

    public void Dispose()
    {
        _server.Kill();
        _server.WaitForExit();
    }

    /// <summary>
    /// Runs frames until the player prints the text after position from of its output.
    /// </summary>
    public static bool WaitFor(string text, int from)
    {
        for (int i = 0; i < 500 && TestPlayer.Output.IndexOf(text, from, StringComparison.Ordinal) < 0; i++)
        {
            TestPlayer.Frames(1);
            Thread.Sleep(20);
        }
        return TestPlayer.Output.IndexOf(text, from, StringComparison.Ordinal) >= 0;
    }

    /// <summary>
    /// The last value the movie was seen to hold for this member of its data object.
    /// </summary>
    public static string Data(string member)
    {
        string key = "PopulatePipboyInfoObj[0]." + member + " = ";
        int at = TestPlayer.Output.LastIndexOf(key, StringComparison.Ordinal);
        Assert.True(at >= 0, member + " not shown");
        return TestPlayer.Output.Substring(at + key.Length).Split('\n')[0].TrimEnd();
    }
}
