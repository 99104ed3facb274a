// Stand-in for the console companion SDK's auxiliary stream (Microsoft.Xbox.SmartGlass, not
// rebuilt): the session connection's byte pipe. Received bytes wait in a buffer until read; the
// handlers given to Open hear of each receive with the running total since Open, and of each write.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace Microsoft.Xbox.SmartGlass
{
    public class AuxiliaryStream
    {
        private readonly NetworkStream _stream;
        private readonly object _lock = new object();
        private readonly List<byte> _unread = new List<byte>();
        private ulong _receivedBytes;
        private ulong _sentBytes;
        private Action<AuxiliaryStreamReadStats> _onReceive;
        private Action<AuxiliaryStreamWriteStats> _onSend;
        private Action<SGResult> _onError;

        internal AuxiliaryStream(NetworkStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Connects at once; bytes that arrived before count as received by this opening.
        /// </summary>
        public void Open(Action onConnect, Action<AuxiliaryStreamReadStats> onReceive, Action<AuxiliaryStreamWriteStats> onSend, Action<SGResult> onError)
        {
            AuxiliaryStreamReadStats stats;
            lock (_lock)
            {
                _onReceive = onReceive;
                _onSend = onSend;
                _onError = onError;
                _receivedBytes = (ulong)_unread.Count;
                _sentBytes = 0;
                stats.receivedBytes = _receivedBytes;
            }
            onConnect();
            if (stats.receivedBytes > 0)
            {
                onReceive(stats);
            }
        }

        /// <summary>
        /// Takes up to count of the unread bytes.
        /// </summary>
        public IList<byte> Read(uint count, out AuxiliaryStreamReadStats stats)
        {
            lock (_lock)
            {
                int taken = (int)Math.Min(count, (uint)_unread.Count);
                List<byte> data = _unread.GetRange(0, taken);
                _unread.RemoveRange(0, taken);
                stats.receivedBytes = _receivedBytes;
                return data;
            }
        }

        public void Write(IList<byte> data, out AuxiliaryStreamWriteStats stats)
        {
            byte[] bytes = new byte[data.Count];
            data.CopyTo(bytes, 0);
            Action<AuxiliaryStreamWriteStats> onSend;
            Action<SGResult> onError;
            lock (_lock)
            {
                onSend = _onSend;
                onError = _onError;
                try
                {
                    _stream.Write(bytes, 0, bytes.Length);
                    _sentBytes += (ulong)bytes.Length;
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    onSend = null;
                }
                stats.sentBytes = _sentBytes;
            }
            if (onSend != null)
            {
                onSend(stats);
            }
            else if (onError != null)
            {
                onError(new SGResult(SGError.NotConnected));
            }
        }

        /// <summary>
        /// Stops reporting to the handlers and drops what is unread; the session stays connected.
        /// </summary>
        public void Close()
        {
            lock (_lock)
            {
                _onReceive = null;
                _onSend = null;
                _onError = null;
                _unread.Clear();
            }
        }

        /// <summary>
        /// Reads the connection until it ends, on the session's thread.
        /// </summary>
        internal void Receive()
        {
            byte[] buffer = new byte[4096];
            int count;
            while ((count = ReadSome(buffer)) > 0)
            {
                AuxiliaryStreamReadStats stats;
                Action<AuxiliaryStreamReadStats> onReceive;
                lock (_lock)
                {
                    _unread.AddRange(new ArraySegment<byte>(buffer, 0, count));
                    _receivedBytes += (ulong)count;
                    stats.receivedBytes = _receivedBytes;
                    onReceive = _onReceive;
                }
                if (onReceive != null)
                {
                    onReceive(stats);
                }
            }
        }

        private int ReadSome(byte[] buffer)
        {
            try
            {
                return _stream.Read(buffer, 0, buffer.Length);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return 0;
            }
        }
    }

    public struct AuxiliaryStreamReadStats
    {
        /// <summary>
        /// Bytes received since the stream was opened.
        /// </summary>
        public ulong receivedBytes;
    }

    public struct AuxiliaryStreamWriteStats
    {
        /// <summary>
        /// Bytes sent since the stream was opened.
        /// </summary>
        public ulong sentBytes;
    }
}
