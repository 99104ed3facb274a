/*
 * Wraps a SmartGlassAPI component that Init adds to the same GameObject. It turns the component's
 * callback-based operations into manager events and state flags, and exposes the same operations
 * as debug menu actions. Initialize only sets a flag, and the next Update makes the real
 * initialize call with a JSON config built from the serialized fields. Connection, channel,
 * message, title and auxiliary stream events are forwarded straight to the component's own events;
 * the rest are raised by this class's completion handlers. Update also watches the single pending
 * auxiliary-stream open for a timeout.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using LitJson;
using GameFramework.debug;
using GameFramework.debug.control;


public class SmartGlassManager : ManagerSingleton<SmartGlassManager> 
{
	
	
	//===========================================================
	//  class methods
	//===========================================================
	
	public event Action OnInitComplete = delegate {};
	public event Action<bool, bool> OnAuthenticateComplete = delegate {};
	public event Action OnAuthenticationCancelled = delegate {};
	public event Action<List<SmartglassDiscoverEntry>> OnDiscoverComplete = delegate {};	
	/// <summary>
	/// Subscriptions go directly onto the component's event and are never raised by this class.
	/// Adding or removing a handler before Init has created _smartGlassAPI dereferences a null
	/// field.
	/// </summary>
	public event Action<eSmartGlassConnectionState, eSmartGlassError> OnConnectionStateChanged
	{
		add { _smartGlassAPI.OnConnectionStateChangedEvent += value; }
		remove { _smartGlassAPI.OnConnectionStateChangedEvent -= value; }
	}
	public event Action<Int32, eSmartGlassError> OnChannelEstablished
	{
		add { _smartGlassAPI.OnChannelEstablishedEvent += value; }
		remove { _smartGlassAPI.OnChannelEstablishedEvent -= value; }
	}
	public event Action<Int32, String> OnMessageReceived
	{
		add { _smartGlassAPI.OnMessageReceivedEvent += value; }
		remove { _smartGlassAPI.OnMessageReceivedEvent -= value; }
	}
	public event Action<UInt32> OnAuxiliaryStreamMessageReceived
	{
		add { _smartGlassAPI.OnAuxiliaryStreamMessageReceivedEvent += value; }
		remove { _smartGlassAPI.OnAuxiliaryStreamMessageReceivedEvent -= value; }
	}
	public event Action<UInt32> OnAuxiliaryStreamMessageSent
	{
		add { _smartGlassAPI.OnAuxiliaryStreamMessageSentEvent += value; }
		remove { _smartGlassAPI.OnAuxiliaryStreamMessageSentEvent -= value; }
	}
	public event Action<eSmartGlassError> OnAuxiliaryStreamError
	{
		add { _smartGlassAPI.OnAuxiliaryStreamErrorEvent += value; }
		remove { _smartGlassAPI.OnAuxiliaryStreamErrorEvent -= value; }
	}
	public event Action<Int32, eSmartGlassTitleLocation, Boolean> OnTitleChanged
	{
		add { _smartGlassAPI.OnTitleChangedEvent += value; }
		remove { _smartGlassAPI.OnTitleChangedEvent -= value; }
	}
	
	public bool Initialized { get { return _initialized; } }
	public bool UserAuthenticated { get { return _userAuthenticated; } }
	
	
	/// <summary>
	/// Creates the component first, because every forwarded event and wrapper method needs it. Then
	/// it registers the debug page, resets the inspected state and hooks the debug listeners that
	/// keep that state current.
	/// </summary>
	protected override void Init()
	{	
		base.Init();
		
		//Create SmartGlass API
		_smartGlassAPI = gameObject.AddComponent<SmartGlassAPI>();
		
		//Debug
		_debugPage = new ObjectPage( "SmartGlass", this );
		ManagerSingleton<DebugMenu>.Instance.Add( _debugPage );
		_initialized = false;
		_userAuthenticated = false;
		_connectionState = eSmartGlassConnectionState.None;
		// These two subscriptions are undone in DoDestroy and must stay paired with it.
		_smartGlassAPI.OnConnectionStateChangedEvent += DebugConnectionStateListener;
		_smartGlassAPI.OnChannelEstablishedEvent += DebugChannelEstablishedListener;
		
		
	}
	
	
	void Update()
	{
		//PC Platforms may need to delay init by an update
		if(_initOnNextUpdate)
		{
 			_initOnNextUpdate = false;
			// Reads the serialized fields at this moment, so changes made before the first Update
			// after Initialize are still picked up.
			_smartGlassAPI.Initialize( GenerateConfig(), _microsoftAccountClientId, (UInt32)_appVersion, SystemInfo.deviceName, OnInitCompleteHandler );
		}
		
		// check for aux stream timeout
		if( _auxiliaryStreamOpenTimeoutCallback != null && ( Time.realtimeSinceStartup - _auxiliaryStreamOpenStartTime ) > _auxiliaryStreamOpenTimeout )
		{
			// Clearing the field first makes the timeout fire at most once per open, and keeps a
			// timeout that OpenAuxiliaryStream arms again from inside the callback.
			Action timeoutCallback = _auxiliaryStreamOpenTimeoutCallback;
			_auxiliaryStreamOpenTimeoutCallback = null;
			timeoutCallback();
		}
	}	
	
	
	/// <summary>
	/// Unhooks the debug listeners and removes the page only while the debug menu still exists,
	/// then drops the page reference.
	/// </summary>
	protected override void DoDestroy()
	{
		_smartGlassAPI.OnConnectionStateChangedEvent -= DebugConnectionStateListener;
		_smartGlassAPI.OnChannelEstablishedEvent -= DebugChannelEstablishedListener;
		
		if( ManagerSingleton<DebugMenu>.IsValid())
			ManagerSingleton<DebugMenu>.Instance.Remove( _debugPage );
		_debugPage = null;
		
		base.DoDestroy();
	}
	
	
	//============================
	//init
	//============================
	[DebugMenuInvoke("Initialize")]
	public void Initialize()
	{
		// Calling this more than once before the next Update still produces a single initialize
		// call.
		_initOnNextUpdate = true;
	}
	
	void OnInitCompleteHandler()
	{
		// Set before raising the event, so subscribers already see Initialized as true.
		_initialized = true;
		OnInitComplete();
	}
	
	//============================
	//authenticate
	//============================
	[DebugMenuInvoke("Authenticate")]
	public void Authenticate()
	{
		// Handlers are registered before the view is shown; both completion and cancellation hide
		// the view again.
		_smartGlassAPI.Authenticate( OnAuthenticationCompleteHandler, OnAuthenticationCancelledHandler );
		_smartGlassAPI.ShowAuthenticatorView( true );
	}
	
	//============================
	//connect to a console
	//============================
	public void Connect( String ipAddress )
	{
		_smartGlassAPI.Connect( ipAddress );
	}
	
	//============================
	//can call to discover consoles
	//============================
	[DebugMenuInvoke("Discover")]
	public void Discover()
	{
		_smartGlassAPI.Discover( OnDiscoverCompleteHandler );
	}
	
	//============================
	//can call to start a channel
	//============================
	public void StartChannel( Int32 titleId )
	{
		_smartGlassAPI.StartChannel( titleId );
	}
	
	//============================
	//can call to messages through channel
	//============================
	public void SendMessage( Int32 titleId, String message )
	{
		_smartGlassAPI.SendMessage( titleId, message );
	}
	
	//============================
	//stop channel
	//============================
	public void StopChannel( Int32 titleId )
	{
		_smartGlassAPI.StopChannel( titleId );
		// Clears the tracked channel whichever titleId was passed.
		_channelTitleId = 0;
	}
	
	//============================
	//open bmap for communication
	//============================
	public void OpenAuxiliaryStream( Int32 titleId, Action auxiliaryStreamConnectedCallback, Action timeoutCallback )
	{
		// A timeout is armed only when the timeout is positive and a callback is given. Otherwise
		// no new timeout starts.
		if( _auxiliaryStreamOpenTimeout > 0 && timeoutCallback != null )
		{
			_auxiliaryStreamOpenStartTime = Time.realtimeSinceStartup;
			_auxiliaryStreamOpenTimeoutCallback = timeoutCallback;
		}

		_smartGlassAPI.OpenAuxiliaryStream( titleId, () => 
		{ 
			// A successful open disarms whatever timeout is pending, so the timeout callback
			// cannot follow a connect.
			_auxiliaryStreamOpenTimeoutCallback = null;

			if( auxiliaryStreamConnectedCallback != null )
				auxiliaryStreamConnectedCallback();
		});
	}
	
	//============================
	//can poll to get bytes
	//============================
	public Byte[] ReadAuxiliaryStream( Int32 titleId, UInt32 size )
	{
		// Returns exactly what the component returns for this title and requested size.
		return _smartGlassAPI.ReadAuxiliaryStream( titleId, size );
	}
	
	//============================
	//can use to send bytes
	//============================
	public void WriteAuxiliaryStream( Int32 titleId, Byte[] data )
	{
		_smartGlassAPI.WriteAuxiliaryStream( titleId, data );
	}
	
	//============================
	//close bmap and disconnect
	//============================
	public void CloseAuxiliaryStream( Int32 titleId )
	{
		_smartGlassAPI.CloseAuxiliaryStream( titleId );
	}
	
	//============================
	//disconnect currently connected console
	//============================
	[DebugMenuInvoke("Disconnect")]
	public void Disconnect()
	{
		_smartGlassAPI.Disconnect();
	}
	
	//============================
	//logout authenticated user
	//============================
	[DebugMenuInvoke("Logout")]
	public void Logout()
	{
		_smartGlassAPI.Logout();
		// The flag is cleared right away, without waiting for any confirmation from the component.
		_userAuthenticated = false;
	}
	
	//============================
	//uninitialize smartglass api
	//============================
	[DebugMenuInvoke("Uninitialize")]
	public void Uninitialize()
	{
		_smartGlassAPI.Uninitialize();
		_initialized = false;
	}
	
	
	//============================
	//creates config string from public vars
	//============================
	String GenerateConfig()
	{
		// Builds an object with a name and an array of allowed title ids. For example, name "Game"
		// with ids 1 and 2 becomes {"name":"Game","allowedTitleIds":[1,2]}.
		JsonData config = new JsonData();
		
		config[CONFIG_FILE_NAME] = _appName;
		
		JsonData allowedTitlesJson = new JsonData();
		for( int j = 0 ; j < _allowedTitleIds.Length ; j++ )
			allowedTitlesJson.Add( _allowedTitleIds[j] );
		config[CONFIG_FILE_ALLOWED_TITLE_IDS] = allowedTitlesJson;
		
		return config.ToJson();
	}
	
	
	//============================
	//Debug stuff
	//============================
	
	[SerializeField]
	protected string _appName;
	
	[SerializeField]
	protected int _appVersion;
	
	[SerializeField]
	protected int[] _allowedTitleIds;
	
	[SerializeField]
	protected string _microsoftAccountClientId;
	
	/// <summary>
	/// Seconds. Zero or less turns the auxiliary-stream open timeout off.
	/// </summary>
	[SerializeField]
	protected int _auxiliaryStreamOpenTimeout;
	
	/// <summary>
	/// The _debug fields feed the debug menu actions below and are not used by the public API.
	/// </summary>
	[SerializeField]
	protected string _debugIPAdress;
	
	[SerializeField]
	protected int _debugTitleId;
	
	[SerializeField]
	protected string _debugMessage;
	
	BaseSmartGlassAPI _smartGlassAPI;
	ObjectPage _debugPage;

	/// <summary>
	/// These inspect fields are shown on the debug page and are written only by this class's own
	/// handlers and methods.
	/// </summary>
	[DebugMenuInspect("","")]
	bool _initialized;

	[DebugMenuInspect("","")]
	bool _userAuthenticated;

	[DebugMenuInspect("","")]
	eSmartGlassConnectionState _connectionState;

	[DebugMenuInspect("","")]
	eSmartGlassError _lastConnError;

	[DebugMenuInspect("","")]
	Int32 _channelTitleId;

	[DebugMenuInspect("","")]
	eSmartGlassError _lastChannelError;
	
	/// <summary>
	/// Set by Initialize and consumed by the next Update.
	/// </summary>
	Boolean _initOnNextUpdate;
	
	/// <summary>
	/// Start time and callback of the one pending open; a new open replaces any earlier one, and a
	/// null callback means nothing is pending.
	/// </summary>
	Single _auxiliaryStreamOpenStartTime;
	Action _auxiliaryStreamOpenTimeoutCallback;
	
	const string CONFIG_FILE_NAME = "name";
	const string CONFIG_FILE_ALLOWED_TITLE_IDS = "allowedTitleIds";
	
	
	/// <summary>
	/// Hides the authenticator view, records the result, then forwards both flags to subscribers.
	/// </summary>
	void OnAuthenticationCompleteHandler( bool authenticated, bool failed )
	{
		_smartGlassAPI.ShowAuthenticatorView( false );
		_userAuthenticated = authenticated;
		OnAuthenticateComplete( authenticated, failed );
	}
	
	void OnAuthenticationCancelledHandler()
	{
		_smartGlassAPI.ShowAuthenticatorView( false );
		OnAuthenticationCancelled();
	}
	
	/// <summary>
	/// Passes the discovered entries through unchanged.
	/// </summary>
	void OnDiscoverCompleteHandler( List<SmartglassDiscoverEntry> entries )
	{
		OnDiscoverComplete( entries );
	}
	
	/// <summary>
	/// Connects to the serialized debug IP address.
	/// </summary>
	[DebugMenuInvoke("Connect")]
	private void DebugConnect()
	{
		Connect( _debugIPAdress );
	}
	
	[DebugMenuInvoke("StartChannel")]
	private void DebugStartChannel()
	{
		StartChannel( _debugTitleId );
	}
	
	[DebugMenuInvoke("SendMessage")]
	private void DebugSendMessage()
	{
		SendMessage( _debugTitleId, _debugMessage );
	}
	
	[DebugMenuInvoke("StopChannel")]
	private void DebugStopChannel()
	{
		StopChannel( _debugTitleId );
	}
	
	[DebugMenuInvoke("OpenAuxStream")]
	private void DebugOpenAuxiliaryStream()
	{
		// No callbacks are given, so this open never arms a timeout.
		OpenAuxiliaryStream( _debugTitleId, null, null );
	}
	
	[DebugMenuInvoke("WriteAuxStream")]
	private void DebugWriteAuxiliaryStream()
	{
		// Sends the debug message as its UTF-8 bytes.
		WriteAuxiliaryStream( _debugTitleId, Encoding.UTF8.GetBytes( _debugMessage ) );
	}

	[DebugMenuInvoke("CloseAuxStream")]
	private void DebugCloseAuxiliaryStream()
	{
		CloseAuxiliaryStream( _debugTitleId );
	}
	
	/// <summary>
	/// Any state other than Connected clears the tracked channel. The error is kept only when the
	/// state is Error, so it survives later state changes.
	/// </summary>
	void DebugConnectionStateListener( eSmartGlassConnectionState state, eSmartGlassError error )
	{
		_connectionState = state;
		if( _connectionState != eSmartGlassConnectionState.Connected )
			_channelTitleId = 0;
		
		if( state == eSmartGlassConnectionState.Error )
			_lastConnError = error;
	}
	
	/// <summary>
	/// A titleId of 0 is ignored. Success records the channel; a failure records the error but
	/// leaves any earlier channel id in place.
	/// </summary>
	void DebugChannelEstablishedListener( Int32 titleId, eSmartGlassError error )
	{
		if( titleId != 0 )
		{
			if( error == eSmartGlassError.Success )
				_channelTitleId = titleId;
			else
				_lastChannelError = error;
		}
	}
}
