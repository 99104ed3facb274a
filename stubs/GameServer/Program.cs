// Stand-in for the game's server (not rebuilt). It answers the app's UDP discovery on port 28000
// and serves its TCP channel on port 27000: frames of a 4-byte little-endian payload length, a
// 1-byte frame type, then the payload. It applies no game rules: data comes from a JSON state
// file and every command gets the same result. Standard input: "update PATH" sends every client
// the difference to a second state file, "quit" stops.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Frame types, in the order of the app's NetworkChannel.eMessageType.
    /// </summary>
    internal enum FrameType : byte
    {
        KeepAlive,
        ConnectionAccepted,
        ConnectionRefused,
        DataUpdate,
        LocalMapUpdate,
        Command,
        CommandResult
    }

    internal static class Program
    {
        private const int DiscoveryPort = 28000;
        private const int ChannelPort = 27000;
        private const int LocalMapRequest = 13;
        private const int LocalMapSize = 32;
        private const float LocalMapExtent = 2048f;
        private const byte LocalMapGrey = 128;

        private static readonly string[] RequestNames =
        {
            "UseItem", "DropItem", "SetFavorite", "ToggleComponentFavorite", "SortInventory",
            "ToggleQuestActive", "SetCustomMapMarker", "RemoveCustomMapMarker", "CheckFastTravel",
            "FastTravel", "MoveLocapMap", "ZoomLocalMap", "ToggleRadioStation",
            "RequestLocalMapSnapshot", "ClearIdle"
        };

        private const string Usage = "usage: GameServer --state FILE [--bind ADDRESS] [--machine-type PC|PS4|XBONE] [--busy]"
            + " [--version VERSION] [--lang CODE] [--refuse] [--deny MESSAGE]";

        private static readonly object _stateLock = new object();
        private static readonly List<Client> _clients = new List<Client>();
        private static readonly StateTree _state = new StateTree();

        private static IPAddress _address = IPAddress.Loopback;
        private static string _machineType = "PC";
        private static bool _busy;
        private static string _version = "1.0.0.0";
        private static string _lang = "en";
        private static bool _refuse;
        private static string _denyMessage;

        public static int Main(string[] args)
        {
            string statePath = null;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--state": statePath = args[++i]; break;
                        case "--bind": _address = IPAddress.Parse(args[++i]); break;
                        case "--machine-type": _machineType = args[++i]; break;
                        case "--busy": _busy = true; break;
                        case "--version": _version = args[++i]; break;
                        case "--lang": _lang = args[++i]; break;
                        case "--refuse": _refuse = true; break;
                        case "--deny": _denyMessage = args[++i]; break;
                        default: throw new ArgumentException(args[i]);
                    }
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                statePath = null;
            }

            if (statePath == null)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            try
            {
                _state.Load(statePath);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("state {0}: {1}", statePath, e.Message);
                return 1;
            }

            UdpClient discovery = new UdpClient(new IPEndPoint(_address, DiscoveryPort));
            TcpListener listener = new TcpListener(_address, ChannelPort);
            listener.Start();
            Console.WriteLine("game server: discovery udp {0}:{1}, channel tcp {0}:{2}, state {3}", _address, DiscoveryPort, ChannelPort, statePath);

            new Thread(() => AnswerDiscovery(discovery)) { IsBackground = true }.Start();
            new Thread(() => AcceptClients(listener)) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                {
                    return 0;
                }
                if (line.StartsWith("update "))
                {
                    SendUpdate(line.Substring("update ".Length).Trim());
                }
                else if (line.Length > 0)
                {
                    Console.WriteLine("commands: update PATH, quit");
                }
            }

            // Standard input closed: keep serving until the process is stopped.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void AnswerDiscovery(UdpClient discovery)
        {
            while (true)
            {
                IPEndPoint sender = null;
                byte[] request = discovery.Receive(ref sender);
                string text = Encoding.UTF8.GetString(request);
                Console.WriteLine("discovery from {0}: {1}", sender, text);
                if (!IsDiscoveryRequest(request))
                {
                    continue;
                }

                byte[] reply = JsonSerializer.SerializeToUtf8Bytes(new { IsBusy = _busy, MachineType = _machineType });
                discovery.Send(reply, reply.Length, sender);
            }
        }

        /// <summary>
        /// The app's request is {"cmd":"autodiscover"} (SocketDiscoveryChannel).
        /// </summary>
        private static bool IsDiscoveryRequest(byte[] request)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(request))
                {
                    JsonElement cmd;
                    return document.RootElement.ValueKind == JsonValueKind.Object
                        && document.RootElement.TryGetProperty("cmd", out cmd)
                        && cmd.ValueKind == JsonValueKind.String
                        && cmd.GetString() == "autodiscover";
                }
            }
            catch (JsonException)
            {
                return false;
            }
        }

        private static void AcceptClients(TcpListener listener)
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                new Thread(() => Serve(new Client(tcp))) { IsBackground = true }.Start();
            }
        }

        private static void Serve(Client client)
        {
            Console.WriteLine("connected {0}", client.Name);
            if (_refuse)
            {
                client.Send(FrameType.ConnectionRefused, new byte[0]);
                client.Close();
                Console.WriteLine("refused {0}", client.Name);
                return;
            }

            lock (_stateLock)
            {
                client.Send(FrameType.ConnectionAccepted, JsonSerializer.SerializeToUtf8Bytes(new { version = _version, lang = _lang }));
                client.Send(FrameType.DataUpdate, _state.Full());
                _clients.Add(client);
            }

            new Thread(() => KeepAlive(client)) { IsBackground = true }.Start();

            FrameType type;
            byte[] payload;
            while (client.Receive(out type, out payload))
            {
                if (type == FrameType.Command)
                {
                    Answer(client, payload);
                }
                else if (type != FrameType.KeepAlive)
                {
                    Console.WriteLine("unexpected frame type {0} ({1} bytes)", (int)type, payload.Length);
                }
            }

            lock (_stateLock)
            {
                _clients.Remove(client);
            }
            client.Close();
            Console.WriteLine("disconnected {0}", client.Name);
        }

        private static void KeepAlive(Client client)
        {
            do
            {
                Thread.Sleep(1000);
            }
            while (client.Send(FrameType.KeepAlive, new byte[0]));
        }

        /// <summary>
        /// A command is {"type": request, "args": [...], "id": n}; the result is {"id": n,
        /// "allowed": true}, or with --deny {"id": n, "allowed": false, "message": MESSAGE}.
        /// </summary>
        private static void Answer(Client client, byte[] payload)
        {
            string text = Encoding.UTF8.GetString(payload);
            try
            {
                using (JsonDocument command = JsonDocument.Parse(payload))
                {
                    int type = command.RootElement.GetProperty("type").GetInt32();
                    JsonElement id = command.RootElement.GetProperty("id");
                    JsonElement args;
                    string argsText = command.RootElement.TryGetProperty("args", out args) ? args.GetRawText() : "[]";
                    string name = type >= 0 && type < RequestNames.Length ? RequestNames[type] : "Unknown";
                    Console.WriteLine("command {0} ({1}) id={2} args={3}", name, type, id.GetRawText(), argsText);

                    if (type == LocalMapRequest)
                    {
                        client.Send(FrameType.LocalMapUpdate, BuildLocalMap());
                    }

                    object result = _denyMessage == null
                        ? new { id = id, allowed = true }
                        : new { id = id, allowed = false, message = _denyMessage };
                    client.Send(FrameType.CommandResult, JsonSerializer.SerializeToUtf8Bytes(result));
                }
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException)
            {
                Console.WriteLine("bad command: {0}", text);
            }
        }

        /// <summary>
        /// The header PipboyMapMenu.OnLocalMapData reads: uint32 width, uint32 height, six floats
        /// (x, y of the top-left, top-right and bottom-left corners), then one grey byte per pixel.
        /// </summary>
        private static byte[] BuildLocalMap()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((uint)LocalMapSize);
                writer.Write((uint)LocalMapSize);
                // The map is a fixed 32 by 32 field of one grey value spanning ±2048 units and is
                // the same on every request, unlike the game, which sends an image of the area the
                // player is in.
                foreach (float corner in new[] { -LocalMapExtent, LocalMapExtent, LocalMapExtent, LocalMapExtent, -LocalMapExtent, -LocalMapExtent })
                {
                    writer.Write(corner);
                }
                for (int i = 0; i < LocalMapSize * LocalMapSize; i++)
                {
                    writer.Write(LocalMapGrey);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        private static void SendUpdate(string path)
        {
            try
            {
                lock (_stateLock)
                {
                    byte[] records = _state.Load(path);
                    if (records.Length > 0)
                    {
                        foreach (Client client in _clients)
                        {
                            client.Send(FrameType.DataUpdate, records);
                        }
                    }
                    Console.WriteLine("update {0}: {1} bytes to {2} client(s)", path, records.Length, _clients.Count);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("update failed: {0}", e.Message);
            }
        }

        /// <summary>
        /// One connected app. Sends come from several threads, so they are serialised.
        /// </summary>
        private sealed class Client
        {
            private readonly TcpClient _tcp;
            private readonly NetworkStream _stream;
            private readonly object _sendLock = new object();

            public Client(TcpClient tcp)
            {
                _tcp = tcp;
                _stream = tcp.GetStream();
                Name = tcp.Client.RemoteEndPoint.ToString();
            }

            public string Name { get; private set; }

            public bool Send(FrameType type, byte[] payload)
            {
                byte[] header = new byte[5];
                BinaryPrimitives.WriteUInt32LittleEndian(header, (uint)payload.Length);
                header[4] = (byte)type;
                lock (_sendLock)
                {
                    try
                    {
                        _stream.Write(header);
                        _stream.Write(payload);
                        return true;
                    }
                    catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                    {
                        return false;
                    }
                }
            }

            public bool Receive(out FrameType type, out byte[] payload)
            {
                type = FrameType.KeepAlive;
                payload = null;
                try
                {
                    byte[] header = new byte[5];
                    _stream.ReadExactly(header);
                    type = (FrameType)header[4];
                    payload = new byte[BinaryPrimitives.ReadUInt32LittleEndian(header)];
                    _stream.ReadExactly(payload);
                    return true;
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    return false;
                }
            }

            public void Close()
            {
                _tcp.Close();
            }
        }
    }
}
