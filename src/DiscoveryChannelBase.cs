/*
 * Holds a discovery channel's platform and its latest scan outcome. Subclasses call
 * OnWIFIScanEnded with their results, which stores the output of ShallowCopy, sets
 * HasWIFIScanEnded and, unless NotifyOnWIFIScanEnded has been turned off, fires the WIFIScanEnded
 * flow trigger.
 */
using System.Collections.Generic;
using LitJson;

public abstract class DiscoveryChannelBase
{
	List<RemoteDeviceDescription> _lastDiscoveryResults;

	public DiscoveryChannelBase( ePlatform platform )
	{
		Platform = platform;
		NotifyOnWIFIScanEnded = true;
	}

	protected internal DiscoveryChannelBase(System.UIntPtr dummy)
	{
	}

	public abstract void Initialize();
	public abstract void Disconnect();

	public IEnumerable<RemoteDeviceDescription> LastDiscoveryResults
	{
		get
		{
			// Null until OnWIFIScanEnded first runs.
			return _lastDiscoveryResults;
		}
	}

	public bool HasWIFIScanEnded{ get; private set; }
	public bool NotifyOnWIFIScanEnded{ get; set; }

	public ePlatform Platform { get; private set; }

	protected void OnWIFIScanEnded( List<RemoteDeviceDescription> result )
	{
		_lastDiscoveryResults = result.ShallowCopy( );
		HasWIFIScanEnded = true;

		if( NotifyOnWIFIScanEnded )
		{
			FlowTrigger.WIFIScanEnded.Fire( );
		}
	}
}
