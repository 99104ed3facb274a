/*
 * Builds the Pip-Boy quest list and the selected quest's objective list for a Scaleform movie,
 * using the Quest data group held by PipboyDataManager, and sends a request to toggle a quest
 * active. UpdateData rebuilds QuestsList with one entry per quest record. When the movie picks one
 * of those entries, OnQuestSelection reads formID, instance and type back from it. It finds the
 * record with the same formid and instance, fills the objective array it was given and calls
 * onObjectivesReady on the menu object. ToggleQuestActive sends those same three values in a
 * network request. The static Native methods turn GC handles from native callers back into objects
 * and forward to these instance methods.
 */
using Scaleform;
using System;

public class PipboyQuestMenu : PipboyMenuBase
{
	private const string SCALEFORM_QUEST_ARRAY = "QuestsList";

	private const string SCALEFORM_QUEST_OBJECTIVES = "objectives";

	private const string SCALEFORM_QUEST_NAME = "text";

	private const string SCALEFORM_QUEST_SFW_PATH = "swfFile";

	private const string SCALEFORM_QUEST_ID = "formID";

	private const string SCALEFORM_QUEST_INSTANCE = "instance";

	private const string SCALEFORM_QUEST_ACTIVE = "active";

	private const string SCALEFORM_QUEST_ENABLED = "enabled";

	private const string SCALEFORM_QUEST_TYPE = "type";

	private const string SCALEFORM_QUEST_SORT_VALUE = "sortval";

	private const string SCALEFORM_QUEST_DESCRIPTION = "description";

	private const string SCALEFORM_OBJECTIVE_ENABLED = "enabled";

	private const string SCALEFORM_OBJECTIVE_FAILED = "failed";

	private const string SCALEFORM_OBJECTIVE_NAME = "text";

	private const string SCALEFORM_OBJECTIVE_TARGET_ID = "questTargetID";

	private const string SCALEFORM_OBJECTIVE_COMPLETED = "completed";

	private const string DATA_QUEST_NAME = "text";

	private const string DATA_QUEST_SFW_PATH = "swffile";

	private const string DATA_QUEST_ID = "formid";

	private const string DATA_QUEST_INSTANCE = "instance";

	private const string DATA_QUEST_ACTIVE = "active";

	private const string DATA_QUEST_ENABLED = "enabled";

	private const string DATA_QUEST_TYPE = "type";

	private const string DATA_QUEST_SORT_VALUE = "sortval";

	private const string DATA_QUEST_DESCRIPTION = "desc";

	private const string DATA_OBJECTIVE_ENABLED = "enabled";

	private const string DATA_OBJECTIVE_FAILED = "failed";

	private const string DATA_OBJECTIVE_NAME = "text";

	private const string DATA_OBJECTIVE_TARGET_ID = "questtargetid";

	private const string DATA_OBJECTIVE_COMPLETED = "completed";

	private const string DATA_OBJECTIVE_OR = "or";

	private const string OR_TEXT = "$Companion_QuestObjectiveOr";

	private const string FAILED_TEXT = "$Companion_QuestObjectiveFailed";

	/// <summary>
	/// When the selected quest's type equals this value, each objective also gets active, formID
	/// and instance copied onto it, and its type is set to this value.
	/// </summary>
	private const uint MISC_QUEST_TYPE = 6u;

	public PipboyQuestMenu(Scaleform.Value DataObject, Scaleform.Value MenuObject, Scaleform.Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback)
		: base(DataObject, MenuObject, movie, invalidateCallback)
	{
	}

