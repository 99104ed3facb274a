/*
 * Implements the network channel over one TCP connection to port 27000 of _targetEndPoint, with
 * all timeouts taken from NetworkManager.Instance. CoreInitialize must run before CoreConnect and
 * CoreDisconnect, since both use the socket it creates. Reads go through GetStream and writes
 * through GetOutputStream. CoreUpdateState maps the socket's connection state onto the channel
 * State.
 */
using System;
using LegacySystem.Net;
using LegacySystem.Net.Sockets;
using UnityEngine;

public class SocketNetworkChannel : NetworkChannel
{
    protected const int ConnectionPort = 27000;
    
    TcpClient _socket;

    public SocketNetworkChannel(ePlatform platform) {
        CurrentPlaform = platform;
    }

    protected override void CoreInitialize() {
        _socket = new TcpClient();
        _socket.ReceiveTimeout = NetworkManager.Instance.SocketReceiveTimeoutMs;
        _socket.SendTimeout = NetworkManager.Instance.SocketSendTimeoutMs;
    }

    public override void Authenticate() { }

    protected override void CoreUpdateState() {
        // Before CoreInitialize the channel counts only as Initialized.
        if (_socket == null) {
            State = eState.Initialized;
            return;
        }

        if (_socket.Connected)
        {
            BaseUpdateState();
        }
        else if (State != eState.Rejected)
        {
            // A dropped connection becomes Disconnected, but Rejected is kept so that a refusal is
            // not overwritten by the later loss of connection.
            State = eState.Disconnected;
        }
    }

    protected override bool CoreIsMessageChannelConnected() {
        return _socket != null && _socket.Connected;
    }

    protected override void CoreConnect() {
        // The connect timeout reuses the receive timeout value.
        _socket.ConnectTimeout = NetworkManager.Instance.SocketReceiveTimeoutMs;

        // Read and write timeouts are applied to both streams, since reads use GetStream and
        // writes use GetOutputStream.
        _socket.Connect(_targetEndPoint, ConnectionPort);
        _socket.GetStream().ReadTimeout = NetworkManager.Instance.SocketReceiveTimeoutMs;
        _socket.GetStream().WriteTimeout = NetworkManager.Instance.SocketSendTimeoutMs;

        _socket.GetOutputStream().ReadTimeout = NetworkManager.Instance.SocketReceiveTimeoutMs;
        _socket.GetOutputStream().WriteTimeout = NetworkManager.Instance.SocketSendTimeoutMs;
    }

    protected override bool CoreByteBufferRead(ByteBuffer byteBuffer, int toReadCount) {
        try {
            // Returns ReadFrom's result. An IOException is reported as false instead of thrown,
            // while other exceptions propagate to the caller.
            return byteBuffer.ReadFrom(_socket.GetStream(), toReadCount);
        } catch (System.IO.IOException){
            return false;
        }
    }

    protected override void CoreSendMessage(byte[] dataToSend) {
        var stream = _socket.GetOutputStream();
        stream.Write(dataToSend, 0, dataToSend.Length);
        // Flush pushes the whole message out before returning.
        stream.Flush();
    }

    protected override void CoreDisconnect() {
        _socket.Close();
    }

    protected internal SocketNetworkChannel(UIntPtr dummy) : base(dummy) { }
    public static unsafe long AuthenticateExport(long instance, long* args)
    {
        ((SocketNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Authenticate();
        return -1L;
    }

    public static unsafe long ByteBufferReadExport(long instance, long* args)
    {
        // The bool result goes back boxed behind a GC handle, and the int count sits at int offset
        // 2, the start of slot 1.
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(
            ((SocketNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreByteBufferRead(
            (ByteBuffer)WinRTBridge.GCHandledObjects.GCHandleToObject(*args),
            *((int*)args + 2))
        );
    }

    public static unsafe long ConnectExport(long instance, long* args)
    {
        ((SocketNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreConnect();
        return -1L;
    }

    public static unsafe long DisconnectExport(long instance, long* args)
    {
        ((SocketNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreDisconnect();
        return -1L;
    }

    public static unsafe long InitializeExport(long instance, long* args)
    {
        ((SocketNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreInitialize();
        return -1L;
    }

    public static unsafe long IsMessageChannelConnectedExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((SocketNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreIsMessageChannelConnected());
    }

    public static unsafe long UpdateStateExport(long instance, long* args)
    {
        ((SocketNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreUpdateState();
        return -1L;
    }
}
