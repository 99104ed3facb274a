/*
 * Writes the Special data group into SPECIALList element by element. Each data element updates the
 * SpecialEntry at the same index. Unlike the other menus, it neither clears the array nor pushes
 * new entries; the existing entries are updated in place.
 */
using Scaleform;
using System;

public class PipboySpecialMenu : PipboyMenuBase
{
	private const string SCALEFORM_SPECIAL_LIST = "SPECIALList";

	private const string SCALEFORM_SPECIAL_TEXT = "text";

	private const string SCALEFORM_SPECIAL_VALUE = "value";

	private const string SCALEFORM_SPECIAL_MODIFIER = "modifier";

	private const string SCALEFORM_SPECIAL_DESCRIPTION = "description";

	private const string DATA_SPECIAL_NAME = "name";

	private const string DATA_SPECIAL_VALUE = "value";

	private const string DATA_SPECIAL_MODIFIER = "modifier";

	private const string DATA_SPECIAL_DESCRIPTION = "description";

	public PipboySpecialMenu(Scaleform.Value DataObject, Scaleform.Value MenuObject, Scaleform.Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback)
		: base(DataObject, MenuObject, movie, invalidateCallback)
	{
	}

	public override eUpdateMask UpdateData(eUpdateMask forcedUpdate)
	{
		// The array is not cleared, because its existing elements are reused below.
		using (Scaleform.Value scaleformSpecials = base.ScaleformDataObject.GetMember("SPECIALList", "Special::SpecialArray"))
		{
			PipboyArray rootObject = (PipboyArray)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Special);
			for (int i = 0; i < rootObject.Size; i++)
			{
				PipboyObject element = rootObject.GetElement<PipboyObject>(i);
				// Relies on SPECIALList already holding an element at each index i of the data
				// array.
				using (Scaleform.Value scaleformSpecial = scaleformSpecials.GetElement((uint)i, "Special::SpecialEntry"))
				{
					// The data's name member goes into the entry's text member. value and modifier
					// are copied as ints.
					PipboyMenuBase.CopyMemberString(element, "name", scaleformSpecial, "text");
					PipboyMenuBase.CopyMemberInt(element, "value", scaleformSpecial, "value");
					PipboyMenuBase.CopyMemberInt(element, "modifier", scaleformSpecial, "modifier");
					PipboyMenuBase.CopyMemberString(element, "description", scaleformSpecial, "description");
				}
			}
		}
		// Returns eUpdateMask.Special whatever forcedUpdate holds.
		return eUpdateMask.Special;
	}

	protected internal PipboySpecialMenu(UIntPtr dummy)
		: base(dummy)
	{
	}

	public static unsafe long NativeUpdateData(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboySpecialMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
	}
}
