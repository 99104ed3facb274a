/*
 * Mirrors the game's status flags from the Status root object into cached debug fields and a
 * single UI restriction level. Each Update call recomputes the restriction, raising
 * OnUIRestrictionChanged only when the level differs. It also re-reads the effect colour when its
 * array is dirty. On the call where data first becomes available, it rebuilds the
 * form-Id-to-minigame map. The debug menu page is created lazily on the first Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework.debug;
using GameFramework.debug.control;

public class PipboyStatusManager
{
	const string DATA_EFFECT_COLOR_KEY = "EffectColor";
	const string DATA_MINIGAME_FORM_IDS = "MinigameFormIds";


	private PipboyDataManager _dataManager;
	private ObjectPage _debugPage;
	/// <summary>
	/// Maps form Ids to minigames by their array position.
	/// </summary>
	private Dictionary<long, eMinigame> _minigameFormIdMap = new Dictionary<long, eMinigame>();

	/// <summary>
	/// Starts with an empty handler so it can be invoked without a null check.
	/// </summary>
	public event Action<eUIRestriction> OnUIRestrictionChanged		= restriction => {};

	public PipboyObject StatusObject
	{
		// Fetched on every access and null when the root is not a PipboyObject.
		get { return _dataManager.GetRootObject(PipboyDataManager.eDataGroup.Status, true) as PipboyObject; }
	}

	/// <summary>
	/// Availability as of the previous Update, used to detect the change to available.
	/// </summary>
	private bool _wasDataAvailable	= false;

	[DebugMenuInspect]
	private bool _dataNotAvailable	= false;
	[DebugMenuInspect]
	private bool _playerDead		= false;
	[DebugMenuInspect]
	private bool _inDialog			= false;
	[DebugMenuInspect]
	private bool _menuOpen			= false;
	[DebugMenuInspect]
	private bool _pipboyNotEquipped	= false;
	[DebugMenuInspect]
	private bool _inVats			= false;
	[DebugMenuInspect]
	private bool _inVatsPlayback	= false;
	[DebugMenuInspect]
	private bool _inAnimation		= false;
	[DebugMenuInspect]
	private bool _loading 			= false;
	[DebugMenuInspect]
	private bool _inAutoVanity 		= false;
	[DebugMenuInspect]
	private bool _movementLocked 	= false;
	[DebugMenuInspect]
	private bool _pipboyLocked 		= false;

	[DebugMenuInspect]
	private eUIRestriction _uiRestriction = eUIRestriction.Unavailable;
	public eUIRestriction UIRestriction
	{
		get { return _uiRestriction; }
		private set
		{
			bool changedValue = _uiRestriction != value;
			_uiRestriction = value;
			if (changedValue)
			{
				OnUIRestrictionChanged(value);
			}
		}
	}

	public bool IsDataAvailable
	{
		// GetStatus throws if the DataNotAvailable flag is absent.
		get { return StatusObject != null && !GetStatus(eGameStatus.DataNotAvailable.Key); }
	}

	public PipboyStatusManager(PipboyDataManager dataManager)
	{
		_dataManager = dataManager;
	}

	public void Update()
	{
		// Without a status object, for example once the data is cleared on a disconnect, the
		// restriction becomes Unavailable and its listeners hear of the change.
		if (StatusObject == null)
		{
			UIRestriction = eUIRestriction.Unavailable;
		}
		else
		{
			// The cached flags below are written here but not read elsewhere in this class.
			UIRestriction		= GetRestriction();
			_dataNotAvailable	= GetStatus(eGameStatus.DataNotAvailable.Key);
			_playerDead			= GetStatus(eGameStatus.PlayerDead.Key);
			_inDialog			= GetStatus(eGameStatus.InDialog.Key);
			_menuOpen			= GetStatus(eGameStatus.MenuOpen.Key);
			_pipboyNotEquipped	= GetStatus(eGameStatus.PipboyNotEquipped.Key);
			_inVats				= GetStatus(eGameStatus.InVats.Key);
			_inVatsPlayback		= GetStatus(eGameStatus.InVatsPlayback.Key);
			_inAnimation		= GetStatus(eGameStatus.InAnimation.Key);
			_loading			= GetStatus(eGameStatus.Loading.Key);
			_inAutoVanity		= GetStatus(eGameStatus.InAutoVanity.Key);
			_movementLocked		= GetStatus(eGameStatus.MovementLocked.Key);
			_pipboyLocked		= GetStatus(eGameStatus.PipboyLocked.Key);
			// Throws ExpectedDataMissingException if the EffectColor array is absent.
			UpdatePipboyEffectColor();
		}
		// True only on the transition from unavailable to available, such as a first connection or
		// a reconnect.
		if (!_wasDataAvailable && IsDataAvailable)
		{
			UpdateMinigameFormIds();
		}
		if (_debugPage == null)
		{
			_debugPage = new ObjectPage("Status", this);
			ManagerSingleton<DebugMenu>.Instance.Add(_debugPage);
		}
		_wasDataAvailable = IsDataAvailable; // To run updates once on this frame if data became available from the previous one.
	}

	public eMinigame? GetMinigameIdFromFormId(long formId)
	{
		eMinigame minigameId;
		if (_minigameFormIdMap.TryGetValue(formId, out minigameId))
		{
			return minigameId;
		}
		return null;
	}

	private eUIRestriction GetRestriction()
	{
		// An offline channel forces ReadOnly without consulting any flags.
		if (_dataManager.HasOfflineChannel)
		{
			return eUIRestriction.ReadOnly;
		}
		eUIRestriction ret = eUIRestriction.FullAccess;
		// Starting from FullAccess, keeps the highest restriction among flags that are set. A flag
		// is read only if its level would raise the current result.
		for (int i = 0; i < eGameStatus.All.Count; ++i)
		{
			var gameStatus = eGameStatus.All[i];
			var currentRestriction = gameStatus.Restriction;
			if (currentRestriction > ret && GetStatus(gameStatus.Key))
			{
				ret = currentRestriction;
			}
		}
		return ret;
	}

	private bool GetStatus(string key)
	{
		// Throws ExpectedDataMissingException if the key is missing or is not a bool primitive.
		return StatusObject.GetPrimitiveMember<bool>(key); // PipboyPrimitiveValue<bool> has implicit cast operator to bool.
	}

	private void UpdatePipboyEffectColor()
	{
		var colorArray = StatusObject.GetMember<PipboyArray>(DATA_EFFECT_COLOR_KEY);
		// Gated on the array's dirty flag, so the colour is re-read only while the array is marked
		// changed.
		if (colorArray.IsDirty)
		{
			// Elements 0 to 2 hold red, green and blue as doubles and are narrowed to float. Any
			// further elements are ignored.
			var r = (float)(double)colorArray.GetElement<PipboyPrimitiveValue<double>>(0);
			var g = (float)(double)colorArray.GetElement<PipboyPrimitiveValue<double>>(1);
			var b = (float)(double)colorArray.GetElement<PipboyPrimitiveValue<double>>(2);
			AppSettings.PipboyEffectColor = new UnityEngine.Color(r, g, b);
		}
	}

	private void UpdateMinigameFormIds()
	{
		var minigameArray = StatusObject.GetMember<PipboyArray>(DATA_MINIGAME_FORM_IDS, true);
		// A fresh map replaces the old one, so form Ids from earlier data do not survive.
		_minigameFormIdMap = new Dictionary<long, eMinigame>();
		// Minigame array is optional.
		if (minigameArray != null)
		{
			// Stops at the shorter of the array and eMinigame.Count, mapping element i to minigame
			// i. A repeated form Id keeps the later index.
			for (int i = 0; i < minigameArray.Size && i < (int)eMinigame.Count; i++)
			{
				_minigameFormIdMap[minigameArray.GetElement<PipboyPrimitiveValue<long>>(i).Value] = (eMinigame)i;
			}
		}
	}
}
