/*
 * Drives the app through the player's typed lines to check its three non-live modes: offline mode
 * reopening a session saved from a live connection, demo mode, and a mock network channel
 * replaying a recording. Boot starts the player with the given arguments and dispatches the first
 * menu item before each test picks a mode. ReadOnlyMode reads the front movie's root so each test
 * can check which read-only warning the Pipboy page shows. The offline test needs its steps in
 * order: connect live, capture the serialized tree, stop the server, then go offline and compare.
 */
using System;
using System.Threading;
using GFxUnity3D;
using Xunit;

/// <summary>
/// Offline, demo and mock modes, run through the player; the session is with the game's server
/// stand-in on 127.0.0.91.
/// </summary>
[Collection("Engine")]
public class OfflineModesTests
{
    static int ReadOnlyMode()
    {
        // The member comes back untyped from the movie's root, so it is converted before being
        // compared with a cast eReadOnlyWarning value.
        return Convert.ToInt32(SFExports.GetRoot(SFExports.FrontMovieId).Members["ReadOnlyMode"]);
    }

    static void Boot(params string[] args)
    {
        TestPlayer.Start(args);
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]");
    }

    [Fact]
    public void SessionIsSavedAndGoOfflineShowsItReadOnlyUntilADataError()
    {
        string live;
        // The machine type, version and language given to the server are checked again after going
        // offline, so the saved session has to carry them over.
        using (new TestServer("127.0.0.91", "../stubs/GameServer/state.json", "--machine-type", "PS4", "--version", "0.9.0.0", "--lang", "de"))
        {
            Boot("--discovery", "127.0.0.91");
            TestPlayer.Type("DispatchToMenu OnItemSelected [1]");
            Assert.True(TestPlayer.WaitFor("SetList("));
            TestPlayer.Type("DispatchToMenu OnListItemSelected [0]");
            Assert.True(TestPlayer.WaitFor("Connection.Success"));
            Assert.True(TestServer.WaitAfter(new[] { "DispatchToMenu OnPopupAnimFinished []" }, "PipboyMenu.swf: SetPlatform"));
            // Captured while still connected; it is compared with the offline tree later, so
            // offline data must equal the last live data exactly.
            live = PipboyDataManager.Instance.GetSerializedData();
        }
        // Leaving the using block disposes the server, and the app then shows the go-offline
        // popup.
        Assert.True(TestPlayer.WaitFor("$Companion_GoOffline"));

        // Popup item 2 followed by Continue reopens the Pipboy page from saved data; the wait
        // succeeds once the page sets its platform again.
        Assert.True(TestServer.WaitAfter(new[] { "DispatchToMenu OnPopupItemSelected [2]", "DispatchToMenu OnContinueSelected []" }, "PipboyMenu.swf: SetPlatform"));
        TestPlayer.Type("PopulatePipboyInfoObj @root");

        NetworkChannelBase channel = NetworkManager.Instance.CurrentNetworkChannel;
        Assert.Equal(FlowState.PipboyMain, FlowManager.Instance.State);
        Assert.Equal(live, PipboyDataManager.Instance.GetSerializedData());
        Assert.Equal(ePlatform.PS4, NetworkManager.Instance.Platform);
        Assert.Equal(new Version(0, 9, 0, 0), channel.GameVersion);
        Assert.Equal(eLanguage.German, channel.GameLang);
        Assert.Equal((int)PipboyMenuMovie.eReadOnlyWarning.Offline, ReadOnlyMode());

        // Through the debug menu a data error is raised; after it the saved offline data no longer
        // counts as available.
        TestPlayer.Type("touch 1260 700", "click Flow Manager", "click PipboyDataError");
        Assert.False(OfflineDataManager.IsDataAvailable);
    }

    [Fact]
    public void FirstStartHasNoOfflineData()
    {
        // Choosing offline mode with no saved data must stop in the warning state with its popup
        // instead of reaching the Pipboy page.
        Boot();
        TestPlayer.Type("DispatchToMenu OnOfflineModeSelected []", "DispatchToMenu OnContinueSelected []");

        Assert.Contains("SetOfflineDataAvailability(false)", TestPlayer.Output);
        Assert.Contains("SetPopupData(\"$Companion_NoOfflineData\"", TestPlayer.Output);
        Assert.Equal(FlowState.WarnOfflineDataNotAvailable, FlowManager.Instance.State);
    }

    [Fact]
    public void DemoFileLoads()
    {
        Boot();
        TestPlayer.Type("DispatchToMenu OnDemoModeSelected []", "DispatchToMenu OnPopupAnimFinished []", "PopulatePipboyInfoObj @root");
        // Each page and the perks tab read their groups of the tree; a missing one is a data error.
        TestPlayer.Type("onNewTab 2", "onNewPage 1", "onNewPage 2", "onNewPage 3", "onNewPage 4");

        Assert.Equal(FlowState.PipboyMain, FlowManager.Instance.State);
        // Both this flag and the Demo warning are checked, since the page shares the same state as
        // a live session.
        Assert.True(PipboyDataManager.Instance.HasDemoChannel);
        Assert.Equal((int)PipboyMenuMovie.eReadOnlyWarning.Demo, ReadOnlyMode());
    }

    [Fact]
    public void MockChannelReplaysTheRecordingInOrder()
    {
        Boot();
        // The Network Manager debug window switches the app to its mock channel before the connect
        // list is opened.
        TestPlayer.Type("touch 1260 700", "click Network Manager", "click Toggle mock version", "click Close", "DispatchToMenu OnItemSelected [2]");
        Assert.True(TestPlayer.WaitFor("ip: \"192.168.0.8\""));
        TestPlayer.Type("DispatchToMenu OnListItemSelected [0]");
        Assert.True(TestPlayer.WaitFor("SetConnectionPopupData(0"));
        TestPlayer.Type("DispatchToMenu OnPopupAnimFinished []");
        Assert.True(TestPlayer.WaitFor("PipboyMenu.swf: SetPlatform"));
        TestPlayer.Type("PopulatePipboyInfoObj @root");

        // The frames set 95, 60, then 30.
        Func<double> hp = () => ((PipboyObject)PipboyDataManager.Instance.GetRootObject(PipboyDataManager.eDataGroup.PlayerInfo)).GetPrimitiveMember<double>("currhp").Value;
        // The wait is bounded at ten seconds; each pass runs one frame and sleeps 20 ms so the
        // recorded frames arrive one by one, and the check below catches a timeout.
        DateTime until = DateTime.UtcNow.AddSeconds(10);
        while (hp() != 30 && DateTime.UtcNow < until)
        {
            TestPlayer.Frames(1);
            Thread.Sleep(20);
        }
        Assert.Equal(30, hp());
        TestPlayer.Type("onNewTab 2", "onNewPage 1");
        Assert.Equal(FlowState.PipboyMain, FlowManager.Instance.State);
        // A mock connection must not be remembered as a successful IP.
        Assert.False(AppSettings.HasSuccessfulIP);
    }
}
