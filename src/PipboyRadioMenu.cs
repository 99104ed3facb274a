/*
 * Mirrors the Radio data group into the RadioList Scaleform array and sends a toggle request for a
 * station chosen by frequency. UpdateData rebuilds the list and leaves out stations with empty
 * names. ToggleRadioStation finds stations by frequency rather than by list position. The Native
 * methods forward native calls through GC handles.
 */
using Scaleform;
using System;

public class PipboyRadioMenu : PipboyMenuBase
{
	private const string SCALEFORM_STATION_NAME = "text";

	private const string SCALEFORM_STATION_FREQUENCY = "frequency";

	private const string SCALEFORM_STATION_ACTIVE = "active";

	private const string SCALEFORM_STATION_ENABLED = "enabled";

	private const string DATA_STATION_NAME = "text";

	private const string DATA_STATION_FREQUENCY = "frequency";

	private const string DATA_STATION_ACTIVE = "active";

	/// <summary>
	/// The data's inrange value is copied into the Scaleform entry's enabled member.
	/// </summary>
	private const string DATA_STATION_IN_RANGE = "inrange";

	public PipboyRadioMenu(Scaleform.Value DataObject, Scaleform.Value MenuObject, Scaleform.Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback)
		: base(DataObject, MenuObject, movie, invalidateCallback)
	{
	}

	public override eUpdateMask UpdateData(eUpdateMask forcedUpdate)
	{
		using (Scaleform.Value scaleformStations = base.ScaleformDataObject.GetMember("RadioList", "Radio::StationArray"))
		{
			scaleformStations.ClearElements();
			PipboyArray rootObject = (PipboyArray)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Radio);
			for (int i = 0; i < rootObject.Size; i++)
			{
				PipboyObject element = rootObject.GetElement<PipboyObject>(i);
				string text = element.GetPrimitiveMember<string>("text").Value;
				// Stations with null or empty text are left out, so list positions can differ from
				// data indices.
				if (!string.IsNullOrEmpty(text))
				{
					using (Scaleform.Value scaleformStation = CreateObject("Radio::StationEntry"))
					{
						scaleformStation.SetMember("text", text);
						PipboyMenuBase.CopyMemberDouble(element, "frequency", scaleformStation, "frequency");
						PipboyMenuBase.CopyMemberBool(element, "active", scaleformStation, "active");
						PipboyMenuBase.CopyMemberBool(element, "inrange", scaleformStation, "enabled");
						scaleformStations.PushBack(scaleformStation);
					}
				}
			}
		}
		return eUpdateMask.Radio;
	}

	/// <summary>
	/// Compares frequencies with exact double equality. The loop does not stop at the first match,
	/// so every station with that frequency gets a request and an event. The event reports the
	/// opposite of the station's current active value.
	/// </summary>
	public void ToggleRadioStation(double frequency)
	{
		if (CanSendNetworkRequest)
		{
			PipboyArray rootObject = (PipboyArray)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Radio);
			for (int i = 0; i < rootObject.Size; i++)
			{
				PipboyObject element = rootObject.GetElement<PipboyObject>(i);
				if ((double)element.GetPrimitiveMember<double>("frequency") == frequency)
				{
					PipboyMenuBase.SendNetworkRequest(PipboyMenuBase.eRequest.ToggleRadioStation, null, (int)element.Id);
					ManagerSingleton<SwrveManager>.Instance.SendToggleRadioStationEvent(PipboyPlayerInfoMenu.GetPlayerLevel(), !(bool)element.GetPrimitiveMember<bool>("active", tolerateAbsentValue: true));
				}
			}
		}
	}

	protected internal PipboyRadioMenu(UIntPtr dummy)
		: base(dummy)
	{
	}

	public static unsafe long NativeToggleRadioStation(long instance, long* args)
	{
		((PipboyRadioMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ToggleRadioStation(*(double*)args);
		return -1L;
	}

	public static unsafe long NativeUpdateData(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyRadioMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
	}
}
