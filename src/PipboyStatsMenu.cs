/*
 * Copies the Stats data group into the Scaleform data object. Counts, per-limb conditions and flag
 * fields are set directly as members. The active-effects list is rebuilt as nested arrays. Each
 * effect becomes an ActiveEffectEntry holding an array of its active sub-effects. Effects of
 * UNKNOWN_EFFECT_TYPE, and effects with no active sub-effect, are left out.
 */
using Scaleform;
using System;

public class PipboyStatsMenu : PipboyMenuBase
{
	private const string SCALEFORM_DATA_STIMPAK_COUNT = "StimpakCount";

	private const string SCALEFORM_DATA_RADAWAY_COUNT = "RadawayCount";

	private const string SCALEFORM_DATA_HEAD_CONDITION = "HeadCondition";

	private const string SCALEFORM_DATA_TORSO_CONDITION = "TorsoCondition";

	private const string SCALEFORM_DATA_LEFT_ARM_CONDITION = "LArmCondition";

	private const string SCALEFORM_DATA_RIGHT_ARM_CONDITION = "RArmCondition";

	private const string SCALEFORM_DATA_LEFT_LEG_CONDITION = "LLegCondition";

	private const string SCALEFORM_DATA_RIGHT_LEG_CONDITION = "RLegCondition";

	private const string SCALEFORM_DATA_HEAD_FLAG = "HeadFlags";

	private const string SCALEFORM_DATA_BODY_FLAG = "BodyFlags";

	private const string SCALEFORM_DATA_ACTIVE_EFFECT_ARRAY = "ActiveEffects";

	private const string SCALEFORM_DATA_EFFECT_TEXT = "text";

	private const string SCALEFORM_DATA_EFFECT_TYPE = "type";

	private const string SCALEFORM_DATA_EFFECT_VALUE = "value";

	private const string SCALEFORM_DATA_EFFECT_EFFECTS = "effects";

	private const string SCALEFORM_DATA_EFFECT_DURATION = "duration";

	private const string SCALEFORM_DATA_EFFECT_SHOW_AS_PERCENT = "showAsPercent";

	private const string SCALEFORM_DATA_EFFECT_USE_CUSTOM_DESC = "usesCustomDesc";

	private const string SOURCE_DATA_STIMPAK_COUNT = "stimpakcount";

	private const string SOURCE_DATA_RADAWAY_COUNT = "radawaycount";

	private const string SOURCE_DATA_HEAD_CONDITION = "headcondition";

	private const string SOURCE_DATA_TORSO_CONDITION = "torsocondition";

	private const string SOURCE_DATA_LEFT_ARM_CONDITION = "larmcondition";

	private const string SOURCE_DATA_RIGHT_ARM_CONDITION = "rarmcondition";

	private const string SOURCE_DATA_LEFT_LEG_CONDITION = "llegcondition";

	private const string SOURCE_DATA_RIGHT_LEG_CONDITION = "rlegcondition";

	private const string SOURCE_DATA_HEAD_FLAG = "headflags";

	private const string SOURCE_DATA_BODY_FLAG = "bodyflags";

	private const string SOURCE_DATA_ACTIVE_EFFECT_ARRAY = "activeeffects";

	private const string SOURCE_DATA_EFFECT_SOURCE = "source";

	private const string SOURCE_DATA_EFFECT_ENTRY_NAME = "name";

	private const string SOURCE_DATA_EFFECT_TYPE = "type";

	private const string SOURCE_DATA_EFFECT_VALUE = "value";

	private const string SOURCE_DATA_EFFECT_EFFECTS = "effects";

	private const string SOURCE_DATA_EFFECT_IS_ACTIVE = "isactive";

	private const string SOURCE_DATA_EFFECT_CUSTOM_DESC = "customdesc";

	private const string SOURCE_DATA_EFFECT_SHOW_PERCENT = "showaspercent";

	private const string SOURCE_DATA_EFFECT_DURATION = "duration";

	/// <summary>
	/// An effect whose type equals this value is skipped when the active-effects list is built.
	/// </summary>
	private const uint UNKNOWN_EFFECT_TYPE = 54u;

	public PipboyStatsMenu(Scaleform.Value DataObject, Scaleform.Value MenuObject, Scaleform.Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback)
		: base(DataObject, MenuObject, movie, invalidateCallback)
	{
	}

