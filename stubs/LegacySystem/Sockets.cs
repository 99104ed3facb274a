// Stand-in for Unity's WP8 compatibility library (LegacySystem.dll): TcpClient and UdpClient with
// the extra members the app calls, handing on to .NET's sockets.
using System;
using System.Net;
using System.Net.Sockets;

namespace LegacySystem.Net.Sockets
{
    public class TcpClient
    {
        private readonly System.Net.Sockets.TcpClient _client = new System.Net.Sockets.TcpClient();

        public int ConnectTimeout { get; set; }

        public int ReceiveTimeout
        {
            get { return _client.ReceiveTimeout; }
            set { _client.ReceiveTimeout = value; }
        }

        public int SendTimeout
        {
            get { return _client.SendTimeout; }
            set { _client.SendTimeout = value; }
        }

        public bool Connected
        {
            get { return _client.Client != null && _client.Connected; }
        }

        /// <summary>
        /// Connects within ConnectTimeout milliseconds (0: no limit); throws a SocketException
        /// when the connection is refused or does not complete in time.
        /// </summary>
        public void Connect(IPAddress address, int port)
        {
            var connect = _client.ConnectAsync(address, port);
            try
            {
                if (!connect.Wait(ConnectTimeout > 0 ? ConnectTimeout : -1))
                {
                    _client.Close();
                    throw new SocketException((int)SocketError.TimedOut);
                }
            }
            catch (AggregateException e)
            {
                throw e.InnerException;
            }
        }

        public NetworkStream GetStream()
        {
            return _client.GetStream();
        }

        /// <summary>
        /// The stream that sends go through: the same connection as GetStream.
        /// </summary>
        public NetworkStream GetOutputStream()
        {
            return _client.GetStream();
        }

        public void Close()
        {
            _client.Close();
        }
    }

    public class UdpClient
    {
        public delegate void UdpReceiveCallback(IAsyncResult ar);

        private readonly System.Net.Sockets.UdpClient _client = new System.Net.Sockets.UdpClient(0);

        public bool EnableBroadcast
        {
            get { return _client.EnableBroadcast; }
            set { _client.EnableBroadcast = value; }
        }

        public int Send(byte[] dgram, int bytes, IPEndPoint endPoint)
        {
            return _client.Send(dgram, bytes, endPoint);
        }

        public IAsyncResult BeginReceive(UdpReceiveCallback requestCallback, object state)
        {
            return _client.BeginReceive(ar => requestCallback(ar), state);
        }

        public byte[] EndReceive(IAsyncResult asyncResult, ref IPEndPoint remoteEP)
        {
            return _client.EndReceive(asyncResult, ref remoteEP);
        }

        public void Close()
        {
            _client.Close();
        }
    }
}
