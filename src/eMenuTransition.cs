/*
 * Holds a static registry that links each FlowState to one or more menu entries, each made of a
 * menu name, a transition type, a persistence setting, a factory for per-menu context and a
 * predicate over the MenuManager. The static constructor creates every entry once, and the private
 * constructor adds each new instance to a shared dictionary keyed by its FlowState, so
 * TryGetByFlowState returns a state's entries in creation order. Popup entries supply a factory
 * that builds a PopupMenuContext from a title, a description and button strings, plus a callback
 * that maps the pressed button's index to a FlowTrigger to fire. Entries are never removed; the
 * table is filled once, when the type is first touched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class eMenuTransition
{
	/// <summary>
	/// Title and description strings for the popup shown in the ConnectionFailedSmartGlass state.
	/// </summary>
	private const string SMARTGLASS_CONNECTION_ERROR_TITLE = "$Companion_SmartGlassConnectionErrorTitle";
	private const string SMARTGLASS_CONNECTION_ERROR_DESC = "$Companion_SmartGlassConnectionErrorDescription";
	/// <summary>
	/// These indices must match the positions in SMARTGLASS_CONNECTION_ERROR_BUTTONS: index 0 is
	/// "$BACK" and index 1 is the troubleshoot entry. The callback's switch relies on that order.
	/// </summary>
	private const int SMARTGLASS_CONNECTION_ERROR_BUTTON_BACK = 0;
	private const int SMARTGLASS_CONNECTION_ERROR_BUTTON_TROUBLESHOOT = 1;
	private static readonly string[] SMARTGLASS_CONNECTION_ERROR_BUTTONS = new string[]
	{
		"$BACK",
		"$Companion_SmartGlasstroubleshoot",
	};
	/// <summary>
	/// Opened by the troubleshoot button through Application.OpenURL. No trigger is fired then, so
	/// the flow state does not change.
	/// </summary>
	private static readonly string SMARTGLASS_TROUBLESHOOT_URL = "http://www.xbox.com/en-US/smartglass/ConnectionFAQ.html";
	
	private const string WARN_WIFI_NOT_ENABLED_TITLE = "$Companion_WarnWIFINotEnabledTitle";
	private const string WARN_WIFI_NOT_ENABLED_DESCRIPTION = "$Companion_WarnWIFINotEnabledDescription";
	/// <summary>
	/// The button array and the triggers array below are parallel: the button at index i fires the
	/// trigger at index i. Here the single "$BACK" button at index 0 fires FlowTrigger.BackButton.
	/// </summary>
	private static readonly string[] WARN_WIFI_NOT_ENABLED_BUTTONS = new string[]
	{
		"$BACK",
	};
	private static readonly FlowTrigger[] WARN_WIFI_NOT_ENABLED_TRIGGERS = new FlowTrigger[]
	{
		FlowTrigger.BackButton,
	};
	
	private const string VERSION_MISMATCH_TITLE = "$Companion_VersionMismatchTitle";
	private const string VERSION_MISMATCH_DESCRIPTION = "$Companion_VersionMismatchDescription";
	/// <summary>
	/// Paired by index with VERSION_MISMATCH_TRIGGERS: "$ABORT" (0) fires BackButton and
	/// "$CONTINUE" (1) fires VersionMismatchAck. Reordering one array without the other swaps what
	/// the buttons do.
	/// </summary>
	private static readonly string[] VERSION_MISMATCH_BUTTONS = new string[]
	{
		"$ABORT",
		"$CONTINUE",
	};
	private static readonly FlowTrigger[] VERSION_MISMATCH_TRIGGERS = new FlowTrigger[]
	{
		FlowTrigger.BackButton,
		FlowTrigger.VersionMismatchAck,
	};

	private const string EXIT_APP_TITLE = "$Companion_ExitAppTitle";
	private const string EXIT_APP_DESCRIPTION = "$Companion_ExitAppDescription";
	/// <summary>
	/// Shared by all four exit-confirmation popups. "$NO" (0) fires BackButton and "$YES" (1) fires
	/// AppExit through EXIT_APP_TRIGGERS.
	/// </summary>
	private static readonly string[] EXIT_APP_BUTTONS = new string[]
	{
		"$NO",
		"$YES",
	};
	private static readonly FlowTrigger[] EXIT_APP_TRIGGERS = new FlowTrigger[]
	{
		FlowTrigger.BackButton,
		FlowTrigger.AppExit,
	};

	private const string PIPBOY_DATA_ERROR_TITLE = "$Companion_PipboyDataErrorTitle";
	private const string PIPBOY_DATA_ERROR_DESCRIPTION = "$Companion_PipboyDataErrorDescription";
	/// <summary>
	/// The single button at index 0 pairs with DisconnectAck in PIPBOY_DATA_ERROR_TRIGGERS.
	/// </summary>
	private static readonly string[] PIPBOY_DATA_ERROR_BUTTONS = new string[]
	{
		"$Companion_Disconnect",
	};
	private static readonly FlowTrigger[] PIPBOY_DATA_ERROR_TRIGGERS = new FlowTrigger[]
	{
		FlowTrigger.DisconnectAck,
	};

	private static readonly string NO_OFFLINE_DATA_TITLE = "$Companion_NoOfflineData";
	/// <summary>
	/// Its one button at index 0 fires BackButton from NO_OFFLINE_DATA_TRIGGERS.
	/// </summary>
	private static readonly string[] NO_OFFLINE_DATA_BUTTONS = new string[] { "$BACK" };
	private static readonly FlowTrigger[] NO_OFFLINE_DATA_TRIGGERS = new FlowTrigger[]
	{
		FlowTrigger.BackButton,
	};

	/// <summary>
	/// Maps each FlowState to every entry created for it. Static field initializers run before the
	/// static constructor body, so this dictionary already exists when the constructor calls below
	/// register themselves in it.
	/// </summary>
	private static Dictionary<FlowState, List<eMenuTransition>> _allByFlowState = new Dictionary<FlowState, List<eMenuTransition>>();

	/// <summary>
	/// Each field holds one entry assigned in the static constructor; lookups by state go through
	/// _allByFlowState instead.
	/// </summary>
	private static eMenuTransition BootSequence;
	private static eMenuTransition ModeSelection;
	private static eMenuTransition DockingInstruction;
	private static eMenuTransition DisplayAdjustment;
	private static eMenuTransition DisplayAdjustmentSubMenu;
	private static eMenuTransition DisplayAdjustmentComplete;
	private static eMenuTransition SelectPlatform;
	private static eMenuTransition OfflineTransition;
	private static eMenuTransition Discovery;
	private static eMenuTransition IPList;
	private static eMenuTransition AttemptConnection;
	private static eMenuTransition Authenticate;
	private static eMenuTransition ConnectionFailed;
	private static eMenuTransition WarnWIFINotEnabled;
	private static eMenuTransition ConnectionSuccessful;
	private static eMenuTransition ConnectionFailedSmartGlass;
	private static eMenuTransition ConnectionRejected;
	private static eMenuTransition WarnVersionMismatch;
	private static eMenuTransition NoGameLoaded;
	private static eMenuTransition NoPipboyFound;
	private static eMenuTransition PipoyMenu;
	private static eMenuTransition ExitAppPopup;
	private static eMenuTransition DisplayModeExitAppPopup;
	private static eMenuTransition ConnectionExitAppPopup;
	private static eMenuTransition LastConnectionFailedExitAppConfirm;
	private static eMenuTransition PipboyDataErrorPopup;
	private static eMenuTransition HandleLastConnectionFailed;
	private static eMenuTransition WarnOfflineDataNotAvailable;
	private static eMenuTransition MinigameRedMenace;
	private static eMenuTransition MinigameAtomicCommand;
	private static eMenuTransition MinigameZetaInvaders;
	private static eMenuTransition MinigameGrognak;
	private static eMenuTransition MinigamePipFall;
	private static eMenuTransition MinigameZetaInvadersTutorial;
	private static eMenuTransition MinigameRedMenaceTutorial;
	private static eMenuTransition MinigamePipFallTutorial;
	private static eMenuTransition MinigameAtomicCommandTutorial;
	private static eMenuTransition MinigameGrognakMapTutorial;
	private static eMenuTransition MinigameGrognakWindowTutorial;

	/// <summary>
	/// Returns false for a state with no registered entries, and the out list is then null. When it
	/// returns true, the list holds entries in the order the static constructor created them.
	/// </summary>
	public static bool TryGetByFlowState(FlowState flowState, out List<eMenuTransition> menuTransitions)
	{
		return _allByFlowState.TryGetValue(flowState, out menuTransitions);
	}

	public string MenuName { get; private set; }
	public eMenuTransitionType TransitionType { get; private set; }
	public eMenuPersistence Persistence { get; private set; }
	/// <summary>
	/// The key under which the constructor files this entry in _allByFlowState.
	/// </summary>
	public FlowState FlowState { get; private set; }
	/// <summary>
	/// Builds the context object for the menu from the MenuManager; for popups this is a new
	/// PopupMenuContext on each call.
	/// </summary>
	public Func<MenuManager, object> ContextFactory { get; private set; }
	/// <summary>
	/// A condition over the MenuManager that the entry carries alongside its menu.
	/// </summary>
	public Func<MenuManager, bool> Predicate { get; private set; }

	private eMenuTransition(FlowState flowState, string menuName, eMenuTransitionType transitionType, eMenuPersistence persistence, Func<MenuManager, object> contextFactory = null, Func<MenuManager, bool> predicate = null)
	{
		FlowState = flowState;
		MenuName = menuName;
		TransitionType = transitionType;
		Persistence = persistence;
		// Null arguments are swapped for defaults, so ContextFactory never returns anything but
		// null and Predicate is always true unless one is given, and neither delegate is ever
		// null.
		ContextFactory = contextFactory ?? ((m) => null);
		Predicate = predicate ?? ((m) => true);

		List<eMenuTransition> menuTransitionsForFlowState;
		// The first entry for a state creates its list; later entries for the same state append to
		// it, so one state can hold several menus.
		if(!_allByFlowState.TryGetValue(flowState, out menuTransitionsForFlowState))
		{
			menuTransitionsForFlowState = new List<eMenuTransition>();
			_allByFlowState.Add(flowState, menuTransitionsForFlowState);
		}
		menuTransitionsForFlowState.Add(this);
	}

	static eMenuTransition()
	{
		// Each call registers itself through the private constructor, so the creation order below
		// is the order TryGetByFlowState hands back per state.
		BootSequence = new eMenuTransition(FlowState.BootSequence, "PipboyBootSequence", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);

		ModeSelection = new eMenuTransition(FlowState.SelectDisplayMode, "ModeSelection", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		DockingInstruction = new eMenuTransition(FlowState.DockingInstruction, "Instruction", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		DisplayAdjustment = new eMenuTransition(FlowState.DisplayPlacement, "Adjustment", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		// Second entry for DisplayPlacement: the state yields two entries, "Adjustment" first and
		// then this Popup "AdjustmentScreen".
		DisplayAdjustmentSubMenu = new eMenuTransition(FlowState.DisplayPlacement, "AdjustmentScreen", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		DisplayAdjustmentComplete = new eMenuTransition(FlowState.SetupDisplayModeEnd, "AdjustmentComplete", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		SelectPlatform = new eMenuTransition(FlowState.SelectPlatform, "PlatformSelection", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);

		OfflineTransition = new eMenuTransition(FlowState.Offline, "OfflineTransition", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);

		Discovery = new eMenuTransition(FlowState.Discovery, "Discovery", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		IPList = new eMenuTransition(FlowState.IPList, "IPList", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		// The predicate is false while the MenuManager's current menu is a PipboyBootSequenceMenu
		// and true otherwise.
		AttemptConnection = new eMenuTransition(FlowState.ConnectToTarget, "Connecting", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu, null, mm => !(mm.CurrentMenu is PipboyBootSequenceMenu));
		Authenticate = new eMenuTransition(FlowState.Authenticate, "Authenticate", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		ConnectionFailed = new eMenuTransition(FlowState.ConnectionFailed, "ConnectionFailed", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		// Several entries share the menu name "Popup" and differ only in the context their factory
		// builds.
		WarnWIFINotEnabled = new eMenuTransition(FlowState.WarnWIFINotEnabled, "Popup", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu, (mm) =>
		{
			return new PopupMenu.PopupMenuContext(WARN_WIFI_NOT_ENABLED_TITLE, WARN_WIFI_NOT_ENABLED_DESCRIPTION, WARN_WIFI_NOT_ENABLED_BUTTONS, (i) =>
			{
				// The range check ignores any index outside the triggers array; with one trigger,
				// only index 0 fires anything.
				if(i >= 0 && i < WARN_WIFI_NOT_ENABLED_TRIGGERS.Length)
				{
					WARN_WIFI_NOT_ENABLED_TRIGGERS[i].Fire();
				}
			});
		});
		// Here FlowState names the type, not the instance property, since this is static code; the
		// predicate is false whenever FlowState.IsLastConnectionAttempt is true.
		ConnectionSuccessful = new eMenuTransition(FlowState.ConnectionSuccessful, "ConnectionSuccessful", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu, null, mm => !FlowState.IsLastConnectionAttempt);
		ConnectionFailedSmartGlass = new eMenuTransition(FlowState.ConnectionFailedSmartGlass, "Popup", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu,
			(mm) =>
			{
				return new PopupMenu.PopupMenuContext(SMARTGLASS_CONNECTION_ERROR_TITLE, SMARTGLASS_CONNECTION_ERROR_DESC, SMARTGLASS_CONNECTION_ERROR_BUTTONS,
					(i) =>
					{
						// Index 0 fires BackButton, index 1 opens the troubleshoot page and leaves
						// the state unchanged, and any other index does nothing.
						switch(i)
						{
							case SMARTGLASS_CONNECTION_ERROR_BUTTON_BACK:
								FlowTrigger.BackButton.Fire();
								break;
							case SMARTGLASS_CONNECTION_ERROR_BUTTON_TROUBLESHOOT:
								Application.OpenURL(SMARTGLASS_TROUBLESHOOT_URL);
								break;
							default:
								break;
						}
					});
			});
		ConnectionRejected = new eMenuTransition(FlowState.ConnectionRejected, "ConnectionRejected", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		// Index 0 fires BackButton and index 1 fires VersionMismatchAck; other indices are
		// ignored.
		WarnVersionMismatch = new eMenuTransition(FlowState.WarnVersionMismatch, "Popup", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu, (mm) =>
		{
			return new PopupMenu.PopupMenuContext(VERSION_MISMATCH_TITLE, VERSION_MISMATCH_DESCRIPTION, VERSION_MISMATCH_BUTTONS, (i) =>
			{
				if(i >= 0 && i < VERSION_MISMATCH_TRIGGERS.Length)
				{
					VERSION_MISMATCH_TRIGGERS[i].Fire();
				}
			});
		});
		NoGameLoaded = new eMenuTransition(FlowState.NoCharacterLoaded, "NoGameLoaded", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		NoPipboyFound = new eMenuTransition(FlowState.PipboyNotAvailable, "NoPipboyFound", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);

		PipoyMenu = new eMenuTransition(FlowState.PipboyMain, "Pipboy", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		// As a Popup with DestroyUponLeavingState, this one has a different type and persistence
		// from LastConnectionFailedExitAppConfirm below, which is Normal and
		// DestroyUponOpeningAnotherMenu.
		ExitAppPopup = new eMenuTransition(FlowState.PipboyExitAppConfirm, "Popup", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState, (mm) =>
				{
					return new PopupMenu.PopupMenuContext(EXIT_APP_TITLE, EXIT_APP_DESCRIPTION, EXIT_APP_BUTTONS, (i) =>
						{
							if(i >= 0 && i < EXIT_APP_TRIGGERS.Length)
							{
								EXIT_APP_TRIGGERS[i].Fire();
							}
						});
				});
		// Same title, text, buttons and triggers as ExitAppPopup; only the FlowState key differs.
		DisplayModeExitAppPopup = new eMenuTransition(FlowState.DisplayModeExitAppConfirm, "Popup", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState, (mm) =>
				{
					return new PopupMenu.PopupMenuContext(EXIT_APP_TITLE, EXIT_APP_DESCRIPTION, EXIT_APP_BUTTONS, (i) =>
						{
							if(i >= 0 && i < EXIT_APP_TRIGGERS.Length)
							{
								EXIT_APP_TRIGGERS[i].Fire();
							}
						});
				});
		// Also identical to ExitAppPopup apart from being filed under ConnectionExitAppConfirm.
		ConnectionExitAppPopup = new eMenuTransition(FlowState.ConnectionExitAppConfirm, "Popup", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState, (mm) =>
				{
					return new PopupMenu.PopupMenuContext(EXIT_APP_TITLE, EXIT_APP_DESCRIPTION, EXIT_APP_BUTTONS, (i) =>
						{
							if(i >= 0 && i < EXIT_APP_TRIGGERS.Length)
							{
								EXIT_APP_TRIGGERS[i].Fire();
							}
						});
				});
		LastConnectionFailedExitAppConfirm = new eMenuTransition(FlowState.LastConnectionFailedExitAppConfirm, "Popup", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu, (mm) =>
			{
				return new PopupMenu.PopupMenuContext(EXIT_APP_TITLE, EXIT_APP_DESCRIPTION, EXIT_APP_BUTTONS, (i) =>
				{
					if(i >= 0 && i < EXIT_APP_TRIGGERS.Length)
					{
						EXIT_APP_TRIGGERS[i].Fire();
					}
				});
			});
		// A Popup entry whose callback indexes PIPBOY_DATA_ERROR_TRIGGERS directly, so index 0
		// fires DisconnectAck.
		PipboyDataErrorPopup = new eMenuTransition(FlowState.PipboyDataErrorPrompt, "Popup", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState,
				(mm) =>
				{
					return new PopupMenu.PopupMenuContext(PIPBOY_DATA_ERROR_TITLE, PIPBOY_DATA_ERROR_DESCRIPTION, PIPBOY_DATA_ERROR_BUTTONS,
							(i) =>
					        {
								// Unlike the other popup callbacks, no range check surrounds this
								// lookup.
								PIPBOY_DATA_ERROR_TRIGGERS[i].Fire();
					        });
				});
		HandleLastConnectionFailed = new eMenuTransition(FlowState.HandleLastConnectionFailed, "LastConnectionFailed", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		// Builds its popup from NO_OFFLINE_DATA_TITLE, with string.Empty as the description
		// argument.
		WarnOfflineDataNotAvailable = new eMenuTransition(FlowState.WarnOfflineDataNotAvailable, "Popup", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu,
			(mm) =>
			{
				return new PopupMenu.PopupMenuContext(NO_OFFLINE_DATA_TITLE, string.Empty, NO_OFFLINE_DATA_BUTTONS,
					(i) =>
					{
						// Index 0 fires BackButton; the lookup has no range check.
						NO_OFFLINE_DATA_TRIGGERS[i].Fire();
					});
			});

		// The five games are Normal entries with DestroyUponOpeningAnotherMenu, each keyed to its
		// own FlowState with a menu name equal to the state name.
		MinigameRedMenace = new eMenuTransition(FlowState.MinigameRedMenace, "MinigameRedMenace", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		MinigameAtomicCommand = new eMenuTransition(FlowState.MinigameAtomicCommand, "MinigameAtomicCommand", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		MinigameZetaInvaders = new eMenuTransition(FlowState.MinigameZetaInvaders, "MinigameZetaInvaders", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		MinigameGrognak = new eMenuTransition(FlowState.MinigameGrognak, "MinigameGrognak", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		MinigamePipFall = new eMenuTransition(FlowState.MinigamePipFall, "MinigamePipFall", eMenuTransitionType.Normal, eMenuPersistence.DestroyUponOpeningAnotherMenu);
		// The tutorials are Popup entries with DestroyUponLeavingState, unlike the Normal game
		// entries above; each has its own FlowState.
		MinigameZetaInvadersTutorial = new eMenuTransition(FlowState.MinigameZetaInvadersTutorial, "MinigameZetaInvadersTutorial", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState);
		MinigameRedMenaceTutorial = new eMenuTransition(FlowState.MinigameRedMenaceTutorial, "MinigameRedMenaceTutorial", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState);
		MinigamePipFallTutorial = new eMenuTransition(FlowState.MinigamePipFallTutorial, "MinigamePipFallTutorial", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState);
		MinigameAtomicCommandTutorial = new eMenuTransition(FlowState.MinigameAtomicCommandTutorial, "MinigameAtomicCommandTutorial", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState);
		MinigameGrognakMapTutorial  = new eMenuTransition(FlowState.MinigameGrognakMapTutorial, "MinigameGrognakMapTutorial", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState);
		MinigameGrognakWindowTutorial = new eMenuTransition(FlowState.MinigameGrognakWindowTutorial, "MinigameGrognakWindowTutorial", eMenuTransitionType.Popup, eMenuPersistence.DestroyUponLeavingState);
	}
}
