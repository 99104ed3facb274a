/*
 * A network channel that performs no I/O. Initializing, authenticating, connecting, disconnecting,
 * reading and sending all throw an exception saying an invalid channel was selected. Only the two
 * polling members return normally: CoreUpdateState does nothing and CoreIsMessageChannelConnected
 * reports false. Querying this channel's state therefore never throws and always finds it
 * unconnected.
 */
using System;
public class VoidNetworkChannel : NetworkChannel
{
    public VoidNetworkChannel() { }

    protected override void CoreInitialize() {
        throw new Exception("Invalid Channel Selected");
    }

    public override void Authenticate() {
        throw new Exception("Invalid Channel Selected");
    }

    /// <summary>
    /// Leaves State untouched, unlike the socket channel, which recomputes it on each call.
    /// </summary>
    protected override void CoreUpdateState() { }

    /// <summary>
    /// Always false, since nothing in this class opens a connection.
    /// </summary>
    protected override bool CoreIsMessageChannelConnected() { return false; }

    protected override void CoreConnect() {
        throw new Exception("Invalid Channel Selected");
    }

    protected override void CoreDisconnect() {
        // Also throws, so even a disconnect attempt on this channel fails.
        throw new Exception("Invalid Channel Selected");
    }

    protected override bool CoreByteBufferRead(ByteBuffer byteBuffer, int toReadCount) {
        throw new Exception("Invalid Channel Selected");
    }

    protected override void CoreSendMessage(byte[] dataToSend) {
        throw new Exception("Invalid Channel Selected");
    }

    protected internal VoidNetworkChannel(UIntPtr dummy) : base(dummy) { }
    public static unsafe long AuthenticateExport(long instance, long* args)
    {
        ((VoidNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Authenticate();
        return -1L;
    }

    public static unsafe long ByteBufferReadExport(long instance, long* args)
    {
        // Never returns a handle, because CoreByteBufferRead throws before any result exists. The
        // args layout matches the socket channel's export.
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(
            ((VoidNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreByteBufferRead(
            (ByteBuffer)WinRTBridge.GCHandledObjects.GCHandleToObject(*args),
            *((int*)args + 2))
        );
    }

    public static unsafe long ConnectExport(long instance, long* args)
    {
        ((VoidNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreConnect();
        return -1L;
    }

    public static unsafe long DisconnectExport(long instance, long* args)
    {
        ((VoidNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreDisconnect();
        return -1L;
    }

    public static unsafe long InitializeExport(long instance, long* args)
    {
        ((VoidNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreInitialize();
        return -1L;
    }

    public static unsafe long IsMessageChannelConnectedExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((VoidNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreIsMessageChannelConnected());
    }

    public static unsafe long UpdateStateExport(long instance, long* args)
    {
        ((VoidNetworkChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreUpdateState();
        return -1L;
    }
}
