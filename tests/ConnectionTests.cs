/*
 * Tests the socket channel, discovery and device-description parsing against the test's own TCP
 * and UDP endpoints, then full connection flows through TestPlayer against a TestServer. Each test
 * uses its own loopback address, so the listeners never collide. Frame builds raw channel frames
 * and Open waits for a given channel state. ConnectThroughDiscovery and StartWithLastConnection
 * are the two ways the flow tests reach a server.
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
using Xunit;
using eState = NetworkChannelBase.eState;

/// <summary>
/// The channels against listeners of the test, and the connection jobs through the player against
/// the game's server stand-in, each on a loopback address of its own.
/// </summary>
[Collection("Engine")]
public class ConnectionTests
{
    /// <summary>
    /// A well-formed discovery reply: not busy, PC. Open also uses it to build a device description
    /// directly.
    /// </summary>
    private const string PcReply = "{\"IsBusy\":false,\"MachineType\":\"PC\"}";

    /// <summary>
    /// Builds a frame as a 4-byte length in the machine's byte order, then one type byte, then the
    /// UTF-8 payload. For example, Frame(2, "") is the five bytes of length 0 followed by type 2.
    /// Passing length lets a frame claim a size it does not carry: Frame(3, "", 1000001) claims
    /// 1000001 bytes but sends none.
    /// </summary>
    private static byte[] Frame(byte type, string payload, int length = -1)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(payload);
        return BitConverter.GetBytes(length < 0 ? bytes.Length : length).Concat(new[] { type }).Concat(bytes).ToArray();
    }

    /// <summary>
    /// A socket channel to the address, whose listener (if any) sends the frames; returns once the
    /// channel is in the state awaited.
    /// </summary>
    private static SocketNetworkChannel Open(string address, bool listen, eState awaited, params byte[][] frames)
    {
        // The channel must connect to port 27000 at this address for AcceptTcpClient to return.
        // The description passed to Initialize keeps the discovery port 28000.
        TcpListener listener = new TcpListener(IPAddress.Parse(address), 27000);
        // When listen is false the listener is never started, so nothing answers at the address.
        if (listen)
        {
            listener.Start();
        }
        SocketNetworkChannel channel = new SocketNetworkChannel(ePlatform.PC);
        channel.Initialize(RemoteDeviceDescription.FromJSON(address + ":28000", PcReply));
        // game is null when not listening. The callers pass no frames in that case, so the loop
        // never touches it, and using accepts null.
        using (TcpClient game = listen ? listener.AcceptTcpClient() : null)
        {
            foreach (byte[] frame in frames)
            {
                game.GetStream().Write(frame);
            }
            // Polls for up to 5 s, and the channel's current state becomes the assertion message
            // on a timeout.
            Assert.True(SpinWait.SpinUntil(() => channel.State == awaited, 5000), channel.State.ToString());
        }
        // Stopping the listener and disconnecting frees the address and port for the next Open in
        // the same test. The callers read GameVersion and GameLang after the Disconnect.
        listener.Stop();
        channel.Disconnect();
        return channel;
    }

    [Fact]
    public void SocketChannelTakesTheHandshakeAndDropsWhatItCannotRead()
    {
        TestPlayer.Start();
        // Type 1 carries the handshake JSON, with the game's version and language code.
        byte[] accepted = Frame(1, "{\"version\":\"1.2.3.4\",\"lang\":\"fr\"}");

        SocketNetworkChannel channel = Open("127.0.0.64", true, eState.Connected, accepted);
        Assert.Equal(new Version(1, 2, 3, 4), channel.GameVersion);
        Assert.Same(eLanguage.French, channel.GameLang);
        // A version of fewer segments reads the rest as 0.
        channel = Open("127.0.0.64", true, eState.Connected, Frame(1, "{\"version\":\"1.9\",\"lang\":\"en\"}"));
        Assert.Equal("1.9.0.0", channel.GameVersion.ToString());

        // A type 2 frame with an empty payload leaves the channel Rejected.
        Open("127.0.0.64", true, eState.Rejected, Frame(2, ""));
        // Uses a different address with nothing listening, so the connect fails and the channel
        // ends Disconnected.
        Open("127.0.0.65", false, eState.Disconnected);
        // A frame past the size limit closes the channel.
        Open("127.0.0.64", true, eState.Disconnected, accepted, Frame(3, "", 1000001));
    }

    [Fact]
    public void DiscoveryCollectsTheRepliesAndSkipsAMalformedOne()
    {
        // Discovery is sent to 127.0.0.66. The test binds UDP port 28000 on .66 and on .67, so
        // replies come from two distinct sources.
        SocketDiscoveryChannel.DiscoveryAddress = "127.0.0.66";
        using (UdpClient game = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.66"), 28000)))
        using (UdpClient other = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.67"), 28000)))
        {
            SocketDiscoveryChannel channel = new SocketDiscoveryChannel(ePlatform.PC) { NotifyOnWIFIScanEnded = false };
            channel.Initialize();
            IPEndPoint phone = null;
            game.Client.ReceiveTimeout = 5000;
            // The first datagram is the autodiscover command. Receive fills phone with the sender,
            // and the replies go back there.
            Assert.Equal("{\"cmd\":\"autodiscover\"}", Encoding.UTF8.GetString(game.Receive(ref phone)));
            // Sends the valid PC reply and a truncated JSON reply from .66, and a busy PS4 reply
            // from .67.
            foreach (var reply in new[] { Tuple.Create(game, PcReply), Tuple.Create(game, "{\"IsBusy\":"), Tuple.Create(other, "{\"IsBusy\":true,\"MachineType\":\"PS4\"}") })
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2);
                reply.Item1.Send(bytes, bytes.Length, phone);
            }

            // Waits up to 6 s for the scan to end before reading the results.
            Assert.True(SpinWait.SpinUntil(() => channel.HasWIFIScanEnded, 6000));
            channel.Disconnect();
            // Sorting the strings makes arrival order irrelevant. Only two results remain: the
            // truncated reply is dropped, and .66 appears once.
            Assert.Equal(new[] { "127.0.0.66 PC False", "127.0.0.67 PS4 True" }, channel.LastDiscoveryResults.Select(d => d.IP + " " + d.Platform + " " + d.IsBusy).OrderBy(s => s));
        }
    }

    [Fact]
    public void DeviceDescriptionFromADiscoveryReply()
    {
        // The port after the colon is not part of IP, and "XBONE" maps to ePlatform.XboxOne.
        RemoteDeviceDescription device = RemoteDeviceDescription.FromJSON("127.0.0.64:28000", Encoding.UTF8.GetBytes("{\"IsBusy\":true,\"MachineType\":\"XBONE\"}"));

        Assert.Equal("127.0.0.64", device.IP);
        Assert.Equal(ePlatform.XboxOne, device.Platform);
        Assert.True(device.IsBusy);
        // A numeric IsBusy and a missing IsBusy both throw InvalidRemoteDeviceDecriptionException.
        Assert.Throws<InvalidRemoteDeviceDecriptionException>(() => RemoteDeviceDescription.FromJSON("127.0.0.64", "{\"IsBusy\":1,\"MachineType\":\"PC\"}"));
        Assert.Throws<InvalidRemoteDeviceDecriptionException>(() => RemoteDeviceDescription.FromJSON("127.0.0.64", "{\"MachineType\":\"PC\"}"));
    }

    /// <summary>
    /// Boot, full screen, PC, then the first game that discovery lists.
    /// </summary>
    private static void ConnectThroughDiscovery(string address)
    {
        // --discovery aims discovery at the server's address. HideMenu ends the boot screen, item
        // 1 picks full screen and item 0 picks PC.
        TestPlayer.Start("--discovery", address);
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "DispatchToMenu OnItemSelected [0]");
        // Waits until the platform list holds exactly this server, and selects it only then.
        Assert.True(TestPlayer.WaitFor("SetList([{system: \"PC\", ip: \"" + address + "\", isBusy: false}])"));
        TestPlayer.Type("DispatchToMenu OnListItemSelected [0]");
    }

    /// <summary>
    /// The next start after a successful connection to the address (a newer game already seen).
    /// </summary>
    private static void StartWithLastConnection(string address)
    {
        // The first Start provides settings storage. The saved connection and version then reach
        // the second Start through the same data folder, so that start finds a last connection.
        TestPlayer.Start();
        AppSettings.SaveSuccessfulConnection(address, ePlatform.PC, false);
        AppSettings.LastGameVersion = "1.1.0.0";
        TestPlayer.Start("--data", TestPlayer.DataFolder);
        TestPlayer.Type("HideMenu");
        Assert.True(TestPlayer.WaitFor("created: PipboyMenu.swf"));
    }

    [Fact]
    public void ConnectingWarnsOfANewerGameThenFeedsTheDataScreen()
    {
        using (new TestServer("127.0.0.61", TestServer.ShippedState, "--version", "1.1.0.0"))
        {
            ConnectThroughDiscovery("127.0.0.61");
            // The connect event reports the server's version, and the mismatch popup appears only
            // once its open animation is reported finished.
            Assert.True(TestPlayer.WaitFor("[Swrve] event Connection.Success {\"platform\":\"PC\",\"language\":\"en\",\"gameVersion\":\"1.1.0.0\"}"));
            TestPlayer.Type("DispatchToMenu OnPopupAnimFinished []");
            Assert.Contains("SetPopupData(\"$Companion_VersionMismatchTitle\"", TestPlayer.Output);

            // Popup item 1 leads on to PipboyMenu.swf, as the wait confirms, and the version seen
            // is saved afterwards.
            TestPlayer.Type("DispatchToMenu OnPopupItemSelected [1]");
            Assert.True(TestPlayer.WaitFor("created: PipboyMenu.swf"));
            TestPlayer.Type("PopulatePipboyInfoObj @root");

            Assert.Equal(FlowState.PipboyMain, FlowManager.Instance.State);
            Assert.Contains("PipboyMenu.swf: InvalidatePartialData(513)", TestPlayer.Output);
            Assert.Equal("1.1.0.0", AppSettings.LastGameVersion);
        }
    }

    [Fact]
    public void TheNextStartReconnectsWithoutAWarningAndAgainOnResume()
    {
        using (new TestServer("127.0.0.62", TestServer.ShippedState, "--version", "1.1.0.0"))
        {
            StartWithLastConnection("127.0.0.62");
            Assert.DoesNotContain("VersionMismatch", TestPlayer.Output);

            TestPlayer.Type("pause");
            Assert.Equal(FlowState.Paused, FlowManager.Instance.State);
            // Marks the output length before resuming, so that only a PipboyMenu.swf creation
            // after the pause counts.
            int paused = TestPlayer.Output.Length;
            TestPlayer.Type("resume");

            // Each poll runs one frame, because the player advances only when frames are driven.
            // The poll gives up after 10 s.
            Assert.True(SpinWait.SpinUntil(() => { TestPlayer.Frames(1); return TestPlayer.Output.LastIndexOf("created: PipboyMenu.swf") > paused; }, 10000));
            Assert.Contains("\"trigger\":\"AppSuspend\"", TestPlayer.Output);
        }
    }

    [Fact]
    public void RefusedConnectionShowsTheRejection()
    {
        // --refuse makes the server reject the connection, which shows as a rejected
        // Connection.Failed event.
        using (new TestServer("127.0.0.63", TestServer.ShippedState, "--refuse"))
        {
            ConnectThroughDiscovery("127.0.0.63");

            Assert.True(TestPlayer.WaitFor("[Swrve] event Connection.Failed {\"platform\":\"PC\",\"rejected\":\"true\"}"));
            Assert.Equal(FlowState.ConnectionRejected, FlowManager.Instance.State);
        }
    }

    [Fact]
    public void ServerStoppingLeadsToTheLastConnectionMenu()
    {
        using (TestServer server = new TestServer("127.0.0.69"))
        {
            StartWithLastConnection("127.0.0.69");
            List<eUIRestriction> heard = new List<eUIRestriction>();
            // Subscribes before the server quits, so the restriction change caused by the lost
            // connection is recorded.
            PipboyDataManager.Instance.Status.OnUIRestrictionChanged += heard.Add;
            server.Quit();

            Assert.True(TestPlayer.WaitFor("$Companion_Retry"));
            Assert.Equal(FlowState.HandleLastConnectionFailed, FlowManager.Instance.State);
            Assert.Contains("\"trigger\":\"ConnectionLost\"", TestPlayer.Output);
            // The data dropped with the connection leaves the game's status unavailable, and its
            // listeners hear it.
            Assert.Contains(eUIRestriction.Unavailable, heard);
        }
    }
}
