/*
 * Drives a PipboySession on the player's scene and checks what reaches the data movie after each
 * state update. A test edits the session's state in an Update lambda, then polls with WaitFor,
 * which runs frames until the expected line is printed. Where the same text was printed earlier in
 * the run, the output length is recorded first so the wait only looks at newer text. Most tests
 * dispose their session with a using block; the last disposes it by hand so it can watch the
 * disconnection.
 */
using System.Text.Json.Nodes;
using GameFramework.debug;
using UnityEngine;
using Xunit;

// What the data movie does across a session: later data, the game's status restrictions, keeping
// the game awake, the Back button, and losing the connection.
[Collection("Engine")]
public class PipboySessionTests
{
    [Fact]
    public void ChangedValuesInALaterDataUpdateReachTheMovie()
    {
        using PipboySession session = new PipboySession("127.0.0.86");
        // Opening a page gives the later update an open page's menu to invalidate, and this
        // assertion fixes the baseline: no type-69 marker before the update.
        TestPlayer.Type("onNewPage 3");
        Assert.DoesNotContain("type: 69", PipboySession.Data("WorldMapMarkers"));

        // The lambda edits the state that Update sends as later data; caps and the two visibility
        // flags are the changed values.
        session.Update(state =>
        {
            state["playerinfo"]["caps"] = 400;
            state["map"]["world"]["custom"]["visible"] = true;
            state["map"]["world"]["powerarmor"]["visible"] = true;
        });
        // The open page's menu and the player info, which listens on every page: Map | PlayerInfo.
        Assert.True(TestPlayer.WaitFor("InvalidatePartialData(640)"));
        Assert.Equal("400", PipboySession.Data("Caps"));
        // Both markers are listed at 0, 0 once their visibility flags turn true.
        Assert.Contains("name: \"$PlayerSetMarkerName\", type: 69, x: 0, y: 0}", PipboySession.Data("WorldMapMarkers"));
        Assert.Contains("name: \"$PowerArmorMarkerName\", type: 71, x: 0, y: 0}", PipboySession.Data("WorldMapMarkers"));
    }

    [Fact]
    public void StatusRestrictionsShowTheirScreens()
    {
        using PipboySession session = new PipboySession("127.0.0.86");
        TestPlayer.Type("onNewPage 3");
        Assert.Equal("0", PipboySession.Data("ReadOnlyMode"));

        // Read-only: the warning shows, commands are dropped but the read-only ones still go.
        session.Update(state => state["status"]["isplayerdead"] = true);
        Assert.True(TestPlayer.WaitFor("ReadOnlyMode = 1"));
        TestPlayer.Type("SetPlayerMarker 1 2", "onSwitchBetweenWorldLocalMap");
        Assert.True(session.Command("RequestLocalMapSnapshot", "[]"));
        // SetPlayerMarker was typed while read-only, so no SetCustomMapMarker may show up in what
        // the server printed, while the read-only RequestLocalMapSnapshot above still returned
        // true.
        Assert.DoesNotContain("SetCustomMapMarker", session.ServerOutput);

        session.Update(state => state["status"]["ispipboynotequipped"] = true);
        // With the not-equipped flag, message 1 is set and the PipboyMenu.swf movie is destroyed.
        Assert.True(TestPlayer.WaitFor("setMessage(1)"));
        Assert.Contains("destroyed: PipboyMenu.swf", TestPlayer.Output);

        session.Update(state => state["status"]["isdataunavailable"] = true);
        // The data-unavailable flag gives message 0 instead.
        Assert.True(TestPlayer.WaitFor("setMessage(0)"));

        // Back to a playable game: a new data movie opens.
        int from = TestPlayer.Output.Length;
        // An Update with no edit is what returns the game to a playable state here.
        session.Update();
        Assert.True(PipboySession.WaitFor("created: PipboyMenu.swf", from));
    }

    [Fact]
    public void AShortArrayIsBadDataAndTheRestOfItsUpdateArrives()
    {
        using PipboySession session = new PipboySession("127.0.0.86");
        // Bounds both waits to output printed after this point.
        int from = TestPlayer.Output.Length;
        // The status reads three numbers of the effect colour.
        session.Update(state =>
        {
            // Two numbers where three are read makes the status data bad, yet caps from the same
            // update must still arrive, so one bad value does not discard its whole update.
            state["status"]["EffectColor"] = new JsonArray(0.25, 0.5);
            state["playerinfo"]["caps"] = 400;
        });
        Assert.True(PipboySession.WaitFor("SetPopupData(\"$Companion_PipboyDataErrorTitle\"", from));
        Assert.True(PipboySession.WaitFor("Caps = 400", from));
    }

    [Fact]
    public void TouchKeepsTheGameAwakeAndBackGoesToTheMovieThenTheFlow()
    {
        using PipboySession session = new PipboySession("127.0.0.86");
        // A zero minimum delay between idle updates lets the touch send ClearIdle at once rather
        // than being held back.
        Scene.Set(Object.FindObjectOfType<PipboyIdleManager>(), "_minimumSecondsDelayBetweenUpdates", 0);
        TestPlayer.Type("touch 640 360");
        Assert.True(session.Command("ClearIdle", "[]"));

        // The movie answers that it handled Back, so the flow stays on the main Pip-Boy state.
        TestPlayer.Type("back", "onBackButtonHandled true");
        Assert.Contains("PipboyMenu.swf: onMobileBackButtonPressed()", TestPlayer.Output);
        Assert.Equal(FlowState.PipboyMain, FlowManager.Instance.State);
        // When the movie reports Back unhandled, the flow takes it and opens the exit-app
        // confirmation popup.
        TestPlayer.Type("back", "onBackButtonHandled false");
        Assert.Equal(FlowState.PipboyExitAppConfirm, FlowManager.Instance.State);
        Assert.Contains("SetPopupData(\"$Companion_ExitAppTitle\"", TestPlayer.Output);
    }

    [Fact]
    public void LosingTheConnectionDropsTheDataManagersDebugPage()
    {
        // No using block: the session is disposed by hand below to observe the disconnection.
        PipboySession session = new PipboySession("127.0.0.87");
        DebugMenu.Instance.Show();
        // Two frames let the debug menu draw, so GUI.LastFrame holds its buttons.
        TestPlayer.Frames(2);
        Assert.Contains("Button: Pipboy Data Manager", GUI.LastFrame);

        session.Dispose();
        // Waiting for the disconnection event first means frames have run since the drop, so
        // LastFrame reflects the new state.
        Assert.True(TestPlayer.WaitFor("[Swrve] event Connection.Disconnected"));
        Assert.DoesNotContain("Button: Pipboy Data Manager", GUI.LastFrame);
    }
}
