using System;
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

    private readonly TestServer _server;

    public PipboySession(string address, params string[] serverOptions)
    {
        _server = new TestServer(address, State(), serverOptions);
        TestServer.Connect(address);
        TestPlayer.Type("PopulatePipboyInfoObj " + DataObject);
    }

    public string ServerOutput
    {
        get { return _server.Output; }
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
        _server.Type("update " + State(change));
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
        _server.Dispose();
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
