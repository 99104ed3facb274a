using System;
using System.Collections.Generic;
using LitJson;

public partial class BaseSmartGlassAPI
{
    #region Constructor
    /// <summary>
    /// Set some default (empty) handlers to avoid null exceptions when no other handlers have been set.
    /// </summary>
    public BaseSmartGlassAPI()
    {
        OnConnectionStateChangedEvent = delegate(eSmartGlassConnectionState state, eSmartGlassError error)
        {
            return;
        };
        OnChannelEstablishedEvent = delegate(int titleId, eSmartGlassError error)
        {
            return;
        };
        OnMessageReceivedEvent = delegate(int titleId, string message)
        {
            return;
        };
        OnAuxiliaryStreamMessageReceivedEvent = delegate(uint bytesAvailable)
        {
            return;
        };
        OnAuxiliaryStreamMessageSentEvent = delegate(uint bytesSent)
        {
            return;
        };
        OnAuxiliaryStreamErrorEvent = delegate(eSmartGlassError error)
        {
            return;
        };
        OnTitleChangedEvent = delegate(int titleId, eSmartGlassTitleLocation location, bool hasFocus)
        {
            return;
        };
    }

    protected internal BaseSmartGlassAPI(UIntPtr dummy) : base(dummy) { }
    #endregion

    #region Events
    /// <summary>
    /// This event will be fired when the Xbox's connection state changes. 
    /// </summary>
    public event Action<eSmartGlassConnectionState, eSmartGlassError> OnConnectionStateChangedEvent;
    /// <summary>
    /// Title channels are asynchronously opened and connected when they are created.<br />
    /// This event is fired when channels are fully connected (or an error has occurred such that a channel can no longer connect).
    /// </summary>
    public event Action<int, eSmartGlassError> OnChannelEstablishedEvent;
    /// <summary>
    /// This event is fired when a title sends a message to this Unity application.
    /// </summary>
    public event Action<int, string> OnMessageReceivedEvent;
    /// <summary>
    /// This event is fired asynchronously when receiving data from auxiliary streams.
    /// </summary>
    public event Action<uint> OnAuxiliaryStreamMessageReceivedEvent;
    /// <summary>
    /// This event is fired asynchronously when the write on auxiliary streams has completed.
    /// </summary>
    public event Action<uint> OnAuxiliaryStreamMessageSentEvent;
    /// <summary>
    /// This event is fired when an error occurs in auxiliary stream communication.
    /// </summary>
    public event Action<eSmartGlassError> OnAuxiliaryStreamErrorEvent;
    /// <summary>
    /// This event is fired when a title's location or focus changes.
    /// </summary>
    public event Action<int, eSmartGlassTitleLocation, bool> OnTitleChangedEvent;
    #endregion

    #region Local non-interface event handler methods
    private const string CONNECTION_STATE_KEY = "state";
    private const string TITLE_ID_KEY = "titleId";
    private const string ERROR_KEY = "error";
    private const string LOCATION_KEY = "location";
    private const string HAS_FOCUS_KEY = "hasFocus";

    /// <summary>
    /// Action to complete when initialization completes.
    /// </summary>
	private System.Action _initCompleteCallback;
    /// <summary>
    /// Action to be called when authentication completes.
    /// </summary>
    private Action<bool, bool> _authenticateCompleteCallback;
    /// <summary>
    /// Action to be called when the user cancels authentication.
    /// </summary>
    private System.Action _authenticateCancelledCallback;
    /// <summary>
    /// Action to complete once device discovery completes.
    /// </summary>
    private Action<List<SmartglassDiscoverEntry>> _discoveryResultCallback;
    /// <summary>
    /// ID for the title currently sending a message.
    /// </summary>
    private int _messageTitleId;
    /// <summary>
    /// Action to be called when an Auxiliary Stream connects.
    /// </summary>
    private System.Action _auxiliaryStreamConnectedCallback;

    /// <summary>
    /// The callback is one-shot: it runs at most once and is then cleared. With none pending, this
    /// does nothing.
    /// </summary>
    protected void OnInitComplete(string message)
    {
        if (_initCompleteCallback != null)
        {
            _initCompleteCallback();
            _initCompleteCallback = null;
        }
    }

    protected void OnAuthenticateComplete(string message)
    {
        if (_authenticateCompleteCallback != null)
        {
            // Expects at least two characters, each flag true only for '1'; for example "10" gives
            // (true, false).
            _authenticateCompleteCallback(message[0] == '1', message[1] == '1');
            _authenticateCompleteCallback = null;
        }
        // Completion and cancellation are exclusive, so the cancel callback is dropped as well.
        _authenticateCancelledCallback = null;
    }

    protected void OnAuthenticateCancelled()
    {
        if (_authenticateCancelledCallback != null)
        {
            _authenticateCancelledCallback();
            _authenticateCancelledCallback = null;
        }
        // Dropping the completion callback keeps a late completion from also firing.
        _authenticateCompleteCallback = null;
    }

