using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using SELLARIA.WP8.SmartGlassPlugin;
using UnityEngine;
using Xunit;

/// <summary>
/// The plugin keeps its state in statics (which the start sets too), so its tests share one
/// initialized API in this class and run in the engine's collection.
/// Discovery and the session talk to listeners of the test on 127.0.0.1.
/// </summary>
[Collection("Engine")]
public class SmartGlassTests
{
    static readonly DrawingSurfaceBackgroundGrid Grid = new DrawingSurfaceBackgroundGrid();
    static readonly SmartGlassAPI Api = Start();

    static SmartGlassAPI Start()
    {
        SmartGlassPlugin._SetUIElements(new PhoneApplicationPage(), Grid);
        SmartGlassPlugin._SetUnityMessageDelegate((callback, message) => callback(message));
        SmartGlassAPI api = new GameObject("SmartGlass").AddComponent<SmartGlassAPI>();
        ManualResetEventSlim done = new ManualResetEventSlim();
        api.Initialize("{\"name\":\"app\",\"allowedTitleIds\":[0]}", "client", 1, "phone", done.Set);
        Assert.True(done.Wait(5000));
        return api;
    }

    [Fact]
    public void SignInAnswersSignedInThroughTheTwoCharacters()
    {
        BlockingCollection<string> answers = new BlockingCollection<string>();
        Api.Authenticate((authenticated, failed) => answers.Add(authenticated + " " + failed), () => answers.Add("cancelled"));
        string answer;
        Assert.True(answers.TryTake(out answer, 5000));
        Assert.Equal("True False", answer);
        Assert.Single(Grid.Children);
    }

    [Fact]
    public void DiscoveryListsTheXboxOnesThatAnswer()
    {
        using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 28000)))
        {
            BlockingCollection<List<SmartglassDiscoverEntry>> results = new BlockingCollection<List<SmartglassDiscoverEntry>>();
            Api.Discover(results.Add);
            IPEndPoint phone = null;
            Assert.Equal("{\"cmd\":\"autodiscover\"}", Encoding.UTF8.GetString(server.Receive(ref phone)));
            foreach (string answer in new[] { "{\"IsBusy\":false,\"MachineType\":\"XBONE\"}", "{\"IsBusy\":false,\"MachineType\":\"PC\"}", "{\"IsBusy\":true,\"MachineType\":\"XBONE\"}" })
            {
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                server.Send(bytes, bytes.Length, phone);
            }
            List<SmartglassDiscoverEntry> entries;
            Assert.True(results.TryTake(out entries, 5000));
            Assert.Equal(new[] { eSmartGlassDeviceStatus.Available, eSmartGlassDeviceStatus.Unavailable }, entries.Select(e => e.Status));
            Assert.All(entries, e => Assert.Equal("127.0.0.1", e.IP));
            Assert.All(entries, e => Assert.Equal(eSmartGlassDeviceType.XboxOne, e.Type));
            Assert.All(entries, e => Assert.True(e.AllowsConnections && e.RequiresAuthentication));
        }
    }

    [Fact]
    public void SessionCarriesTheConsolesBytesAndReportsItsStates()
    {
        BlockingCollection<string> events = new BlockingCollection<string>();
        Api.OnConnectionStateChangedEvent += (state, error) => events.Add(state + " " + error);
        Api.OnChannelEstablishedEvent += (titleId, error) => events.Add("channel " + titleId + " " + error);
        Api.OnAuxiliaryStreamMessageReceivedEvent += bytes => events.Add("received");
        Api.OnAuxiliaryStreamMessageSentEvent += bytes => events.Add("sent " + bytes);

        TcpListener listener = new TcpListener(IPAddress.Loopback, 27000);
        listener.Start();
        Api.Connect("127.0.0.1");
        using (TcpClient console = listener.AcceptTcpClient())
        {
            Assert.Equal("Connecting Success", Next(events));
            Assert.Equal("Connected Success", Next(events));
            Api.StartChannel(0);
            Assert.Equal("channel 0 Success", Next(events));
            ManualResetEventSlim opened = new ManualResetEventSlim();
            Api.OpenAuxiliaryStream(0, opened.Set);
            Assert.True(opened.Wait(5000));

            NetworkStream stream = console.GetStream();
            stream.Write(Encoding.UTF8.GetBytes("abc"));
            Assert.Equal("received", Next(events));
            Assert.Equal("ab", Encoding.UTF8.GetString(Api.ReadAuxiliaryStream(0, 2)));
            stream.Write(Encoding.UTF8.GetBytes("defg"));
            Assert.Equal("received", Next(events));
            Assert.Equal("cdefg", Encoding.UTF8.GetString(Api.ReadAuxiliaryStream(0, 100)));
            Assert.Empty(Api.ReadAuxiliaryStream(0, 100));

            Api.WriteAuxiliaryStream(0, Encoding.UTF8.GetBytes("xyz"));
            Assert.Equal("sent 3", Next(events));
            byte[] written = new byte[3];
            stream.ReadExactly(written);
            Assert.Equal("xyz", Encoding.UTF8.GetString(written));
        }
        Assert.Equal("Disconnected ConsoleDisconnecting", Next(events));

        listener.Stop();
        Api.Connect("127.0.0.1");
        Assert.Equal("Connecting Success", Next(events));
        Assert.Equal("Error ConsoleNotResponding", Next(events));
    }

    static string Next(BlockingCollection<string> events)
    {
        string next;
        Assert.True(events.TryTake(out next, 5000));
        return next;
    }
}
