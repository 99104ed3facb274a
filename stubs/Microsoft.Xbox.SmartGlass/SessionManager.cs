// Stand-in for the console companion SDK's session (Microsoft.Xbox.SmartGlass, not rebuilt): one TCP
// connection to the game's server on the console's address, port 27000. Title channels are opened on
// it; title messages go out as command frames of the server's channel format, and the auxiliary
// stream is the connection's byte pipe.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Microsoft.Xbox.SmartGlass
{
    public class SessionManager
    {
        private const int ChannelPort = 27000;
        private const byte CommandFrame = 5;

        private readonly object _lock = new object();
        private readonly HashSet<uint> _channels = new HashSet<uint>();
        private TcpClient _tcp;
        private AuxiliaryStream _auxiliaryStream;

        public event Action<ConnectionState, SGResult> ConnectionStateChanged;

        /// <summary>
        /// Raised when the console's title changes; the game's server reports none.
        /// </summary>
        public event Action<ActiveTitleState> TitleChanged;

        public event Action<MessageTarget, SGResult> ChannelEstablished;

        /// <summary>
        /// Raised for a title's message; the game's server sends its data on the auxiliary stream only.
        /// </summary>
        public event Action<IMessage> MessageReceived;

        /// <summary>
        /// Reports Connecting, then connects on a thread of its own: Connected, or Error when nothing
        /// answers. When the console closes the connection it reports Disconnected.
        /// </summary>
        public void Connect(string ipAddress, ClientResolution resolution, ReconnectPolicy policy)
        {
            Report(ConnectionState.Connecting, SGError.Success);
            new Thread(() => Run(IPAddress.Parse(ipAddress))) { IsBackground = true }.Start();
        }

        private void Run(IPAddress address)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                tcp.Connect(address, ChannelPort);
            }
            catch (SocketException)
            {
                tcp.Close();
                Report(ConnectionState.Error, SGError.ConsoleNotResponding);
                return;
            }
            AuxiliaryStream stream = new AuxiliaryStream(tcp.GetStream());
            lock (_lock)
            {
                _tcp = tcp;
                _auxiliaryStream = stream;
            }
            Report(ConnectionState.Connected, SGError.Success);
            stream.Receive();
            if (Drop(tcp))
            {
                Report(ConnectionState.Disconnected, SGError.ConsoleDisconnecting);
            }
        }

        /// <summary>
        /// Establishes the title's channel on the connection.
        /// </summary>
        public void StartChannel(MessageTarget target, uint serviceChannel)
        {
            SGError error;
            lock (_lock)
            {
                error = _tcp == null ? SGError.NotConnected : _channels.Add(target.TitleId) ? SGError.Success : SGError.ChannelAlreadyStarted;
            }
            if (ChannelEstablished != null)
            {
                ChannelEstablished(target, new SGResult(error));
            }
        }

        public void StopChannel(MessageTarget target)
        {
            lock (_lock)
            {
                _channels.Remove(target.TitleId);
            }
        }

        /// <summary>
        /// Sends the text to the title as one command frame: 4-byte little-endian length, type, text.
        /// </summary>
        public void SendTitleMessage(string message, MessageTarget target)
        {
            byte[] text = Encoding.UTF8.GetBytes(message);
            byte[] frame = new byte[5 + text.Length];
            BinaryPrimitives.WriteUInt32LittleEndian(frame, (uint)text.Length);
            frame[4] = CommandFrame;
            text.CopyTo(frame, 5);
            lock (_lock)
            {
                if (!_channels.Contains(target.TitleId))
                {
                    throw new InvalidOperationException("no channel to title " + target.TitleId);
                }
                _tcp.GetStream().Write(frame, 0, frame.Length);
            }
        }

        /// <summary>
        /// The connection's byte pipe; one stream per session, whatever the title.
        /// </summary>
        public AuxiliaryStream GetAuxiliaryStream(uint titleId)
        {
            lock (_lock)
            {
                if (_auxiliaryStream == null)
                {
                    throw new InvalidOperationException("not connected");
                }
                return _auxiliaryStream;
            }
        }

        public void Disconnect()
        {
            TcpClient tcp = _tcp;
            if (tcp != null)
            {
                Report(ConnectionState.Disconnecting, SGError.Success);
                if (Drop(tcp))
                {
                    Report(ConnectionState.Disconnected, SGError.Success);
                }
            }
        }

        /// <summary>
        /// Closes the connection if it is still the session's; false when it was already dropped.
        /// </summary>
        private bool Drop(TcpClient tcp)
        {
            lock (_lock)
            {
                if (_tcp != tcp)
                {
                    return false;
                }
                _tcp = null;
                _auxiliaryStream = null;
                _channels.Clear();
            }
            tcp.Close();
            return true;
        }

        private void Report(ConnectionState state, SGError error)
        {
            if (ConnectionStateChanged != null)
            {
                ConnectionStateChanged(state, new SGResult(error));
            }
        }
    }

    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Error,
        Disconnecting
    }

    public enum ReconnectPolicy
    {
        Default
    }

    public class ClientResolution
    {
        public ushort NativeWidth { get; set; }

        public ushort NativeHeight { get; set; }

        public ushort DpiX { get; set; }

        public ushort DpiY { get; set; }
    }

    public class MessageTarget
    {
        public MessageTarget(uint titleId)
        {
            TitleId = titleId;
        }

        public uint TitleId { get; private set; }
    }

    public interface IMessage
    {
        MessageTarget Target { get; }
    }

    public class JsonMessage : IMessage
    {
        public MessageTarget Target { get; set; }

        public string Text { get; set; }
    }

    public class ActiveTitleState
    {
        public uint TitleId { get; set; }

        public ActiveTitleLocation TitleLocation { get; set; }

        public bool HasFocus { get; set; }

        public Guid ProductId { get; set; }

        public string AumId { get; set; }
    }

    public enum ActiveTitleLocation
    {
    }
}