    protected void OnDiscoveryComplete(string message)
    {
        if (_discoveryResultCallback != null)
        {
            // The message must be a JSON array of discovery entries; an empty array yields an
            // empty list.
            JsonData json = JsonMapper.ToObject(message);
            List<SmartglassDiscoverEntry> results = new List<SmartglassDiscoverEntry>();
            for (int i = 0; i < json.Count; i++)
            {
                results.Add(SmartglassDiscoverEntry.ParseFromJson(json[i]));
            }
            _discoveryResultCallback(results);
            _discoveryResultCallback = null;
        }
    }

    protected void OnConnectionStateChanged(string message)
    {
        JsonData json = JsonMapper.ToObject(message);
        var stateString = (string)json[CONNECTION_STATE_KEY];
        // LitJson reads the number as int. The unchecked cast through uint keeps all 32 bits, so
        // -1 becomes 0xFFFFFFFF before the enum cast.
        var error = (eSmartGlassError)(uint)(int)json[ERROR_KEY];
        // Raised without a null check; this relies on the no-op handlers set in the constructor.
        OnConnectionStateChangedEvent(GetConnectionState(stateString), error);
    }

    protected void OnChannelEstablished(string message)
    {
        JsonData json = JsonMapper.ToObject(message);
        var titleId = (int)json[TITLE_ID_KEY];
        var error = (eSmartGlassError)(uint)(int)json[ERROR_KEY];
        OnChannelEstablishedEvent(titleId, error);
    }

    /// <summary>
    /// A received message arrives in two calls. This one must come first so
    /// OnMessageReceivedMessage can pair the stored ID with the text.
    /// </summary>
    protected void OnMessageReceivedTitleId(string titleId)
    {
        _messageTitleId = Convert.ToInt32(titleId);
    }

    protected void OnMessageReceivedMessage(string message)
    {
        OnMessageReceivedEvent(_messageTitleId, message);
        // Reset so a message arriving without a preceding ID is reported with title 0, not the
        // previous title.
        _messageTitleId = 0;
    }

    /// <summary>
    /// The parameter is ignored; only the pending one-shot callback matters.
    /// </summary>
    protected void OnAuxiliaryStreamConnected(string unused)
    {
        if (_auxiliaryStreamConnectedCallback != null)
        {
            _auxiliaryStreamConnectedCallback();
            _auxiliaryStreamConnectedCallback = null;
        }
    }

    protected void OnAuxiliaryStreamMessageReceived(string bytesAvailable)
    {
        uint bytes;
        try
        {
            // Non-numeric, negative or out-of-range counts are dropped without raising the event.
            bytes = Convert.ToUInt32(bytesAvailable);
        }
        catch (Exception)
        {
            return;
        }
        OnAuxiliaryStreamMessageReceivedEvent(bytes);
    }

    protected void OnAuxiliaryStreamMessageSent(string bytesSent)
    {
        // Expects a decimal uint string; no parse failure is caught here.
        OnAuxiliaryStreamMessageSentEvent(Convert.ToUInt32(bytesSent));
    }

    protected void OnAuxiliaryStreamError(string error)
    {
        // The error arrives as the decimal text of the numeric code and is cast straight to the
        // enum.
        OnAuxiliaryStreamErrorEvent((eSmartGlassError)Convert.ToUInt32(error));
    }

    protected void OnTitleChanged(string message)
    {
        JsonData json = JsonMapper.ToObject(message);
        var titleId = (int)json[TITLE_ID_KEY];
        var location = (eSmartGlassTitleLocation)(int)json[LOCATION_KEY];
        // hasFocus must be a JSON boolean, and location is the integer value of the enum.
        var hasFocus = (bool)json[HAS_FOCUS_KEY];
        OnTitleChangedEvent(titleId, location, hasFocus);
    }

    protected void OnAuthTicketError(string message)
    {
    }
    /// <summary>
    /// Convert connection state strings to <see cref="eSmartGlassConnectionState"/> enum values.
    /// </summary>
    private eSmartGlassConnectionState GetConnectionState(string connectionState)
    {
        // Unrecognised strings, including null, fall through to Error.
        switch (connectionState)
        {
            case "Disconnected":
                return eSmartGlassConnectionState.Disconnected;
            case "Connecting":
                return eSmartGlassConnectionState.Connecting;
            case "Connected":
                return eSmartGlassConnectionState.Connected;
            case "Error":
                return eSmartGlassConnectionState.Error;
            case "Disconnecting":
                return eSmartGlassConnectionState.Disconnecting;
            case "Reconnecting":
                return eSmartGlassConnectionState.Reconnecting;
            default:
                return eSmartGlassConnectionState.Error;
        }
    }
    #endregion
}