	public override eUpdateMask UpdateData(eUpdateMask forcedUpdate)
	{
		// The Stats root is a single object, not an array like the other groups.
		PipboyObject rootObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Stats);
		// These top-level members are overwritten on every call, with no clearing step.
		PipboyMenuBase.CopyMemberInt(rootObject, "stimpakcount", base.ScaleformDataObject, "StimpakCount");
		PipboyMenuBase.CopyMemberInt(rootObject, "radawaycount", base.ScaleformDataObject, "RadawayCount");
		PipboyMenuBase.CopyMemberDouble(rootObject, "headcondition", base.ScaleformDataObject, "HeadCondition");
		PipboyMenuBase.CopyMemberDouble(rootObject, "torsocondition", base.ScaleformDataObject, "TorsoCondition");
		PipboyMenuBase.CopyMemberDouble(rootObject, "larmcondition", base.ScaleformDataObject, "LArmCondition");
		PipboyMenuBase.CopyMemberDouble(rootObject, "rarmcondition", base.ScaleformDataObject, "RArmCondition");
		PipboyMenuBase.CopyMemberDouble(rootObject, "llegcondition", base.ScaleformDataObject, "LLegCondition");
		PipboyMenuBase.CopyMemberDouble(rootObject, "rlegcondition", base.ScaleformDataObject, "RLegCondition");
		PipboyMenuBase.CopyMemberInt(rootObject, "headflags", base.ScaleformDataObject, "HeadFlags");
		PipboyMenuBase.CopyMemberInt(rootObject, "bodyflags", base.ScaleformDataObject, "BodyFlags");
		using (Scaleform.Value scaleformActiveEffects = base.ScaleformDataObject.GetMember("ActiveEffects", "Stats::ActiveEffectArray"))
		{
			// Active effects are cleared and rebuilt on each call.
			scaleformActiveEffects.ClearElements();
			PipboyArray activeEffects = rootObject.GetMember<PipboyArray>("activeeffects");
			for (int i = 0; i < activeEffects.Size; i++)
			{
				// The entry is created before the type check, so skipped effects still allocate
				// one, which the using then disposes.
				using (Scaleform.Value scaleformEffect = CreateObject("Stats::ActiveEffectEntry"))
				{
					PipboyObject effect = activeEffects.GetElement<PipboyObject>(i);
					uint effectType = (uint)(long)effect.GetPrimitiveMember<long>("type");
					// Effects of UNKNOWN_EFFECT_TYPE are skipped. Because continue sits inside the
					// using, the created entry is still disposed.
					if (effectType == UNKNOWN_EFFECT_TYPE)
					{
						continue;
					}
					// The sub-effect array is created only when the first active sub-effect is
					// found. If it stays null, the effect is not pushed. For example, sub-effects
					// [inactive, active] create the array at j=1 with one entry, while an effect
					// whose sub-effects are all inactive produces nothing.
					Scaleform.Value scaleformSubEffects = null;
					PipboyArray subEffects = effect.GetMember<PipboyArray>("effects");
					for (int j = 0; j < subEffects.Size; j++)
					{
						using (Scaleform.Value scaleformSubEffect = CreateObject("Stats::SubEffectEntry"))
						{
							PipboyObject subEffect = subEffects.GetElement<PipboyObject>(j);
							if ((bool)subEffect.GetPrimitiveMember<bool>("isactive"))
							{
								PipboyMenuBase.CopyMemberString(subEffect, "name", scaleformSubEffect, "text");
								PipboyMenuBase.CopyMemberDouble(subEffect, "value", scaleformSubEffect, "value");
								// duration and customdesc may be missing, so allowMissingMember is
								// passed for them. The other members are read without it.
								PipboyMenuBase.CopyMemberDouble(subEffect, "duration", scaleformSubEffect, "duration", allowMissingMember: true);
								PipboyMenuBase.CopyMemberBool(subEffect, "showaspercent", scaleformSubEffect, "showAsPercent");
								PipboyMenuBase.CopyMemberBool(subEffect, "customdesc", scaleformSubEffect, "usesCustomDesc", allowMissingMember: true);
								if (scaleformSubEffects == null)
								{
									scaleformSubEffects = CreateArray("Stats::SubEffectArray");
								}
								scaleformSubEffects.PushBack(scaleformSubEffect);
							}
						}
					}
					if (scaleformSubEffects != null)
					{
						// The effect's source is shown as its text, and its type is copied as an
						// int.
						PipboyMenuBase.CopyMemberString(effect, "source", scaleformEffect, "text");
						PipboyMenuBase.CopyMemberInt(effect, "type", scaleformEffect, "type");
						scaleformEffect.SetMember("effects", scaleformSubEffects);
						scaleformActiveEffects.PushBack(scaleformEffect);
						// scaleformSubEffects is outside a using, so it is disposed here after being
						// attached and pushed. It is only non-null on this path.
						scaleformSubEffects.Dispose();
					}
				}
			}
		}
		// Returns eUpdateMask.Stats whatever forcedUpdate holds.
		return eUpdateMask.Stats;
	}

	protected internal PipboyStatsMenu(UIntPtr dummy)
		: base(dummy)
	{
	}

	public static unsafe long NativeUpdateData(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyStatsMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
	}
}
