/*
 * Produces a fixed discovery result instead of searching the network. Initialize starts a timer
 * with an interval of 3000. When the timer elapses, the handler builds eight device descriptions
 * from inline JSON and reports them through OnWIFIScanEnded.
 */
using System;
using System.Collections.Generic;
using LegacySystem.Timers;

public class MockDiscoveryChannel : DiscoveryChannelBase
{
	private Timer _discoverTimer;

    public MockDiscoveryChannel(ePlatform platform) : base(platform)
	{
	}

	protected internal MockDiscoveryChannel(UIntPtr dummy) : base(dummy) { }

    public override void Initialize()
	{
		// A new timer is made on each call, so calling Initialize again starts another wait that
		// ends in a fresh report.
		_discoverTimer = new Timer(3000);
		_discoverTimer.Elapsed += OnTimedEvent;
		_discoverTimer.Enabled = true;
	}

	private void OnTimedEvent(Object source, ElapsedEventArgs e)
	{
		// Disabling the timer before building the list stops it from firing again, so each
		// Initialize leads to a single report.
		_discoverTimer.Enabled = false; 

		List<RemoteDeviceDescription> devices = new List<RemoteDeviceDescription>();

		// Only the second entry has IsBusy set to true, so consumers receive a mix of free and
		// busy machines that all share one machine type.
		devices.Add(RemoteDeviceDescription.FromJSON(
		                "192.168.0.1",
		                "{ \'MachineType\' : \'XBONE\', \'IsBusy\' : false }"
		            ));
		
		devices.Add(RemoteDeviceDescription.FromJSON(
		                "192.168.0.2",
		                "{ \'MachineType\' : \'XBONE\', \'IsBusy\' : true }"
		            ));
		
		devices.Add(RemoteDeviceDescription.FromJSON(
		                "192.168.0.3",
		                "{ \'MachineType\' : \'XBONE\', \'IsBusy\' : false }"
		            ));
		
		devices.Add(RemoteDeviceDescription.FromJSON(
		                "192.168.0.4",
		                "{ \'MachineType\' : \'XBONE\', \'IsBusy\' : false }"
		            ));

		devices.Add(RemoteDeviceDescription.FromJSON(
		                "192.168.0.5",
		                "{ \'MachineType\' : \'XBONE\', \'IsBusy\' : false }"
		            ));

		devices.Add(RemoteDeviceDescription.FromJSON(
		                "192.168.0.6",
		                "{ \'MachineType\' : \'XBONE\', \'IsBusy\' : false }"
		            ));

		devices.Add(RemoteDeviceDescription.FromJSON(
		                "192.168.0.7",
		                "{ \'MachineType\' : \'XBONE\', \'IsBusy\' : false }"
		            ));

		devices.Add(RemoteDeviceDescription.FromJSON(
		                "192.168.0.8",
		                "{ \'MachineType\' : \'XBONE\', \'IsBusy\' : false }"
		            ));


		// The base class stores this list as LastDiscoveryResults, marks the scan ended, and may
		// fire the WIFIScanEnded trigger.
		OnWIFIScanEnded(devices);
	}
	
	public override void Disconnect()
	{

	}

}
