/*
 * Rebuilds WorkshopsList from the Workshop data group. Only owned workshops are included. Each one
 * carries its text, map marker id and rating, plus a nested WorkshopInfoArray built from its
 * workshopData list. The Native method forwards native update calls through GC handles.
 */
using Scaleform;
using System;

public class PipboyWorkshopMenu : PipboyMenuBase
{
	private const string SCALEFORM_ROOT_OBJECT = "WorkshopsList";

	private const string SCALEFORM_TEXT = "text";

	private const string SCALEFORM_VALUE = "value";

	private const string SCALEFORM_SANCTUARY_INFO_LIST = "workshopData";

	private const string SCALEFORM_RATING = "rating";

	private const string SCALEFORM_MAPMARKER = "mapMarkerID";

	private const string DATA_TEXT = "text";

	private const string DATA_VALUE = "value";

	private const string DATA_RATING = "rating";

	private const string DATA_WORKSHOP_DATA_LIST = "workshopData";

	private const string DATA_OWNED = "owned";

	private const string DATA_MAPMARKER = "mapmarkerid";

	public PipboyWorkshopMenu(Scaleform.Value DataObject, Scaleform.Value MenuObject, Scaleform.Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback)
		: base(DataObject, MenuObject, movie, invalidateCallback)
	{
	}

	public override eUpdateMask UpdateData(eUpdateMask forcedUpdate)
	{
		using (Scaleform.Value scaleformWorkshops = base.ScaleformDataObject.GetMember("WorkshopsList", "Workshop::WorkshopArray"))
		{
			// The list is cleared first, so workshops that are no longer owned drop out on the
			// next update.
			scaleformWorkshops.ClearElements();
			PipboyArray rootObject = (PipboyArray)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Workshop);
			for (int i = 0; i < rootObject.Size; i++)
			{
				PipboyObject element = rootObject.GetElement<PipboyObject>(i);
				// Workshops that are not owned are skipped, so list positions can differ from data
				// indices.
				if ((bool)element.GetPrimitiveMember<bool>("owned"))
				{
					using (Scaleform.Value scaleformWorkshop = CreateObject("Workshop::WorkshopEntry"))
					{
						PipboyMenuBase.CopyMemberString(element, "text", scaleformWorkshop, "text");
						PipboyMenuBase.CopyMemberUint(element, "mapmarkerid", scaleformWorkshop, "mapMarkerID");
						PipboyMenuBase.CopyMemberInt(element, "rating", scaleformWorkshop, "rating");
						// workshopData has the same member name in the data and in Scaleform.
						PipboyArray workshopData = element.GetMember<PipboyArray>("workshopData");
						// The info array is created even when workshopData is empty, so every
						// pushed workshop has a workshopData member, possibly an empty one.
						using (Scaleform.Value scaleformWorkshopInfos = CreateArray("Workshop::WorkshopInfoArray"))
						{
							for (int j = 0; j < workshopData.Size; j++)
							{
								using (Scaleform.Value scaleformWorkshopInfo = CreateObject("Workshop::WorkshopInfoEntry"))
								{
									PipboyObject workshopInfo = workshopData.GetElement<PipboyObject>(j);
									// Each info row's value is copied as uint, while rating is
									// copied as int, as at the workshop level.
									PipboyMenuBase.CopyMemberUint(workshopInfo, "value", scaleformWorkshopInfo, "value");
									PipboyMenuBase.CopyMemberString(workshopInfo, "text", scaleformWorkshopInfo, "text");
									PipboyMenuBase.CopyMemberInt(workshopInfo, "rating", scaleformWorkshopInfo, "rating");
									scaleformWorkshopInfos.PushBack(scaleformWorkshopInfo);
								}
							}
							// The info array is attached and the workshop pushed while both are
							// still inside their using blocks.
							scaleformWorkshop.SetMember("workshopData", scaleformWorkshopInfos);
							scaleformWorkshops.PushBack(scaleformWorkshop);
						}
					}
				}
			}
		}
		return eUpdateMask.Workshop;
	}

	protected internal PipboyWorkshopMenu(UIntPtr dummy)
		: base(dummy)
	{
	}

	public static unsafe long NativeUpdateData(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyWorkshopMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
	}
}