	/// <summary>
	/// Clears and refills QuestsList in data order, one QuestEntry per quest record. The result
	/// does not depend on forcedUpdate; the method returns eUpdateMask.Quest every time.
	/// </summary>
	public override eUpdateMask UpdateData(eUpdateMask forcedUpdate)
	{
		using (Scaleform.Value scaleformQuests = base.ScaleformDataObject.GetMember("QuestsList", "Quest::QuestArray"))
		{
			// Clearing first means entries from an earlier call are not left behind, since the
			// whole array is rebuilt on each call.
			scaleformQuests.ClearElements();
			PipboyArray rootObject = (PipboyArray)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Quest);
			for (int i = 0; i < rootObject.Size; i++)
			{
				PipboyObject element = rootObject.GetElement<PipboyObject>(i);
				using (Scaleform.Value scaleformQuest = CreateObject("Quest::QuestEntry"))
				{
					PipboyMenuBase.CopyMemberString(element, "text", scaleformQuest, "text");
					// Backslashes in swffile become forward slashes before the case-sensitive
					// lookup, so "dir\file.swf" is looked up as "dir/file.swf".
					string caseSensitiveFilePath = ManagerSingleton<FlashMenuManager>.Instance.CaseSensitiveAssetsDictionary.GetCaseSensitiveFilePath(element.GetPrimitiveMember<string>("swffile").Value.Replace('\\', '/'));
					scaleformQuest.SetMember("swfFile", caseSensitiveFilePath);
					PipboyMenuBase.CopyMemberUint(element, "formid", scaleformQuest, "formID");
					PipboyMenuBase.CopyMemberUint(element, "instance", scaleformQuest, "instance");
					PipboyMenuBase.CopyMemberBool(element, "active", scaleformQuest, "active");
					PipboyMenuBase.CopyMemberBool(element, "enabled", scaleformQuest, "enabled");
					PipboyMenuBase.CopyMemberUint(element, "type", scaleformQuest, "type");
					PipboyMenuBase.CopyMemberUint(element, "sortval", scaleformQuest, "sortval");
					// desc may be absent from the record. The null check below leaves description
					// unset on the entry in that case.
					PipboyPrimitiveValue<string> description = element.GetPrimitiveMember<string>("desc", tolerateAbsentValue: true);
					if (description != null)
					{
						scaleformQuest.SetMember("description", (string)description);
					}
					scaleformQuests.PushBack(scaleformQuest);
				}
			}
		}
		return eUpdateMask.Quest;
	}

	/// <summary>
	/// Clears and refills scaleformObjectiveArray. It calls onObjectivesReady on both the
	/// early-return path and the normal path, so the menu is always notified.
	/// </summary>
	public void OnQuestSelection(Scaleform.Value scaleformObjectiveArray, Scaleform.Value scaleformSelectedQuest, Scaleform.Value scaleformQuestMenu)
	{
		uint questId;
		uint instanceId;
		uint questType;
		using (Scaleform.Value scaleformQuestId = scaleformSelectedQuest.GetMember("formID", "Quest::QuestId"))
		{
			using (Scaleform.Value scaleformInstanceId = scaleformSelectedQuest.GetMember("instance", "Quest::InstanceId"))
			{
				using (Scaleform.Value scaleformQuestType = scaleformSelectedQuest.GetMember("type", "Quest::QuestType"))
				{
					// Scaleform numbers arrive as doubles and are cast to uint. These values must
					// equal the data's formid and instance for the lookup below to find the quest.
					questId = (uint)(double)scaleformQuestId;
					instanceId = (uint)(double)scaleformInstanceId;
					questType = (uint)(double)scaleformQuestType;
				}
			}
		}
		scaleformObjectiveArray.ClearElements();
		PipboyObject selectedQuest = null;
		PipboyArray rootObject = (PipboyArray)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Quest);
		for (int i = 0; i < rootObject.Size; i++)
		{
			PipboyObject element = rootObject.GetElement<PipboyObject>(i);
			// A record matches only when both formid and instance match; the first match ends the
			// search.
			if ((long)element.GetPrimitiveMember<long>("formid") == questId && (long)element.GetPrimitiveMember<long>("instance") == instanceId)
			{
				selectedQuest = element;
				break;
			}
		}
		// A quest gone from the data, for example after a refresh, has no objectives to show.
		if (selectedQuest == null)
		{
			scaleformQuestMenu.Invoke("onObjectivesReady", new object[0]);
			return;
		}
		string orText = null;
		PipboyArray objectives = selectedQuest.GetMember<PipboyArray>("objectives");
		// Objectives are walked from last to first, so "or" objectives are collected before the
		// normal objective that precedes them. For example, [A, B(or), C(or)] gives C: orText=" Or
		// C", then B: orText=" Or B Or C", then A is shown as "A Or B Or C". An "or" objective
		// with no normal objective before it is not shown.
		for (int i = objectives.Size - 1; i >= 0; i--)
		{
			PipboyObject objective = objectives.GetElement<PipboyObject>(i);
			string objectiveText = (string)objective.GetPrimitiveMember<string>("text");
			if ((bool)objective.GetPrimitiveMember<bool>("or"))
			{
				// The new text is placed in front of the text already collected, so the joined
				// alternatives read in data order.
				orText = string.Format(" {0} {1}{2}", ManagerSingleton<FontConfigManager>.Instance.GetText("$Companion_QuestObjectiveOr"), objectiveText, orText);
				continue;
			}
			using (Scaleform.Value scaleformObjective = CreateObject("Quest::ObjectiveEntry"))
			{
				// Resetting orText attaches the collected alternatives only to the nearest normal
				// objective before them.
				if (!string.IsNullOrEmpty(orText))
				{
					objectiveText += orText;
					orText = null;
				}
				PipboyMenuBase.CopyMemberBool(objective, "enabled", scaleformObjective, "enabled");
				PipboyMenuBase.CopyMemberBool(objective, "completed", scaleformObjective, "completed");
				bool failed = (bool)objective.GetPrimitiveMember<bool>("failed");
				scaleformObjective.SetMember("failed", failed);
				if (failed)
				{
					// The prefix is the localized failed text in upper case, followed by ": " and
					// the objective text, including any appended "or" text.
					objectiveText = string.Format("{0}: {1}", ManagerSingleton<FontConfigManager>.Instance.GetText("$Companion_QuestObjectiveFailed").ToUpper(), objectiveText);
				}
				scaleformObjective.SetMember("text", objectiveText);
				// Only objectives of MISC_QUEST_TYPE quests carry their own active, formID,
				// instance and type.
				if (questType == MISC_QUEST_TYPE)
				{
					PipboyMenuBase.CopyMemberBool(objective, "active", scaleformObjective, "active");
					PipboyMenuBase.CopyMemberUint(objective, "formid", scaleformObjective, "formID");
					PipboyMenuBase.CopyMemberUint(objective, "instance", scaleformObjective, "instance");
					scaleformObjective.SetMember("type", MISC_QUEST_TYPE);
				}
				// questtargetid is optional. When present, it is sent to Scaleform as a double.
				PipboyPrimitiveValue<long> questTargetId = objective.GetPrimitiveMember<long>("questtargetid", tolerateAbsentValue: true);
				if (questTargetId != null)
				{
					scaleformObjective.SetMember("questTargetID", (double)(long)questTargetId);
				}
				// Because the loop runs backward, objectives end up in the array in reverse data
				// order.
				scaleformObjectiveArray.PushBack(scaleformObjective);
			}
		}
		scaleformQuestMenu.Invoke("onObjectivesReady", new object[0]);
	}

	/// <summary>
	/// Does nothing while CanSendNetworkRequest is false. Otherwise it sends formID, instance and
	/// type as ints, then reports a SwrveManager event with the player level.
	/// </summary>
	public void ToggleQuestActive(Scaleform.Value selectedQuest)
	{
		if (CanSendNetworkRequest)
		{
			using (Scaleform.Value scaleformQuestId = selectedQuest.GetMember("formID", "Quest::QuestId"))
			{
				using (Scaleform.Value scaleformInstanceId = selectedQuest.GetMember("instance", "Quest::InstanceId"))
				{
					using (Scaleform.Value scaleformQuestType = selectedQuest.GetMember("type", "Quest::QuestType"))
					{
						PipboyMenuBase.SendNetworkRequest(PipboyMenuBase.eRequest.ToggleQuestActive, null, (int)(double)scaleformQuestId, (int)(double)scaleformInstanceId, (int)(double)scaleformQuestType);
					}
				}
			}
			ManagerSingleton<SwrveManager>.Instance.SendToggleQuestActiveStatusEvent(PipboyPlayerInfoMenu.GetPlayerLevel());
		}
	}

	protected internal PipboyQuestMenu(UIntPtr dummy)
		: base(dummy)
	{
	}

	/// <summary>
	/// args holds three GC handles: the objective array, the selected quest entry and the menu
	/// object, in that order. The method returns -1.
	/// </summary>
	public static unsafe long NativeQuestSelection(long instance, long* args)
	{
		((PipboyQuestMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnQuestSelection((Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*args), (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(args[1]), (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(args[2]));
		return -1L;
	}

	public static unsafe long NativeToggleQuestActive(long instance, long* args)
	{
		((PipboyQuestMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ToggleQuestActive((Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
		return -1L;
	}

	public static unsafe long NativeUpdateData(long instance, long* args)
	{
		// The eUpdateMask result is wrapped in a new GC handle, which is returned to the native
		// caller.
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyQuestMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
	}
}
