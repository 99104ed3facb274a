/*
 * A discovery channel for the PC platform that refuses to start. CoreInitialize always throws
 * "Invalid Channel Selected", while CoreDisconnect does nothing, so shutting it down does not
 * fail.
 */
using System;

public class VoidDiscoveryChannel : DiscoveryChannel
{
    public VoidDiscoveryChannel() : base(ePlatform.PC) { }

    protected override void CoreInitialize() {
        throw new Exception("Invalid Channel Selected");
    }

    protected override void CoreDisconnect() { }

    protected internal VoidDiscoveryChannel(UIntPtr dummy) : base(dummy) { }
    public static unsafe long DisconnectExport(long instance, long* args)
    {
        ((VoidDiscoveryChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreDisconnect();
        return -1L;
    }

    public static unsafe long InitializeExport(long instance, long* args)
    {
        ((VoidDiscoveryChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreInitialize();
        return -1L;
    }
}
