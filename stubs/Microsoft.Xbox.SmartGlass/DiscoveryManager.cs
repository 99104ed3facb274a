// Stand-in for the console companion SDK's discovery (Microsoft.Xbox.SmartGlass, not rebuilt): asks
// the game's server with the app's own UDP discovery request and lists those that answer as an
// Xbox One.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Microsoft.Xbox.SmartGlass
{
    public class DiscoveryManager
    {
        private const int DiscoveryPort = 28000;
        private const int ReplyWindowMs = 1000;
        private const string ConsoleMachineType = "XBONE";
        private static readonly byte[] Request = Encoding.UTF8.GetBytes("{\"cmd\":\"autodiscover\"}");

        private IList<PrimaryDevice> _devices = new List<PrimaryDevice>();

        /// <summary>
        /// The one address discovery asks (never a broadcast); the host's setting, 127.0.0.1 unless
        /// set.
        /// </summary>
        public static IPAddress DiscoveryAddress { get; set; } = IPAddress.Loopback;

        public event Action DiscoverCompleted;

        /// <summary>
        /// The consoles that answered the last discovery.
        /// </summary>
        public IList<PrimaryDevice> Devices
        {
            get { return _devices; }
        }

        /// <summary>
        /// Sends one request, collects answers for a second on a thread of its own, then raises
        /// DiscoverCompleted.
        /// </summary>
        public void Discover()
        {
            new Thread(Run) { IsBackground = true }.Start();
        }

        private void Run()
        {
            List<PrimaryDevice> devices = new List<PrimaryDevice>();
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Send(Request, Request.Length, new IPEndPoint(DiscoveryAddress, DiscoveryPort));
                Stopwatch elapsed = Stopwatch.StartNew();
                while (elapsed.ElapsedMilliseconds < ReplyWindowMs)
                {
                    udp.Client.ReceiveTimeout = Math.Max(1, ReplyWindowMs - (int)elapsed.ElapsedMilliseconds);
                    IPEndPoint sender = null;
                    byte[] answer;
                    try
                    {
                        answer = udp.Receive(ref sender);
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                    AddConsole(devices, sender, answer);
                }
            }
            _devices = devices;
            if (DiscoverCompleted != null)
            {
                DiscoverCompleted();
            }
        }

        /// <summary>
        /// An answer is {"IsBusy":bool,"MachineType":string}; a busy console is listed as unavailable.
        /// </summary>
        private static void AddConsole(List<PrimaryDevice> devices, IPEndPoint sender, byte[] answer)
        {
            try
            {
                using (JsonDocument json = JsonDocument.Parse(answer))
                {
                    if (json.RootElement.GetProperty("MachineType").GetString() != ConsoleMachineType)
                    {
                        return;
                    }
                    devices.Add(new PrimaryDevice
                    {
                        Id = sender.ToString(),
                        Name = ConsoleMachineType,
                        Host = sender.Address.ToString(),
                        Service = sender.ToString(),
                        Status = json.RootElement.GetProperty("IsBusy").GetBoolean() ? DeviceStatus.Unavailable : DeviceStatus.Available,
                        Type = DeviceType.XboxOne,
                        Flags = DeviceFlags.AllowAuthenticatedUsers
                    });
                }
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
            {
            }
        }
    }

    public class PrimaryDevice
    {
        public string Id { get; internal set; }

        public string Name { get; internal set; }

        public string Host { get; internal set; }

        public string Service { get; internal set; }

        public DeviceStatus Status { get; internal set; }

        public DeviceType Type { get; internal set; }

        public DeviceFlags Flags { get; internal set; }
    }

    public enum DeviceStatus
    {
        Available = 2,
        Unavailable = 3
    }

    public enum DeviceType
    {
        XboxOne = 1
    }

    [Flags]
    public enum DeviceFlags
    {
        AllowAuthenticatedUsers = 0x2
    }
}
