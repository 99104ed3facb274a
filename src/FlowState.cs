using System;
using System.Linq;
using System.Collections.Generic;
using Stateless;

/// <summary>
/// Each instance is one state, and its identity is the instance reference. A state holds delegates
/// that Setup and InvokeEntered pass to the machine, so a state does nothing until it is
/// configured.
/// </summary>
public class FlowState
{
	/// <summary>
	/// Created on first construction and added to in construction order, so All starts with
	/// NotStarted and ends with Paused.
	/// </summary>
	private static List<FlowState> _all;

	public string Name { get; private set; }

	/// <summary>
	/// Runs inside the Stateless entry action and receives the transition, so a state can branch on
	/// transition.Trigger, as HandleLastConnectionFailed and SetupDisplayMode do.
	/// </summary>
	private Action<StateMachine<FlowState, FlowTrigger>.Transition> OnEntering;
	/// <summary>
	/// Never registered with Stateless; it runs only when InvokeEntered is called, and IPList is
	/// the only state that sets it.
	/// </summary>
	private Action OnEntered;
	private Action<StateMachine<FlowState, FlowTrigger>.Transition> OnExited;
	/// <summary>
	/// Receives this state's own StateConfiguration and adds its SubstateOf, Permit, Ignore and
	/// guard rules.
	/// </summary>
	private Action<StateMachine<FlowState, FlowTrigger>.StateConfiguration> OnSetup;

	/// <summary>
	/// Object initializers in the static constructor replace these no-op defaults, so a state that
	/// sets only some delegates can still be passed to OnEntry and OnExit and invoked without null
	/// checks.
	/// </summary>
	private FlowState()
	{
		OnEntering = transition => { };
		OnEntered = () => { };
		OnExited = transition => { };
		OnSetup = config => { };
		
		if (_all == null)
		{
			_all = new List<FlowState>();
		}
		_all.Add(this);
	}

	/// <summary>
	/// Not added to All, which lists only the real states.
	/// </summary>
	protected internal FlowState(UIntPtr dummy) { }

	/// <summary>
	/// Assignment order matters only for plain field reads. The OnSetup lambdas read fields such as
	/// Master or GetDisplayModeEndDestinationFunc only when Setup runs, so forward references
	/// resolve by then.
	/// </summary>
	static FlowState()
	{
		// This is the state before AppStart. Its exit action, rather than an entry action, does
		// the one-time startup work on the way to BootSequence.
		NotStarted = new FlowState
		{
			Name = "NotStarted",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.AppStart, BootSequence).Ignore(FlowTrigger.AppResume),
			OnExited = transition => {
				// Stops the device screen from dimming or locking while the app runs.
				UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
				// If no SFCamera exists in the scene, SFManager stays null, and
				// ConnectionSuccessful later skips applying the game language.
				Scaleform.SFCamera mainCamera = UnityEngine.Object.FindObjectOfType(typeof(Scaleform.SFCamera)) as Scaleform.SFCamera;
				if (mainCamera != null)
				{
					// Kept in a static field so ConnectionSuccessful can switch the UI to the
					// game's language after connecting.
					SFManager = mainCamera.GetSFManager();
					eLanguage lang = eLanguage.SystemLanguage;
					SFManager.ApplyLanguage(lang.Code);
					ManagerSingleton<FontConfigManager>.Instance.SetLanguage(lang);
				}
			}
		};

