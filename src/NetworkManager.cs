/*
 * A singleton manager that picks and owns the current discovery channel and the current network
 * channel, and holds the supported version for each platform plus network timing values that can
 * be tuned from a debug menu. Init installs void channels so callers find a usable channel before
 * InitializeDiscoveryChannel or CreateNetworkChannel replace them; DoDestroy disconnects both and
 * sets them to null. The concrete channel type is chosen by the mock flag first, then by the
 * target platform or device description. Update registers a debug page once a DebugMenu exists,
 * and DoDestroy removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using GameFramework;
using GameFramework.debug;
using GameFramework.debug.control;

public class NetworkManager : ManagerSingleton<NetworkManager>
{
	#region Version Properties

	[SerializeField]
	protected Version _supportedPS4Version;

	[SerializeField]
	protected Version _supportedPCVersion;

	[SerializeField]
	protected Version _supportedXboxOneVersion;

	#endregion //Version Properties

	[DebugMenuInspect]
	private bool _mockVersion = false;

	private ObjectPage _debugPage;

    [DebugMenuInspect]
    private string _ipTarget = string.Empty;

    public string IPTarget
    {
        get { return _ipTarget; }
    }

	#region Configurable Properties

	[SerializeField, DebugMenuInspect]
	protected int _keepAliveSendDelayMs = 1000;

	[SerializeField, DebugMenuInspect]
	protected int _smartglassReceiveTimeoutMs = 10000;

	[SerializeField, DebugMenuInspect]
	protected int _socketReceiveTimeoutMs = 10000;

	[SerializeField, DebugMenuInspect]
	protected int _socketSendTimeoutMs = 3000;

	[SerializeField, DebugMenuInspect]
	protected int _sleepTimeBetweenSendMs = 10;

	[SerializeField, DebugMenuInspect]
	protected int _receiveBufferInitialSize = 5000000;

    #endregion //Configurable Properties

    public ePlatform Platform { get; set; }

	public DiscoveryChannelBase CurrentDiscoveryChannel { get; private set; }
	public NetworkChannelBase CurrentNetworkChannel { get; private set; }

	protected void Update()
	{
		// Checked every frame because the DebugMenu may not exist yet; once _debugPage is set, the
		// page is never added again.
		if (_debugPage == null && DebugMenu.Instance != null)
		{
			_debugPage = new ObjectPage("Network Manager", this);
			DebugMenu.Instance.Add(_debugPage);
		}
	}

	protected override void Init ()
	{
		// Create Void Channels by default to prevent errors
		CurrentDiscoveryChannel = new VoidDiscoveryChannel();
		// These defaults stay in place until a factory method replaces them, and DoDestroy sets
		// them to null.
		CurrentNetworkChannel = new VoidNetworkChannel();
	}
	
	protected override void DoDestroy ()
	{
        // Each channel is disconnected before being set to null, so code that reads the properties
        // after destroy sees null rather than a live channel.
        if (CurrentDiscoveryChannel != null)
        {
            CurrentDiscoveryChannel.Disconnect();
            CurrentDiscoveryChannel = null;
        }

        if (CurrentNetworkChannel != null)
        {
            CurrentNetworkChannel.Disconnect();
            CurrentNetworkChannel = null;
        }

		// The page is removed only while the debug menu is still valid.
		if (DebugMenu.IsValid())
		{
			DebugMenu.Instance.Remove(_debugPage);
		}
	}

    [DebugMenuInvoke("Toggle mock version")]
    public void ToggleMockVersion()
    {
        _mockVersion = !_mockVersion;
    }

	public DiscoveryChannelBase InitializeDiscoveryChannel()
	{
        // The mock flag wins over platform, and the mock channel is always built for PC. Xbox One
        // uses Smartglass, and every other platform, including PS4 and PC, uses sockets.
        if (_mockVersion)
        {
            CurrentDiscoveryChannel = new MockDiscoveryChannel(ePlatform.PC);
        } 
        else if (Platform == ePlatform.XboxOne)
        {
            CurrentDiscoveryChannel = new SmartglassDiscoveryChannel(Platform);
        }
        else
        {
            CurrentDiscoveryChannel = new SocketDiscoveryChannel(Platform);
        }

		// The channel is initialized before it is returned, so callers receive it ready to use.
		CurrentDiscoveryChannel.Initialize();
		return CurrentDiscoveryChannel;
	}

	public NetworkChannelBase CreateNetworkChannel(RemoteDeviceDescription deviceDescription)
	{
        _ipTarget = deviceDescription.IP;

		// The previous channel is disposed first, so two channels never stay live together.
		if (CurrentNetworkChannel != null)
		{
			CurrentNetworkChannel.Dispose();
		}

		// The checks run in priority order: mock flag or mock IP, then offline, then platform. For
		// example, an offline Xbox One description yields an OfflineNetworkChannel, not a
		// Smartglass one. Unlike discovery, the channel is not initialized here.
		if (_mockVersion || string.Equals(deviceDescription.IP, RemoteDeviceDescription.Mock.IP))
		{
			CurrentNetworkChannel = new MockNetworkChannel();
		}
		else if (deviceDescription.IsOffline)
		{
			CurrentNetworkChannel = new OfflineNetworkChannel();
		}
		else if (deviceDescription.Platform == ePlatform.XboxOne)
		{
			CurrentNetworkChannel = new SmartglassNetworkChannel();
		}
		else
		{
			CurrentNetworkChannel = new SocketNetworkChannel(deviceDescription.Platform);
		}

		return CurrentNetworkChannel;
	}

	#region Version methods

	public Version GetSupportedVersionForCurrentPlatform()
	{
		return GetSupportedVersion(Platform);
	}

	public Version GetSupportedVersion(ePlatform platform)
	{
		// Platforms other than PC, PS4 and Xbox One return null, so callers must handle a missing
		// version.
		switch (platform)
		{
			case ePlatform.PC:
				return _supportedPCVersion;

			case ePlatform.PS4:
				return _supportedPS4Version;

			case ePlatform.XboxOne:
				return _supportedXboxOneVersion;

			default:
				return null;
		}	
	}

	#endregion //Version methods

	#region Configurable Property methods

	public int KeepAliveSendDelayMs{ get { return _keepAliveSendDelayMs; } }

	[DebugMenuInvoke("KeepAliveSendDelayMs++")]
	private void IncrementKeepAliveSendDelayMs()
	{
		// The value moves in 500 ms steps and is not clamped, so enough decrements take it to zero
		// or below.
		_keepAliveSendDelayMs += 500;
	}
	
	[DebugMenuInvoke("KeepAliveSendDelayMs--")]
	private void DecrementKeepAliveSendDelayMs()
	{
		_keepAliveSendDelayMs -= 500;
	}
	
	public int SmartglassReceiveTimeoutMs{ get { return _smartglassReceiveTimeoutMs; } }

	[DebugMenuInvoke("SmartglassReceiveTimeoutMs++")]
	private void IncrementSmartglassReceiveTimeoutMs()
	{
		_smartglassReceiveTimeoutMs += 500;
	}
	
	[DebugMenuInvoke("SmartglassReceiveTimeoutMs--")]
	private void DecrementSmartglassReceiveTimeoutMs()
	{
		_smartglassReceiveTimeoutMs -= 500;
	}

	public int SocketReceiveTimeoutMs { get { return _socketReceiveTimeoutMs; } }

	[DebugMenuInvoke("SocketReceiveTimeoutMs++")]
	private void IncrementSocketReceiveTimeoutMs()
	{
		_socketReceiveTimeoutMs += 500;
	}
	
	[DebugMenuInvoke("SocketReceiveTimeoutMs--")]
	private void DecrementSocketReceiveTimeoutMs()
	{
		_socketReceiveTimeoutMs -= 500;
	}

    public int SocketSendTimeoutMs { get { return _socketSendTimeoutMs; } }

	[DebugMenuInvoke("SocketSendTimeoutMs++")]
	private void IncrementSocketSendTimeoutMs()
	{
		_socketSendTimeoutMs += 500;
	}
	
	[DebugMenuInvoke("SocketSendTimeoutMs--")]
	private void DecrementSocketSendTimeoutMs()
	{
		_socketSendTimeoutMs -= 500;
	}

    public int SleepTimeBetweendSendMs { get { return _sleepTimeBetweenSendMs; } }

	[DebugMenuInvoke("SleepTimeBetweendSendMs++")]
	private void IncrementSleepTimeBetweendSendMs()
	{
		// This one moves in 10 ms steps, unlike the 500 ms steps used by the timeouts.
		_sleepTimeBetweenSendMs += 10;
	}
	
	[DebugMenuInvoke("SleepTimeBetweendSendMs--")]
	private void DecrementSleepTimeBetweendSendMs()
	{
		_sleepTimeBetweenSendMs -= 10;
	}

    public int ReceiveBufferInitialSize { get { return _receiveBufferInitialSize; } }

	[DebugMenuInvoke("ReceiveBufferInitialSize++")]
	private void IncrementReceiveBufferInitialSize()
	{
		// This value scales by ten rather than stepping: from 5000000, a third increase goes past
		// the int range. Seven decreases reach 0 (500000, 50000, ... 5, 0), and 0 stays 0 when
		// multiplied.
		_receiveBufferInitialSize *= 10;
	}
	
	[DebugMenuInvoke("ReceiveBufferInitialSize--")]
	private void DecrementReceiveBufferInitialSize()
	{
		_receiveBufferInitialSize /= 10;
	}

	#endregion //Configurable Property methods
}
