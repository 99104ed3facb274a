/*
 * Abstract base for a network channel that reports connection state, map changes and data updates
 * to subscribers, raising each event through MainThreadDispatcher.BeginInvoke. Data updates go
 * into a locked queue, so they can be held back while suspended and then delivered in arrival
 * order once resumed. Subclasses supply the state, setup, authentication, messaging and
 * disconnect, and call the protected Fire methods.
 */
using System;
using System.Collections.Generic;

public abstract class NetworkChannelBase : IDisposable
{
    public enum eState
    {
        Initialized,
        Connecting,
        Connected,
        Disconnected,
        Rejected
    }

    protected static readonly string INCOMING_MESSAGE_TYPE = "type";
    protected static readonly string INCOMING_MESSAGE_CONTENT = "content";
    protected static readonly string INCOMING_MESSAGE_ID = "id";

    protected static readonly string SETTINGS_VERSION_KEY = "version";
    protected static readonly string SETTINGS_LANG_KEY = "lang";

    /// <summary>
    /// The events start with empty delegates, so invoking them with no subscribers does not throw.
    /// </summary>
    public event Action<eState> OnConnectionStatusChanged = delegate { };
    public event Action<byte[]> OnDataUpdate = delegate { };
    public event Action<byte[]> OnMapChanged = delegate { };

    public ePlatform CurrentPlaform { get; protected set; }
    public Version GameVersion { get; protected set; }

    public virtual eLanguage GameLang { get; protected set; }
    
    public bool FullSyncReceived { get; protected set; }

    public bool DataUpdatesSuspended { get; private set; }

    public virtual bool IsOffline { get { return false; } }
    public virtual bool IsDemo { get { return false; } }

    private Queue<byte[]> _dataUpdateBuffer = new Queue<byte[]>();

    public abstract eState State { get; protected set; }

    public abstract void Initialize(RemoteDeviceDescription deviceDescription);

    public abstract void Authenticate();

    public abstract void Disconnect();

    public abstract void QueueMessage(string message, long messageID, Action<LitJson.JsonData> onResponse);

    public abstract uint RequestMessageID();

    protected void FireConnectionStatusChanged(eState status)
    {
        MainThreadDispatcher.BeginInvoke(() => OnConnectionStatusChanged(status));
    }

    protected void FireMapChanged(byte[] newMap)
    {
        MainThreadDispatcher.BeginInvoke(() => OnMapChanged(newMap));
    }

    protected void FireDataUpdate(byte[] data)
    {
        // Only the first data update sets FullSyncReceived and fires the flow trigger; later calls
        // skip this block.
        if (!FullSyncReceived)
        {
            FullSyncReceived = true;
            FlowTrigger.FullSyncReceived.Fire();
        }

        // The queue is filled here and drained inside the dispatched callback, so both sides lock
        // it.
        lock (_dataUpdateBuffer)
        {
            _dataUpdateBuffer.Enqueue(data);
        }
        if (!DataUpdatesSuspended)
            FireQueuedDataUpdates();
    }

    public void SuspendDataUpdates()
    {
        DataUpdatesSuspended = true;
    }

    public void ResumeDataUpdates()
    {
        DataUpdatesSuspended = false;
        // This drains everything buffered while suspended. For example, three updates queued
        // during suspension are delivered in order in one dispatched callback.
        FireQueuedDataUpdates();
    }

    private void FireQueuedDataUpdates()
    {
        MainThreadDispatcher.BeginInvoke(() =>
        {
            lock (_dataUpdateBuffer)
            {
                // Each callback empties the whole queue, so a later callback may find nothing
                // left. Handlers run while the lock is held.
                while (_dataUpdateBuffer.Count > 0)
                    OnDataUpdate(_dataUpdateBuffer.Dequeue());
            }
        });
    }

    #region IDisposable

    public bool Disposed { get { return _disposed; } }

    public void Dispose()
    {
        // Repeated Dispose calls return here, so Dispose(true) runs at most once through this
        // path.
        if (_disposed)
            return;

        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        _disposed = true;
    }

    public NetworkChannelBase()
    {
    }

    protected internal NetworkChannelBase(System.UIntPtr dummy)
    {
    }

    ~NetworkChannelBase()
    {
        Dispose(false);
    }

    private bool _disposed = false;

    #endregion
}
