/*
 * A network channel for use without a live connection: it reports connected at once, takes its
 * version and language from offline data or, in demo mode, from the manager and English, and
 * refuses every messaging call.
 */
using System;

using UnityEngine;

using LitJson;

public class OfflineNetworkChannel : NetworkChannelBase
{
	private bool _isDemo = false;

	private eState _state = eState.Disconnected;

    #region Class Properties

	private static readonly eLanguage DEMO_MODE_LANGUAGE = eLanguage.English;

    public override bool IsOffline
    {
        get { return true; }
    }

    public override bool IsDemo
    {
        get { return _isDemo; }
    }

    public override eLanguage GameLang
    {
        get
        {
            return IsDemo ? DEMO_MODE_LANGUAGE : OfflineDataManager.OfflineDataLanguage ;
        }
        // The setter ignores its value; the language is worked out from the demo flag on every
        // read.
        protected set
        {
            //Do nothing.
        }
    }
	
    #endregion //Class Properties

	public override void Initialize(RemoteDeviceDescription deviceDescription)
	{
		// Two state changes in a row fire two events, so listeners see the same Connecting then
		// Connected sequence as with a real connection.
		State = eState.Connecting;

		State = eState.Connected;

		if(deviceDescription.IsDemoMode)
		{
			// Demo mode uses the manager's supported version for the device platform, which is
			// null for an unlisted platform.
			GameVersion = NetworkManager.Instance.GetSupportedVersion(deviceDescription.Platform);
			_isDemo = true;
		}
		else
		{
			GameVersion = OfflineDataManager.OfflineDataVersion;
		}

		FlowTrigger.ConnectionSuccessful.Fire();
	}
	
	public override void Authenticate()
	{
		throw new NotSupportedException();	
    }

	public override eState State 
	{
		get { return _state; }
		protected set
		{
			// An unchanged value returns early, so calling Disconnect on an already disconnected
			// channel fires no event.
			if(_state == value)
				return;
			
			_state = value;
			
			FireConnectionStatusChanged(_state);
		}
	}
	
	public override void Disconnect()
	{
		State = eState.Disconnected;
	}
	
	public override uint RequestMessageID()
	{
		throw new NotSupportedException();
	}

	public override void QueueMessage(string message, long messageID, Action<JsonData> onResponse)
	{
		throw new NotSupportedException();
	}
}