		// Pass-through state: its entry immediately fires Proceed into CheckForLastConnection.
		BootSequence = new FlowState
		{
			Name = "BootSequence",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.Proceed, CheckForLastConnection),
			OnEntering = transition => FlowTrigger.Proceed.Fire()
		};

		// When a previous connection exists, the destination comes from
		// GetDisplayModeEndDestinationFunc at fire time. At first boot both Was flags are false,
		// so this resolves to AttemptLastConnection; after a pause that followed an offline
		// session it resolves to Offline.
		CheckForLastConnection = new FlowState
		{
			Name = "CheckForLastConnection",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.HasNoSuccessfulIP, CheckDeviceType).PermitDynamic(FlowTrigger.HasSuccessfulIP, GetDisplayModeEndDestinationFunc),
			OnEntering = transition => { if (AppSettings.HasSuccessfulIP) { FlowTrigger.HasSuccessfulIP.Fire(); } else { FlowTrigger.HasNoSuccessfulIP.Fire(); } }
		};

		// Hardware-supported devices go through a display-mode setup that counts as mandatory. All
		// other devices go straight to SelectPlatform.
		CheckDeviceType = new FlowState
		{
			Name = "CheckDeviceType",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.DeviceSupportedByHardware, SetupDisplayMode).Permit(FlowTrigger.DeviceNotSupportedByHardware, SelectPlatform),
			OnEntering = transition => { if (HardwareDeviceUtil.IsDeviceSupportedByHardware()) { FlowTrigger.DeviceSupportedByHardware.Fire(); } else { FlowTrigger.DeviceNotSupportedByHardware.Fire(); } }
		};

		// Shared entry point for every retry of the stored connection, reached from
		// CheckForLastConnection, HandleLastConnectionFailed's RetryToConnect and
		// PipboyContainer's Reconnect.
		AttemptLastConnection = new FlowState
		{
			Name = "AttemptLastConnection",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.Proceed, AttemptConnection),
			OnEntering = transition => {
				// Setting the flag to true sends later auth failures, cancellations, connection
				// failures and rejections to HandleLastConnectionFailed instead of the IP list.
				ConnectionTarget = RemoteDeviceDescription.LastSuccess;
				IsLastConnectionAttempt = true;
				FlowTrigger.Proceed.Fire();
			}
		};

		// Superstate of the whole handshake. Moves between its substates do not re-run its entry
		// or exit, so the channel is created once per attempt and the target stays set until the
		// flow leaves the hierarchy.
		AttemptConnection = new FlowState
		{
			Name = "AttemptConnection",
			OnSetup = config => config
				.SubstateOf(Master)
				.Permit(FlowTrigger.Proceed, CheckRequireAuth)
				.Ignore(FlowTrigger.ConnectionFailed),
			OnEntering = transition =>
			{
				// The platform has to be set before the channel is created, because
				// CreateNetworkChannel receives the target and the current platform is also used
				// later to filter discovery results.
				ManagerSingleton<NetworkManager>.Instance.Platform = ConnectionTarget.Platform;
				NetworkChannelBase channel = ManagerSingleton<NetworkManager>.Instance.CreateNetworkChannel(ConnectionTarget);
				// Data updates stay suspended until ConnectionSuccessful resumes them on a real
				// network connection.
				channel.SuspendDataUpdates();

				// Ignoring ConnectionFailed here only covers this state; ConnectToTarget's own
				// PermitDynamic takes priority once the flow is there.
				FlowTrigger.Proceed.Fire();
			},
			OnExited = transition =>
			{
				// Runs on every way out of the attempt, including success. A channel left in any
				// state other than Connected is closed, so failed or cancelled attempts leave no
				// channel open.
				if (ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.State != NetworkChannelBase.eState.Connected)
				{
					ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.Disconnect();
				}
				// Because exit actions run before the next state's entry, the target is already
				// null when HandleLastConnectionFailed or Connected is entered. Those states read
				// RemoteDeviceDescription.LastSuccess or the channel instead.
				ConnectionTarget = null;
			}
		};

		// Pass-through check that chooses between Authenticate and ConnectToTarget.
		CheckRequireAuth = new FlowState
		{
			Name = "CheckRequireAuth",
			OnSetup = config => config
				.SubstateOf(AttemptConnection)
				.Permit(FlowTrigger.RemoteDeviceRequiresAuth, Authenticate)
				.Permit(FlowTrigger.RemoteDeviceDoesNotRequireAuth, ConnectToTarget),
			OnEntering = transition =>
			{
				// Authentication is asked for only when the target needs it and no SmartGlass user
				// is signed in yet. A target that needs auth with a signed-in user goes straight
				// to ConnectToTarget.
				if (ConnectionTarget.RequiresAuthentication && !ManagerSingleton<SmartGlassManager>.Instance.UserAuthenticated)
				{
					FlowTrigger.RemoteDeviceRequiresAuth.Fire();
				}
				else
				{
					FlowTrigger.RemoteDeviceDoesNotRequireAuth.Fire();
				}
			}
		};

		// Has no entry action and waits for an outside AuthSuccess, AuthCancelled or AuthFailure.
		// For each of the last two triggers, the pair of guards are exact opposites, so exactly
		// one destination applies and Stateless never sees two passing guards.
		Authenticate = new FlowState
		{
			Name = "Authenticate",
			OnSetup = config => config
				.SubstateOf(AttemptConnection)
				.Permit(FlowTrigger.AuthSuccess, ConnectToTarget)
				.PermitIf(FlowTrigger.AuthCancelled, IPList, () => !IsLastConnectionAttempt)
				.PermitIf(FlowTrigger.AuthCancelled, HandleLastConnectionFailed, () => IsLastConnectionAttempt)
				.PermitIf(FlowTrigger.AuthFailure, IPList, () => !IsLastConnectionAttempt)
				.PermitIf(FlowTrigger.AuthFailure, HandleLastConnectionFailed, () => IsLastConnectionAttempt)
		};

		// Entry starts the channel's connection to ConnectionTarget, and the result arrives later
		// as ConnectionSuccessful, ConnectionFailed or ConnectionRejected. ConnectionLost is
		// ignored while the handshake is pending.
		ConnectToTarget = new FlowState
		{
			Name = "ConnectToTarget",
			OnSetup = config => config
				.SubstateOf(AttemptConnection)
				.Permit(FlowTrigger.ConnectionSuccessful, ConnectionSuccessful)
				.PermitDynamic(FlowTrigger.ConnectionFailed, () =>
				{
					// A retry of the stored connection always lands on the shared recovery screen,
					// whatever the platform.
					if (IsLastConnectionAttempt) { return HandleLastConnectionFailed; }
					// For a manually chosen target, an Xbox One failure goes to the
					// SmartGlass-specific state, which also signs the user out; every other
					// platform goes to ConnectionFailed.
					return IsIPListTargetXbox() ? ConnectionFailedSmartGlass : ConnectionFailed;
				})
				.PermitDynamic(FlowTrigger.ConnectionRejected, () => IsLastConnectionAttempt ? HandleLastConnectionFailed : ConnectionRejected)
				.Ignore(FlowTrigger.ConnectionLost),
			OnEntering = transition => ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.Initialize(ConnectionTarget)
		};

		// Hands the channel to the data layer, then loads data according to the kind of target. It
		// fires Proceed to Connected only once that data is in place.
		ConnectionSuccessful = new FlowState
		{
			Name = "ConnectionSuccessful",
			OnSetup = config => config.SubstateOf(AttemptConnection).Permit(FlowTrigger.Proceed, Connected),
			OnEntering = transition =>
			{
				// Must happen before the offline or demo data is set below and before updates
				// resume, so the data manager already has the current channel.
				ManagerSingleton<PipboyDataManager>.Instance.SetNetworkChannel(ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel);

				// Switches the UI from the system language set at startup to the language the game
				// reports.
				if (SFManager != null)
				{
					eLanguage gameLang = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.GameLang;
					SFManager.ApplyLanguage(gameLang.Code);
					ManagerSingleton<FontConfigManager>.Instance.SetLanguage(gameLang);
				}

				// Demo data is opened with a callback, so the flow stays in this state until the
				// callback sets the data, disposes the stream and fires Proceed.
				if (ConnectionTarget.IsDemoMode)
				{
					OfflineDataManager.OpenDemoModeDataStream(stream => {
						ManagerSingleton<PipboyDataManager>.Instance.SetOfflineData(stream);
						stream.Dispose();
						FlowTrigger.Proceed.Fire();
					});
				}
				else if (ConnectionTarget.IsOffline)
				{
					// Offline data is read synchronously, and the using block closes the stream
					// after Proceed has been fired.
					using (System.IO.Stream stream = OfflineDataManager.OpenOfflineDataStream())
					{
						ManagerSingleton<PipboyDataManager>.Instance.SetOfflineData(stream);
						FlowTrigger.Proceed.Fire();
					}
				}
				else
				{
					// Live connection: resumes the updates suspended in AttemptConnection.
					NetworkChannelBase channel = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel;
					channel.ResumeDataUpdates();

					// Mock channels are neither saved as the last successful connection nor
					// reported to analytics.
					if (!(channel is MockNetworkChannel) && !ConnectionTarget.IsOffline)
					{
						AppSettings.SaveSuccessfulConnection(ConnectionTarget.IP, ConnectionTarget.Platform, ConnectionTarget.RequiresAuthentication);
						ManagerSingleton<SwrveManager>.Instance.SendSuccessfulConnectionEvent(ConnectionTarget.Platform, channel.GameLang, channel.GameVersion);
					}
					// Stored for every live channel, mock ones included.
					AppSettings.LastGameLanguage = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.GameLang;
					FlowTrigger.Proceed.Fire();
				}
			}
		};

		// Substate of AttemptConnection, so ConnectionTarget is still set here. BackButton returns
		// to the device list, which leaves the attempt and runs AttemptConnection's exit.
		ConnectionFailed = new FlowState
		{
			Name = "ConnectionFailed",
			OnSetup = config => config.SubstateOf(AttemptConnection).Permit(FlowTrigger.BackButton, IPList),
			OnEntering = transition => {
				// Offline targets send no failure event. The false argument marks this as a
				// failure rather than a rejection.
				if (!ConnectionTarget.IsOffline)
				{
					ManagerSingleton<SwrveManager>.Instance.SendFailedConnectionEvent(ConnectionTarget.Platform, false);
				}
			}
		};

		// Reached only for Xbox One targets chosen from the list.
		ConnectionFailedSmartGlass = new FlowState
		{
			Name = "ConnectionFailedSmartGlass",
			OnSetup = config => config.SubstateOf(AttemptConnection).Permit(FlowTrigger.BackButton, IPList),
			OnEntering = transition =>
			{
				// Signs the SmartGlass user out, so the next attempt that requires auth goes
				// through Authenticate again.
				ManagerSingleton<SmartGlassManager>.Instance.Logout();
				ManagerSingleton<SwrveManager>.Instance.SendFailedConnectionEvent(ConnectionTarget.Platform, false);
			}
		};

		// Same as ConnectionFailed, except the event's flag is true, which marks a rejection.
		ConnectionRejected = new FlowState
		{
			Name = "ConnectionRejected",
			OnSetup = config => config.SubstateOf(AttemptConnection).Permit(FlowTrigger.BackButton, IPList),
			OnEntering = transition => {
				if (!ConnectionTarget.IsOffline)
				{
					ManagerSingleton<SwrveManager>.Instance.SendFailedConnectionEvent(ConnectionTarget.Platform, true);
				}
			}
		};

		// Recovery hub for a lost or failed stored connection, offering a different connection,
		// offline mode, a retry, or exit through BackButton. Late ConnectionFailed or
		// ConnectionLost triggers are ignored here.
		HandleLastConnectionFailed = new FlowState
		{
			Name = "HandleLastConnectionFailed",
			OnSetup = config => config.SubstateOf(Master)
				.Permit(FlowTrigger.ChangeConnection, SelectPlatform)
				.Permit(FlowTrigger.GoOffline, Offline)
				.Permit(FlowTrigger.RetryToConnect, AttemptLastConnection)
				.Permit(FlowTrigger.BackButton, LastConnectionFailedExitAppConfirm)
				.Ignore(FlowTrigger.ConnectionFailed)
				.Ignore(FlowTrigger.ConnectionLost),
			OnEntering = transition =>
			{
				// Uses LastSuccess because ConnectionTarget was cleared when AttemptConnection
				// exited.
				if (!RemoteDeviceDescription.LastSuccess.IsOffline)
				{
					// Only connection failures and rejections are reported here. Arrivals through
					// ConnectionLost, auth triggers, BackButton or DisconnectAck send nothing from
					// this state.
					if ((transition.Trigger == FlowTrigger.ConnectionFailed || transition.Trigger == FlowTrigger.ConnectionRejected))
					{						
						ManagerSingleton<SwrveManager>.Instance.SendFailedConnectionEvent(RemoteDeviceDescription.LastSuccess.Platform, transition.Trigger == FlowTrigger.ConnectionRejected);
					}
				}
			}
		};

		// Both exit prompts below follow the same pattern: a confirm state whose AppExit leads to
		// a state that quits on entry, and whose BackButton returns to the previous screen.
		LastConnectionFailedExitAppConfirm = new FlowState
		{
			Name = "LastConnectionFailedExitAppConfirm",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.AppExit, LastConnectionFailedExitApp).Permit(FlowTrigger.BackButton, HandleLastConnectionFailed)
		};
		// Has no outgoing transitions; its entry calls Application.Quit.
		LastConnectionFailedExitApp = new FlowState
		{
			Name = "LastConnectionFailedExitApp",
			OnSetup = config => config.SubstateOf(Master),
			OnEntering = transition => UnityEngine.Application.Quit()
		};

		// Parent of every minigame and tutorial state, so ExitMinigame works from any of them.
		// Entering a minigame from PipboyContainer leaves Connected, whose exit disconnects and
		// records the Was flags, and the dynamic destination then reconnects the same kind of
		// session.
		MasterMinigame = new FlowState
		{
			Name = "MasterMinigame",
			OnSetup = config => config.SubstateOf(Master).Ignore(FlowTrigger.ConnectionLost).PermitDynamic(FlowTrigger.ExitMinigame, GetDisplayModeEndDestinationFunc),
		};

		// Each game is paired with a tutorial overlay state; Show moves into the tutorial and
		// HideMinigameTutorialOverlay moves back to the game.
		MinigameRedMenace = new FlowState
		{
			Name = "MinigameRedMenace",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.ShowRedMenaceTutorialOverlay, MinigameRedMenaceTutorial)
		};
		MinigameRedMenaceTutorial = new FlowState
		{
			Name = "MinigameRedMenaceTutorial",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.HideMinigameTutorialOverlay, MinigameRedMenace)
		};

		MinigameZetaInvaders = new FlowState
		{
			Name = "MinigameZetaInvaders",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.ShowZetaInvadersTutorialOverlay, MinigameZetaInvadersTutorial)
		};
		MinigameZetaInvadersTutorial = new FlowState
		{
			Name = "MinigameZetaInvadersTutorial",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.HideMinigameTutorialOverlay, MinigameZetaInvaders)
		};

		MinigameGrognak = new FlowState
		{
			Name = "MinigameGrognak",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.ShowGrognakMapTutorialOverlay, MinigameGrognakMapTutorial).Permit(FlowTrigger.ShowGrognakWindowTutorialOverlay, MinigameGrognakWindowTutorial)
		};
		// Grognak has two separate tutorials, and both return to MinigameGrognak.
		MinigameGrognakMapTutorial = new FlowState
		{
			Name = "MinigameGrognakMapTutorial",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.HideMinigameTutorialOverlay, MinigameGrognak)
		};
		MinigameGrognakWindowTutorial = new FlowState
		{
			Name = "MinigameGrognakWindowTutorial",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.HideMinigameTutorialOverlay, MinigameGrognak)
		};

		MinigamePipFall = new FlowState
		{
			Name = "MinigamePipFall",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.ShowPipFallTutorialOverlay, MinigamePipFallTutorial)
		};
		MinigamePipFallTutorial = new FlowState
		{
			Name = "MinigamePipFallTutorial",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.HideMinigameTutorialOverlay, MinigamePipFall)
		};

		MinigameAtomicCommand = new FlowState
		{
			Name = "MinigameAtomicCommand",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.ShowAtomicCommandTutorialOverlay, MinigameAtomicCommandTutorial)
		};
		MinigameAtomicCommandTutorial = new FlowState
		{
			Name = "MinigameAtomicCommandTutorial",
			OnSetup = config => config.SubstateOf(MasterMinigame).Permit(FlowTrigger.HideMinigameTutorialOverlay, MinigameAtomicCommand)
		};


		//Offline flow

		Offline = new FlowState
		{
			Name = "Offline",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.Proceed, CheckForOfflineData),
			OnEntering = transition => FlowTrigger.Proceed.Fire()
		};

		// Offline's entry fires Proceed straight into this substate, which branches on whether
		// stored offline data exists.
		CheckForOfflineData = new FlowState
		{
			Name = "CheckForOfflineData",
			OnSetup = config => config.SubstateOf(Offline)
				.Permit(FlowTrigger.OfflineDataAvailable, SetupOfflineConnection)
				.Permit(FlowTrigger.OfflineDataNotAvailable, WarnOfflineDataNotAvailable),
			OnEntering = transition => { if (OfflineDataManager.IsDataAvailable) { FlowTrigger.OfflineDataAvailable.Fire(); } else { FlowTrigger.OfflineDataNotAvailable.Fire(); } }
		};

		// Going from here to AttemptConnection leaves the Offline superstate, and the offline
		// target is then connected through the same path as a live device.
		SetupOfflineConnection = new FlowState
		{
			Name = "SetupOfflineConnection",
			OnSetup = config => config.SubstateOf(Offline).Permit(FlowTrigger.Proceed, AttemptConnection),
			OnEntering = transition => {
				// Builds the offline target for the platform recorded with the stored data, and
				// clears the last-attempt flag so failures are handled as a manual choice.
				ConnectionTarget = RemoteDeviceDescription.CreateOffline(OfflineDataManager.OfflineDataPlatform);
				IsLastConnectionAttempt = false;
				ManagerSingleton<SwrveManager>.Instance.SendOfflineModeSelectedEvent();
				FlowTrigger.Proceed.Fire();
			}
		};

		// Waits for BackButton, which returns to the recovery hub.
		WarnOfflineDataNotAvailable = new FlowState
		{
			Name = "WarnOfflineDataNotAvailable",
			OnSetup = config => config.SubstateOf(Offline).Permit(FlowTrigger.BackButton, HandleLastConnectionFailed)
		};

		// These flags are set only in Connected's exit. Until a session has ended,
		// GetDisplayModeEndDestinationFunc skips them and decides by HasSuccessfulIP.
		WasInOfflineMode = false;
		WasInDemoMode = false;
		LastConnectionTime = 0;

		//Connected flow

		Connected = new FlowState
		{
			Name = "Connected",
			OnSetup = config => config.SubstateOf(Master)
				.Permit(FlowTrigger.Proceed, CheckVersion)
				.Permit(FlowTrigger.ConnectionLost, HandleLastConnectionFailed)
				.Permit(FlowTrigger.AppSuspend, Paused)
				.Ignore(FlowTrigger.FullSyncReceived),
			OnEntering = transition => {
				// Start time in Unity's Time.time seconds, used to report session length when
				// Connected exits.
				LastConnectionTime = UnityEngine.Time.time;
				// Saving is turned on for the length of the session and turned off again on exit
				// or in PipboyDataErrorPrompt.
				ManagerSingleton<PipboyDataManager>.Instance.OfflineDataSavingEnabled = true;
				FlowTrigger.Proceed.Fire();
			},
			OnExited = transition => {
				// Connected's exit runs only when leaving the whole Connected hierarchy, for
				// example on ConnectionLost, AppSuspend, a minigame, ChangeConnection or
				// ChangeDisplayMode, and not between its substates.
				ManagerSingleton<PipboyDataManager>.Instance.SaveOfflineData(true);
				ManagerSingleton<PipboyDataManager>.Instance.OfflineDataSavingEnabled = false;
				ManagerSingleton<PipboyDataManager>.Instance.SaveHolotapeGameUnlocks();
				// Records the session kind before the channel is disconnected, for
				// GetDisplayModeEndDestinationFunc to use later.
				WasInOfflineMode = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline;
				WasInDemoMode = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsDemo;

				if (!ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline)
				{
					// The duration is time now minus the start time, so a session entered at 10.0
					// s and left at 70.5 s reports 60.5 s, along with the trigger that ended it.
					ManagerSingleton<SwrveManager>.Instance.SendDisconnectionEvent(
						   ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.CurrentPlaform,
						   UnityEngine.Time.time - LastConnectionTime,
						   transition.Trigger);
				}

				// Disconnecting here means any path out of Connected, including Paused, needs a
				// new connection attempt to return.
				ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.Disconnect();
			}
		};

		// Pass-through version check that chooses between WarnVersionMismatch and WaitForFullSync.
		CheckVersion = new FlowState
		{
			Name = "Connected_CheckVersion",
			OnSetup = config => config.SubstateOf(Connected)
				.Permit(FlowTrigger.VersionMatch, WaitForFullSync)
				.Permit(FlowTrigger.VersionMismatch, WarnVersionMismatch),
			OnEntering = transition => {
				// The game's version is compared with the highest version the app supports for
				// that platform.
				Version gameVersion = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.GameVersion;
				Version supportedVersion = ManagerSingleton<NetworkManager>.Instance.GetSupportedVersion(ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.CurrentPlaform);
				// System.Version compares component by component, so 1.10 counts as newer than
				// 1.9.
				bool showWarning = gameVersion > supportedVersion;
				// The stored string is overwritten every time. With supported 1.2, game 1.3 and
				// stored "1.2", the warning shows once and "1.3" is saved; the next 1.3 connection
				// skips it.
				showWarning &= AppSettings.LastGameVersion != gameVersion.ToString();//show warning only once per version
				AppSettings.LastGameVersion = gameVersion.ToString();
				if (showWarning)
				{
					FlowTrigger.VersionMismatch.Fire();
				}
				else
				{
					FlowTrigger.VersionMatch.Fire();
				}
			}
		};
		// Acknowledging goes directly to PipboyContainer, and BackButton ends the session through
		// the recovery hub.
		WarnVersionMismatch = new FlowState
		{
			Name = "Connected_WarnVersionMismatch",
			OnSetup = config => config.SubstateOf(Connected).Permit(FlowTrigger.VersionMismatchAck, PipboyContainer).Permit(FlowTrigger.BackButton, HandleLastConnectionFailed)
		};

		// Maps a UI restriction to a trigger. FullAccess and ReadOnly both count as available, and
		// any other value fires nothing. It is one shared delegate instance, so the same reference
		// can be subscribed in PipboyContainer's entry and removed in its exit.
		statusCheck = new Action<eUIRestriction>(restriction => {
			switch (restriction) {
			case eUIRestriction.Unavailable:
				FlowTrigger.DataUnavailable.Fire();
				break;
			case eUIRestriction.PipboyNotEquiped:
				FlowTrigger.PipboyUnavailable.Fire();
				break;
			case eUIRestriction.FullAccess:
			case eUIRestriction.ReadOnly:
				FlowTrigger.PipboyAvailable.Fire();
				break;
			default:
				break;
			}
		});

		// Waits for an outside FullSyncReceived unless the sync is already done. Offline channels
		// skip the wait.
		WaitForFullSync = new FlowState
		{
			Name = "Connected_WaitForFullSync",
			OnSetup = config => config.SubstateOf(Connected).Permit(FlowTrigger.FullSyncReceived, PipboyContainer),
			OnEntering = transition =>
			{
				NetworkChannelBase currentNetworkChannel = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel;
				// If neither holds, the state stays until a later FullSyncReceived; Connected
				// ignores that trigger in its other substates.
				if (currentNetworkChannel.FullSyncReceived || currentNetworkChannel.IsOffline)
				{
					FlowTrigger.FullSyncReceived.Fire();
				}
			}
		};
		// Main in-session hub. Its substates are picked from the data status, and it also permits
		// exits to minigames, display setup, a new connection, or an exit prompt. Reconnect is
		// allowed only while the current channel is offline.
		PipboyContainer = new FlowState
		{
			Name = "Connected_PipboyContainer",
			OnSetup = config => config.SubstateOf(Connected)
				.Permit(FlowTrigger.DataUnavailable, NoCharacterLoaded)
				.Permit(FlowTrigger.PipboyUnavailable, PipboyNotAvailable)
				.Permit(FlowTrigger.PipboyAvailable, PipboyMain)
				.PermitIf(FlowTrigger.Reconnect, AttemptLastConnection, () => ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline)
				.Permit(FlowTrigger.BackButton, PipboyExitAppConfirm)
				.Permit(FlowTrigger.PipboyDataError, PipboyDataErrorPrompt)
				.Permit(FlowTrigger.ChangeConnection, SelectPlatform)
				.Permit(FlowTrigger.ChangeDisplayMode, SetupDisplayMode)
				.Permit(FlowTrigger.MinigameAtomicCommandSelected, MinigameAtomicCommand)
				.Permit(FlowTrigger.MinigameGrognakSelected, MinigameGrognak)
				.Permit(FlowTrigger.MinigamePipFallSelected, MinigamePipFall)
				.Permit(FlowTrigger.MinigameRedMenaceSelected, MinigameRedMenace)
				.Permit(FlowTrigger.MinigameZetaInvadersSelected, MinigameZetaInvaders),
			OnEntering = transition => { 
				// Subscribing first means later status changes move the flow between
				// NoCharacterLoaded, PipboyNotAvailable and PipboyMain.
				ManagerSingleton<PipboyDataManager>.Instance.Status.OnUIRestrictionChanged += statusCheck;
				// Also evaluates the current status right away, so a substate is chosen without
				// waiting for a change.
				statusCheck(ManagerSingleton<PipboyDataManager>.Instance.Status.UIRestriction);
			},
			OnExited = transition => { 
				// Unsubscribing keeps status changes from firing Pipboy triggers after the
				// container has been left.
				ManagerSingleton<PipboyDataManager>.Instance.Status.OnUIRestrictionChanged -= statusCheck;
				ManagerSingleton<AudioManager>.Instance.GetPerksSource().mute = false;
			},
		};
		// This and the next two states are leaf screens with no rules of their own; every
		// transition they accept comes from PipboyContainer, Connected or Master.
		NoCharacterLoaded = new FlowState
		{
			Name = "Connected_PipboyContainer_NoCharacterLoaded",
			OnSetup = config => config.SubstateOf(PipboyContainer)
		};
		PipboyNotAvailable = new FlowState
		{
			Name = "Connected_PipboyContainer_PipboyNotAvailable",
			OnSetup = config => config.SubstateOf(PipboyContainer)
		};
		PipboyMain = new FlowState
		{
			Name = "Connected_PipboyContainer_PipboyMain",
			OnSetup = config => config.SubstateOf(PipboyContainer)
		};

		// A substate of Connected, so confirming or quitting does not run Connected's exit, while
		// leaving PipboyContainer to get here does unsubscribe statusCheck.
		PipboyExitAppConfirm = new FlowState
		{
			Name = "PipboyExitAppConfirm",
			OnSetup = config => config.SubstateOf(Connected).Permit(FlowTrigger.AppExit, PipboyExitingApp).Permit(FlowTrigger.BackButton, PipboyContainer)
		};
		PipboyExitingApp = new FlowState
		{
			Name = "PipboyExitingApp",
			OnSetup = config => config.SubstateOf(Connected),
			OnEntering = transition => UnityEngine.Application.Quit()
		};

		// Repeated data errors are ignored while the prompt is shown. DisconnectAck leaves
		// Connected for the recovery hub.
		PipboyDataErrorPrompt = new FlowState
		{
			Name = "PipboyDataErrorPrompt",
			OnSetup = config => config.SubstateOf(Connected)
				.Permit(FlowTrigger.DisconnectAck, HandleLastConnectionFailed)
				.Ignore(FlowTrigger.PipboyDataError),
			OnEntering = transition => {
				// Turns saving off before clearing, so the data that caused the error is not
				// stored again as offline data.
				ManagerSingleton<PipboyDataManager>.Instance.OfflineDataSavingEnabled = false;
				OfflineDataManager.ClearOfflineData();
			}
		};




		//initial connection flow

		SelectPlatform = new FlowState
		{
			Name = "SelectPlatform",
			OnSetup = config => config
				.SubstateOf(Master)
				.Permit(FlowTrigger.PlatformSelected, CheckForConnectivity)
				.Permit(FlowTrigger.GoOffline, Offline)
				.Permit(FlowTrigger.DemoModeSelected, SetupDemoMode)
				.Permit(FlowTrigger.BackButton, ConnectionExitAppConfirm)
				.Ignore(FlowTrigger.WIFIScanEnded)
				.Ignore(FlowTrigger.ConnectionLost)
		};

		// Exit prompt for the platform selection screen, in the same pattern as the other exit
		// prompts.
		ConnectionExitAppConfirm = new FlowState
		{
			Name = "ConnectionExitAppConfirm",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.AppExit, ConnectionExitApp).Permit(FlowTrigger.BackButton, SelectPlatform)
		};
		// Quits the app on entry.
		ConnectionExitApp = new FlowState
		{
			Name = "ConnectionExitApp",
			OnSetup = config => config.SubstateOf(Master),
			OnEntering = transition => UnityEngine.Application.Quit()
		};

		// Only reachability over a local network counts. A device reachable only through carrier
		// data goes to WarnWIFINotEnabled.
		CheckForConnectivity = new FlowState
		{
			Name = "CheckForConnectivity",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.WIFIEnabled, Discovery).Permit(FlowTrigger.WIFINotEnabled, WarnWIFINotEnabled),
			OnEntering = transition => {if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork) { FlowTrigger.WIFIEnabled.Fire(); } else { FlowTrigger.WIFINotEnabled.Fire(); } }
		};

		// Waits for BackButton to return to platform selection.
		WarnWIFINotEnabled = new FlowState
		{
			Name = "WarnWIFINotEnabled",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.BackButton, SelectPlatform)
		};

		// Restarts discovery when there is no channel, when it is a VoidDiscoveryChannel, or when
		// the last scan has ended. A running scan for another platform is muted and replaced. A
		// running scan for the same platform is left alone, and its WIFIScanEnded moves the flow
		// to IPList.
		Discovery = new FlowState
		{
			Name = "Discovery",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.WIFIScanEnded, IPList).Permit(FlowTrigger.BackButton, SelectPlatform),
			OnEntering = transition => { DiscoveryChannelBase discoveryChannel = ManagerSingleton<NetworkManager>.Instance.CurrentDiscoveryChannel; if (discoveryChannel == null || (discoveryChannel is VoidDiscoveryChannel) || discoveryChannel.HasWIFIScanEnded) { ManagerSingleton<NetworkManager>.Instance.InitializeDiscoveryChannel(); } else if (discoveryChannel.Platform != ManagerSingleton<NetworkManager>.Instance.Platform) { discoveryChannel.NotifyOnWIFIScanEnded = false; ManagerSingleton<NetworkManager>.Instance.InitializeDiscoveryChannel(); } }
		};

		// The device list screen. RefreshRequested rescans through Discovery, and choosing a
		// device starts an attempt.
		IPList = new FlowState
		{
			Name = "IPList",
			OnSetup = config => config
				.SubstateOf(Master)
				.Permit(FlowTrigger.RefreshRequested, Discovery)
				.Permit(FlowTrigger.BackButton, SelectPlatform)
				.PermitDynamic(FlowTrigger.RemoteDeviceSelected, () => {
					// The chosen device is read from the menu at fire time, so the menu must still
					// be the current one when RemoteDeviceSelected fires.
					MenuBase currentMenu = ManagerSingleton<FlashMenuManager>.Instance.MenuManager.CurrentMenu;
					// If the current menu is not an IPListMenu, ConnectionTarget and the flag keep
					// their earlier values.
					if (currentMenu is IPListMenu)
					{
						IsLastConnectionAttempt = false;
						ConnectionTarget = (currentMenu as IPListMenu).SelectedTarget;
					}
					// Every selection goes to AttemptConnection, whatever the menu check found.
					return AttemptConnection;
				}),
			OnEntered = () => {
				// Runs through InvokeEntered, not Stateless. It stops discovery but still reads
				// the channel's last results below.
				ManagerSingleton<NetworkManager>.Instance.CurrentDiscoveryChannel.Disconnect();
				// Only results whose platform matches the network manager's current platform are
				// offered.
				MenuBase currentMenu = ManagerSingleton<FlashMenuManager>.Instance.MenuManager.CurrentMenu;
				if (currentMenu is IPListMenu)
				{
					(currentMenu as IPListMenu).SetPossibleConnections(ManagerSingleton<NetworkManager>.Instance.CurrentDiscoveryChannel.LastDiscoveryResults.Where(x => x.Platform == ManagerSingleton<NetworkManager>.Instance.Platform));
				}
			}
		};

		// Same flow as SetupOfflineConnection, but with the built-in demo target, which
		// ConnectionSuccessful loads through the asynchronous demo stream.
		SetupDemoMode = new FlowState
		{
			Name = "SetupDemoMode",
			OnSetup = config => config.SubstateOf(Master).Permit(FlowTrigger.Proceed, AttemptConnection),
			OnEntering = transition => {
				ConnectionTarget = RemoteDeviceDescription.CreateDemoMode();
				IsLastConnectionAttempt = false;
				ManagerSingleton<SwrveManager>.Instance.SendDemoModeSelectedEvent();
				FlowTrigger.Proceed.Fire();
			}
		};

		// Recomputed on every entry to SetupDisplayMode; this line only sets the value before any
		// setup has run.
		IsMandatoryDisplayModeSetup = false;
		// Superstate of the display-mode wizard. Its entry runs once per wizard visit, and
		// ConnectionLost is ignored for every step of the wizard.
		SetupDisplayMode = new FlowState {
			Name = "SetupDisplayMode",
			OnSetup = config => config
				.SubstateOf(Master)
				.Permit(FlowTrigger.Proceed, SelectDisplayMode)
				.Ignore(FlowTrigger.ConnectionLost),
			OnEntering = transition => {
				// Setup is mandatory only when it comes from CheckDeviceType's hardware check. A
				// ChangeDisplayMode from PipboyContainer gives false.
				IsMandatoryDisplayModeSetup = transition.Trigger == FlowTrigger.DeviceSupportedByHardware;
				FlowTrigger.Proceed.Fire();
			}
		};

		// Waits for the user to pick fullscreen or hardware; BackButton opens the exit prompt.
		SelectDisplayMode = new FlowState
		{
			Name = "SelectDisplayMode",
			OnSetup = config => config
				.SubstateOf(SetupDisplayMode)
				.Permit(FlowTrigger.DisplayModeIsFullscreen, SetDisplayModeFullscreen)
				.Permit(FlowTrigger.DisplayModeIsHardware, DockingInstruction)
				.Permit(FlowTrigger.BackButton, DisplayModeExitAppConfirm)
		};

		// Exit prompt for the wizard. It stays inside SetupDisplayMode, so going back does not
		// re-run the wizard's entry.
		DisplayModeExitAppConfirm = new FlowState
		{
			Name = "DisplayModeExitAppConfirm",
			OnSetup = config => config
				.SubstateOf(SetupDisplayMode)
				.Permit(FlowTrigger.AppExit, DisplayModeExitApp)
				.Permit(FlowTrigger.BackButton, SelectDisplayMode)
		};
		DisplayModeExitApp = new FlowState
		{
			Name = "SelectDisplayModeExitApp",
			OnSetup = config => config.SubstateOf(SetupDisplayMode),
			OnEntering = transition => UnityEngine.Application.Quit()
		};

		// Records the choice and continues to SetupDisplayModeEnd.
		SetDisplayModeFullscreen = new FlowState
		{
			Name = "SetDisplayModeFullscreen",
			OnSetup = config => config.SubstateOf(SetupDisplayMode).Permit(FlowTrigger.Proceed, SetupDisplayModeEnd),
			OnEntering = transition => {
				// The third argument reads the old default before the next line overwrites it, so
				// it reports whether a mode had been chosen before.
				ManagerSingleton<SwrveManager>.Instance.SendDisplayModeSelectedEvent(ePipboyDisplayMode.FullScreen, IsMandatoryDisplayModeSetup, AppSettings.DefaultDisplayMode != ePipboyDisplayMode.Unknown);
				AppSettings.DefaultDisplayMode = ePipboyDisplayMode.FullScreen;
				AppSettings.Save();
				FlowTrigger.Proceed.Fire();
			}
		};

		// The hardware path goes through two instruction screens, and BackButton steps back one
		// screen at a time.
		DockingInstruction = new FlowState
		{
			Name = "DockingInstruction",
			OnSetup = config => config
				.SubstateOf(SetupDisplayMode)
				.Permit(FlowTrigger.DockingInstructionAck, DisplayPlacement)
				.Permit(FlowTrigger.BackButton, SelectDisplayMode)
		};

		// Second instruction screen; acknowledging it commits the hardware mode.
		DisplayPlacement = new FlowState
		{
			Name = "DisplayPlacement",
			OnSetup = config => config
				.SubstateOf(SetupDisplayMode)
				.Permit(FlowTrigger.DisplayPlacementAck, SetDisplayModeHardware)
				.Permit(FlowTrigger.BackButton, DockingInstruction)
		};

		// Same steps as SetDisplayModeFullscreen, with the hardware mode.
		SetDisplayModeHardware = new FlowState
		{
			Name = "SetDisplayModeHardware",
			OnSetup = config => config.SubstateOf(SetupDisplayMode).Permit(FlowTrigger.Proceed, SetupDisplayModeEnd),
			OnEntering = transition => {
				ManagerSingleton<SwrveManager>.Instance.SendDisplayModeSelectedEvent(ePipboyDisplayMode.Hardware, IsMandatoryDisplayModeSetup, AppSettings.DefaultDisplayMode != ePipboyDisplayMode.Unknown);
				AppSettings.DefaultDisplayMode = ePipboyDisplayMode.Hardware;
				AppSettings.Save();
				FlowTrigger.Proceed.Fire();
			}
		};

		// Picks where the flow resumes, in priority order: demo, then offline, then the stored
		// connection, then platform selection. For example, after an offline session
		// WasInOfflineMode is true, so it returns Offline even when a stored IP exists.
		GetDisplayModeEndDestinationFunc = () => 
		{
			// Demo wins over offline because both flags come from the same channel in Connected's
			// exit.
			if (WasInDemoMode)
			{
				return SetupDemoMode;
			}
			if (WasInOfflineMode)
			{
				return Offline;
			}
			if (AppSettings.HasSuccessfulIP)
			{
				return AttemptLastConnection;
			}
			return SelectPlatform;
		};

		// Pass-through final step of the wizard. Because the flow arrived through SetupDisplayMode
		// after Connected recorded its flags, a display change made during a session resumes the
		// same kind of session.
		SetupDisplayModeEnd = new FlowState
		{
			Name = "SetupDisplayModeEnd",
			OnSetup = config => config.SubstateOf(SetupDisplayMode).PermitDynamic(FlowTrigger.Proceed, GetDisplayModeEndDestinationFunc),
			OnEntering = transition => FlowTrigger.Proceed.Fire()
		};

		// Root of the hierarchy and not itself a substate. Every state that does not handle
		// AppSuspend, AppResume or BackButton on its own inherits these Ignore rules, so those
		// triggers are accepted without a transition.
		Master = new FlowState
		{
			Name = "Master",
			OnSetup = config => { config
				.Ignore(FlowTrigger.AppSuspend)
				.Ignore(FlowTrigger.AppResume)
				.Ignore(FlowTrigger.BackButton);
			}
		};

		// Entered only from Connected on AppSuspend, so the session has already been saved and
		// disconnected. Resuming re-runs the stored-connection decision.
		Paused = new FlowState
		{
			Name = "Paused",
			OnSetup = config => { config.SubstateOf(Master).Permit(FlowTrigger.AppResume, CheckForLastConnection).Ignore(FlowTrigger.ConnectionFailed).Ignore(FlowTrigger.ConnectionLost); }
		};
	}

	/// <summary>
	/// Expects the configuration of this same state. Entry and exit actions are registered before
	/// the state's own rules.
	/// </summary>
	public void Setup(StateMachine<FlowState, FlowTrigger>.StateConfiguration config)
	{
		// Any delegate not set in the initializer is the no-op from the constructor.
		config.OnEntry(OnEntering).OnExit(OnExited);
		// Reads the state fields at this point, so it must run after the static constructor has
		// assigned all of them.
		OnSetup(config);
	}

	/// <summary>
	/// Not part of the Stateless configuration; it runs the OnEntered delegate, which is a no-op
	/// for every state except IPList.
	/// </summary>
	public void InvokeEntered()
	{
		OnEntered();
	}
	
	#region General
	
	/// <summary>
	/// Exposes the list itself in construction order, one entry per state created by the private
	/// constructor.
	/// </summary>
	public static IEnumerable<FlowState> All { get { return _all; } }

	/// <summary>
	/// True only after AttemptLastConnection. Choosing from IPList and setting up offline or demo
	/// mode reset it to false.
	/// </summary>
	public static bool IsLastConnectionAttempt 
	{
		get; private set;
	}
	/// <summary>
	/// Set only by AttemptLastConnection, IPList, SetupOfflineConnection and SetupDemoMode, and
	/// cleared when AttemptConnection exits.
	/// </summary>
	public static RemoteDeviceDescription ConnectionTarget
	{
		get; private set;
	}
	/// <summary>
	/// Reads ConnectionTarget, so it is only valid while the flow is inside AttemptConnection.
	/// </summary>
	private static bool IsIPListTargetXbox() 
	{
		return ConnectionTarget.Platform == ePlatform.XboxOne;
	}
	
	/// <summary>
	/// States created without a Name fall back to the placeholder when formatted as text.
	/// </summary>
	public override string ToString()
	{
		return Name ?? "Unnamed State";
	}
	
	#endregion
	
	#region Master, Paused, and NotStarted
	
	/// <summary>
	/// Assigned near the end of the static constructor, but read by the configuration lambdas only
	/// when Setup runs.
	/// </summary>
	public static FlowState Master;
	public static FlowState Paused;

	/// <summary>
	/// Intended as the machine's starting state, since it is the only state that permits AppStart.
	/// </summary>
	public static FlowState NotStarted;
	
	/// <summary>
	/// Null if NotStarted exited without finding an SFCamera.
	/// </summary>
	private static Scaleform.SFManager SFManager;
	
	#endregion
	
	#region Pre-Setup
	
	public static FlowState BootSequence;
	
	#endregion
	
	#region Last Connection
	
	/// <summary>
	/// States for the automatic reconnect to the stored device.
	/// </summary>
	public static FlowState CheckForLastConnection, CheckDeviceType, AttemptLastConnection;
	
	#endregion
	
	#region Connection Attempts
	
	public static FlowState AttemptConnection, CheckRequireAuth, Authenticate, ConnectToTarget, ConnectionSuccessful;
	public static FlowState ConnectionFailed, ConnectionFailedSmartGlass, ConnectionRejected;	
	
	#endregion
	
	#region Last Connection Failed
	
	public static FlowState HandleLastConnectionFailed;
	public static FlowState LastConnectionFailedExitAppConfirm, LastConnectionFailedExitApp;
	
	#endregion
	
	#region Minigame
	
	/// <summary>
	/// Common parent of the minigame states.
	/// </summary>
	public static FlowState MasterMinigame;

	public static FlowState MinigameRedMenace, MinigameRedMenaceTutorial;
	public static FlowState MinigameZetaInvaders, MinigameZetaInvadersTutorial;
	public static FlowState MinigameGrognak, MinigameGrognakMapTutorial, MinigameGrognakWindowTutorial;
	public static FlowState MinigamePipFall, MinigamePipFallTutorial;
	public static FlowState MinigameAtomicCommand, MinigameAtomicCommandTutorial;
	
	#endregion
	
	#region Offline
	
	public static FlowState Offline, CheckForOfflineData, SetupOfflineConnection, WarnOfflineDataNotAvailable;
	
	/// <summary>
	/// Session kind recorded when Connected exits; read only by GetDisplayModeEndDestinationFunc.
	/// </summary>
	private static bool WasInOfflineMode, WasInDemoMode;
	/// <summary>
	/// Unity Time.time in seconds at the last entry to Connected.
	/// </summary>
	private static float LastConnectionTime;
	
	#endregion

	#region Connected
	
	public static FlowState Connected;
	public static FlowState CheckVersion, WarnVersionMismatch, WaitForFullSync, PipboyContainer;
	public static FlowState NoCharacterLoaded;
	public static FlowState PipboyNotAvailable;
	public static FlowState PipboyMain;
	public static FlowState PipboyExitAppConfirm, PipboyExitingApp;
	public static FlowState PipboyDataErrorPrompt;
	
	/// <summary>
	/// Readonly so the exact instance subscribed on PipboyContainer entry can be removed again on
	/// exit.
	/// </summary>
	private static readonly Action<eUIRestriction> statusCheck;
	
	#endregion
	
	#region Initial Connection
	
	public static FlowState SelectPlatform;
	
	public static FlowState ConnectionExitAppConfirm, ConnectionExitApp;
	
	public static FlowState CheckForConnectivity, WarnWIFINotEnabled;
	public static FlowState Discovery, IPList;
	
	public static FlowState SetupDemoMode;
	
	/// <summary>
	/// Sent with display-mode analytics to tell first-run hardware setup apart from a change made
	/// during a session.
	/// </summary>
	private static bool IsMandatoryDisplayModeSetup;
	public static FlowState SetupDisplayMode, SelectDisplayMode;
	public static FlowState DisplayModeExitAppConfirm, DisplayModeExitApp;
	public static FlowState SetDisplayModeFullscreen;
	public static FlowState DockingInstruction;
	public static FlowState DisplayPlacement;
	public static FlowState SetDisplayModeHardware;
	public static FlowState SetupDisplayModeEnd;
	/// <summary>
	/// A Func rather than a state, so CheckForLastConnection, MasterMinigame and
	/// SetupDisplayModeEnd evaluate the destination at fire time.
	/// </summary>
	private static Func<FlowState> GetDisplayModeEndDestinationFunc;
	
	#endregion
}
