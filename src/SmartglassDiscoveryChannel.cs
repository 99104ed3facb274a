/*
 * Discovers Xbox One consoles through the SmartGlass manager singleton. If the manager is not yet
 * initialized, discovery starts only after its init-complete event. Each handler unsubscribes
 * itself, so every callback runs once per run. Entries are filtered to available, connectable Xbox
 * One devices and handed to OnWIFIScanEnded. CoreDisconnect detaches both handlers so a callback
 * arriving late is ignored.
 */
using System;
using System.Collections.Generic;

public class SmartglassDiscoveryChannel : DiscoveryChannel
{
	public SmartglassDiscoveryChannel(ePlatform platform)
		: base(platform)
	{
	}

	protected override void CoreInitialize()
	{
		if (ManagerSingleton<SmartGlassManager>.Instance.Initialized)
		{
			Discover();
		}
		else
		{
			// Subscribes before calling Initialize so a completion raised during that call is not
			// missed.
			ManagerSingleton<SmartGlassManager>.Instance.OnInitComplete += OnInitComplete;
			ManagerSingleton<SmartGlassManager>.Instance.Initialize();
		}
	}

	protected void OnInitComplete()
	{
		ManagerSingleton<SmartGlassManager>.Instance.OnInitComplete -= OnInitComplete;
		Discover();
	}

	private void Discover()
	{
		// Subscribes before Discover, for the same reason as with initialization.
		ManagerSingleton<SmartGlassManager>.Instance.OnDiscoverComplete += OnDiscoverComplete;
		ManagerSingleton<SmartGlassManager>.Instance.Discover();
	}

	protected void OnDiscoverComplete(List<SmartglassDiscoverEntry> entries)
	{
		ManagerSingleton<SmartGlassManager>.Instance.OnDiscoverComplete -= OnDiscoverComplete;
		List<RemoteDeviceDescription> devices = new List<RemoteDeviceDescription>();
		for (int i = 0; i < entries.Count; i++)
		{
			SmartglassDiscoverEntry entry = entries[i];
			if (IsConnectionPossible(entry))
			{
				devices.Add(RemoteDeviceDescription.FromSmartglassEntry(entry));
			}
		}
		OnWIFIScanEnded(devices);
	}

	private bool IsConnectionPossible(SmartglassDiscoverEntry device)
	{
		// A device must pass all three checks: it allows connections, its status is Available and
		// its type is XboxOne.
		return device.AllowsConnections && device.Status == eSmartGlassDeviceStatus.Available && device.Type == eSmartGlassDeviceType.XboxOne;
	}

	protected override void CoreDisconnect()
	{
		ManagerSingleton<SmartGlassManager>.Instance.OnInitComplete -= OnInitComplete;
		ManagerSingleton<SmartGlassManager>.Instance.OnDiscoverComplete -= OnDiscoverComplete;
	}
}
