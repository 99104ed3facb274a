/*
 * Calls the SmartGlass plugin's callback entry points by hand and checks what SmartGlassManager
 * and the discovery channel make of them, then reads an auxiliary stream fed over TCP. Two more
 * tests run the whole Xbox One connection flow against a TestServer started as an XBONE machine,
 * once with the console answering and once after it has quit. Until and the player's WaitFor both
 * poll by running frames, so effects of a callback are checked only after frames have run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GFxUnity3D;
using SELLARIA.WP8.SmartGlassPlugin;
using Xunit;

/// <summary>
/// The Xbox One path through the player's scene: the plugin's callbacks reach SmartGlassManager
/// on the frame loop. Each test binds its own loopback address.
/// </summary>
[Collection("Engine")]
public class SmartGlassTests
{
    /// <summary>
    /// Runs one frame and sleeps 20 ms per round until the condition holds or ten seconds pass,
    /// then asserts it, so a timeout fails the test.
    /// </summary>
    static void Until(Func<bool> condition)
    {
        DateTime until = DateTime.UtcNow.AddSeconds(10);
        while (!condition() && DateTime.UtcNow < until)
        {
            TestPlayer.Frames(1);
            Thread.Sleep(20);
        }
        Assert.True(condition());
    }

    /// <summary>
    /// Builds one discovery result as JSON, with the host also used as its id; Entry("A", 2, 1, 2)
    /// gives {"flags":2,"host":"A","id":"A",...,"status":2,"type":1}.
    /// </summary>
    static string Entry(string host, int status, int type, int flags)
    {
        return "{\"flags\":" + flags + ",\"host\":\"" + host + "\",\"id\":\"" + host + "\",\"name\":\"XBONE\",\"service\":\"s\",\"status\":" + status + ",\"type\":" + type + "}";
    }

    [Fact]
    public void PluginCallbacksReachTheManagerAndTheDiscoveryChannel()
    {
        TestPlayer.Start("--discovery", "127.0.0.71");
        SmartGlassManager manager = SmartGlassManager.Instance;
        try
        {
            SmartglassDiscoveryChannel discovery = new SmartglassDiscoveryChannel(ePlatform.XboxOne) { NotifyOnWIFIScanEnded = false };
            discovery.Initialize();
            // Until runs frames until the manager reports Initialized; the callbacks below are
            // only sent after that.
            Until(() => manager.Initialized);

            // Kept: available Xbox Ones that take signed-in or anonymous users. Dropped: unavailable,
            // an Xbox 360, no flags, a pending certificate.
            SmartGlassPlugin._OnDiscoveryComplete("[" + string.Join(",", Entry("A", 2, 1, 2), Entry("B", 2, 1, 4), Entry("C", 3, 1, 2), Entry("D", 2, 2, 2), Entry("E", 2, 1, 0), Entry("F", 2, 1, 10)) + "]");
            // A (flags 2) comes out requiring authentication and B (flags 4) not; C, D, E and F
            // are dropped for their status 3, type 2, flags 0 and flags 10.
            Assert.Equal(new[] { "A XboxOne True", "B XboxOne False" }, discovery.LastDiscoveryResults.Select(d => d.IP + " " + d.Platform + " " + d.RequiresAuthentication));

            List<string> heard = new List<string>();
            manager.OnConnectionStateChanged += (state, error) => heard.Add(state + " " + error);
            SmartGlassPlugin._OnConnectionStateChanged("{\"error\":0,\"state\":\"Reconnecting\"}");
            // 0x80060004 is above int.MaxValue, so unchecked turns it into the negative int the
            // JSON carries; the manager maps it to ConsoleNotResponding, as it maps 0 to Success.
            SmartGlassPlugin._OnConnectionStateChanged("{\"error\":" + unchecked((int)0x80060004) + ",\"state\":\"Error\"}");
            Assert.Equal(new[] { "Reconnecting Success", "Error ConsoleNotResponding" }, heard);

            // UserAuthenticated is read inside the handler, so each entry shows its value at the
            // moment of the callback.
            manager.OnAuthenticateComplete += (authenticated, failed) => heard.Add(authenticated + " " + failed + " " + manager.UserAuthenticated);
            // "01" gives False True and leaves the user signed out; "10" gives True False and
            // signs in, so the two characters map in order to the handler's two arguments.
            foreach (string answer in new[] { "01", "10" })
            {
                manager.Authenticate();
                SmartGlassPlugin._OnAuthenticateComplete(answer);
            }
            // Skip(2) passes over the two connection-state entries already in heard.
            Assert.Equal(new[] { "False True False", "True False True" }, heard.Skip(2));
        }
        finally
        {
            // The stand-in's own discovery answer comes a second later, to no one, not to the next test.
            Thread.Sleep(1500);
            TestPlayer.Frames(1);
        }
    }

    [Fact]
    public void AuxiliaryStreamReadsWhatArrivedOverTwoReceives()
    {
        TestPlayer.Start();
        SmartGlassManager manager = SmartGlassManager.Instance;
        // The manager is initialized directly; no discovery channel is used in this test.
        manager.Initialize();
        Until(() => manager.Initialized);
        List<string> heard = new List<string>();
        manager.OnConnectionStateChanged += (state, error) => heard.Add(state.ToString());
        // Opening the stream is chained to the channel being established, so "opened" is heard
        // only after StartChannel.
        manager.OnChannelEstablished += (titleId, error) => manager.OpenAuxiliaryStream(titleId, () => heard.Add("opened"), null);
        manager.OnAuxiliaryStreamMessageReceived += bytes => heard.Add("received");

        // The manager's Connect reaches this listener on port 27000, and the accepted client is
        // the console end of the stream.
        TcpListener listener = new TcpListener(IPAddress.Parse("127.0.0.73"), 27000);
        listener.Start();
        manager.Connect("127.0.0.73");
        using (TcpClient console = listener.AcceptTcpClient())
        {
            Until(() => heard.Contains("Connected"));
            manager.StartChannel(0);
            Until(() => heard.Contains("opened"));

            console.GetStream().Write(Encoding.UTF8.GetBytes("abc"));
            Until(() => heard.Count(h => h == "received") == 1);
            // Reading 2 of the 3 bytes leaves "c" buffered; the next read of up to 100 returns it
            // with "defg", and a read with nothing left gives an empty array.
            Assert.Equal("ab", Encoding.UTF8.GetString(manager.ReadAuxiliaryStream(0, 2)));
            console.GetStream().Write(Encoding.UTF8.GetBytes("defg"));
            Until(() => heard.Count(h => h == "received") == 2);
            Assert.Equal("cdefg", Encoding.UTF8.GetString(manager.ReadAuxiliaryStream(0, 100)));
            Assert.Empty(manager.ReadAuxiliaryStream(0, 100));
            manager.Disconnect();
            Until(() => heard.Contains("Disconnected"));
        }
        listener.Stop();
    }

    [Fact]
    public void XboxOneSignsInShowsTheDataAndLosesTheConsole()
    {
        // With --machine-type XBONE the server is listed as an Xbox One, as the SetList line
        // checks.
        using (TestServer server = new TestServer("127.0.0.72", TestServer.ShippedState, "--machine-type", "XBONE"))
        {
            TestPlayer.Start("--discovery", "127.0.0.72");
            // Item 2 on the second menu takes the Xbox One route, where TestServer.Connect picks
            // item 0 for PC.
            TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "DispatchToMenu OnItemSelected [2]");
            Assert.True(TestPlayer.WaitFor("SetList([{system: \"Xbox One\", ip: \"127.0.0.72\", isBusy: false}])"));
            TestPlayer.Type("DispatchToMenu OnListItemSelected [0]");
            Assert.True(TestPlayer.WaitFor("[Swrve] event Connection.Success {\"platform\":\"XboxOne\""));
            Assert.True(SmartGlassManager.Instance.UserAuthenticated);

            TestPlayer.Type("DispatchToMenu OnPopupAnimFinished []");
            Assert.True(TestPlayer.WaitFor("PipboyMenu.swf: SetPlatform"));
            TestPlayer.Type("PopulatePipboyInfoObj @root");
            // PopulatePipboyInfoObj fills the front movie's root, where Caps holds the 340 of the
            // shipped state.
            Assert.Equal(340.0, (double)SFExports.GetRoot(SFExports.FrontMovieId).Members["Caps"]);

            // Quitting the server loses the console: a Disconnected event for XboxOne and the
            // last-connection-failed flow state follow.
            server.Quit();
            Assert.True(TestPlayer.WaitFor("[Swrve] event Connection.Disconnected {\"platform\":\"XboxOne\""));
            Assert.Equal(FlowState.HandleLastConnectionFailed, FlowManager.Instance.State);
        }
    }

    [Fact]
    public void FailedXboxOneConnectionShowsTheSmartGlassPopupAndSignsOut()
    {
        using (TestServer server = new TestServer("127.0.0.74", TestServer.ShippedState, "--machine-type", "XBONE"))
        {
            TestPlayer.Start("--discovery", "127.0.0.74");
            TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "DispatchToMenu OnItemSelected [2]");
            Assert.True(TestPlayer.WaitFor("ip: \"127.0.0.74\""));
            // The server quits inside the block, after the list has shown it, so the pick below
            // targets a console that is gone.
            server.Quit();
        }

        TestPlayer.Type("DispatchToMenu OnListItemSelected [0]");
        Assert.True(TestPlayer.WaitFor("SetPopupData(\"$Companion_SmartGlassConnectionErrorTitle\""));
        Assert.Equal(FlowState.ConnectionFailedSmartGlass, FlowManager.Instance.State);
        // After the failure the SmartGlass user is signed out again.
        Assert.False(SmartGlassManager.Instance.UserAuthenticated);
    }
}
