/*
 * Initialize runs the subclass's CoreInitialize and writes any exception to the Unity error log
 * instead of letting it propagate. Disconnect calls CoreDisconnect with no such guard.
 */
using System;

public abstract class DiscoveryChannel : DiscoveryChannelBase
{
    protected abstract void CoreInitialize();

    protected abstract void CoreDisconnect();

    public DiscoveryChannel(ePlatform platform) : base(platform)
    {
    }

    protected internal DiscoveryChannel(UIntPtr dummy) : base(dummy)
    {
    }

    public override void Initialize()
    {
        try
        {
            CoreInitialize();
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError("Error on Discover Initialize : " + e.Message + " " + e.StackTrace);
        }
    }

    public override void Disconnect()
    {
        CoreDisconnect();
    }
}
