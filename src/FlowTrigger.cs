/*
 * Declares the fixed set of flow events as static read-only instances, each made once by the
 * private constructor with a Name equal to its field name. Code elsewhere picks a trigger by its
 * field, or by game through GetMinigameSelectionTrigger, and calls Fire, which passes the instance
 * on to the FlowManager singleton without keeping any state of its own. Name is only text for
 * ToString; nothing here looks a trigger up by it.
 */
using System;

/// <summary>
/// A named event of the app's flow. Each trigger is one shared instance, so triggers compare by
/// reference; Fire hands it to the FlowManager, which processes it on a later Update.
/// </summary>
public class FlowTrigger
{
    /// <summary>
    /// Each field is initialised once, with the type's static fields, and never replaced. The
    /// string becomes Name, which ToString returns and which analytics payloads therefore show. Two
    /// triggers made with the same string would still be different objects.
    /// </summary>
    public static readonly FlowTrigger AppExit = new FlowTrigger("AppExit");
    public static readonly FlowTrigger AppResume = new FlowTrigger("AppResume");
    public static readonly FlowTrigger AppStart = new FlowTrigger("AppStart");
    public static readonly FlowTrigger AppSuspend = new FlowTrigger("AppSuspend");
    public static readonly FlowTrigger AuthCancelled = new FlowTrigger("AuthCancelled");
    public static readonly FlowTrigger AuthFailure = new FlowTrigger("AuthFailure");
    public static readonly FlowTrigger AuthSuccess = new FlowTrigger("AuthSuccess");
    public static readonly FlowTrigger BackButton = new FlowTrigger("BackButton");
    public static readonly FlowTrigger ChangeConnection = new FlowTrigger("ChangeConnection");
    public static readonly FlowTrigger ChangeDisplayMode = new FlowTrigger("ChangeDisplayMode");
    public static readonly FlowTrigger ConnectionFailed = new FlowTrigger("ConnectionFailed");
    public static readonly FlowTrigger ConnectionLost = new FlowTrigger("ConnectionLost");
    public static readonly FlowTrigger ConnectionRejected = new FlowTrigger("ConnectionRejected");
    public static readonly FlowTrigger ConnectionSuccessful = new FlowTrigger("ConnectionSuccessful");
    public static readonly FlowTrigger DataUnavailable = new FlowTrigger("DataUnavailable");
    public static readonly FlowTrigger DemoModeSelected = new FlowTrigger("DemoModeSelected");
    public static readonly FlowTrigger DeviceNotSupportedByHardware = new FlowTrigger("DeviceNotSupportedByHardware");
    public static readonly FlowTrigger DeviceSupportedByHardware = new FlowTrigger("DeviceSupportedByHardware");
    public static readonly FlowTrigger DisconnectAck = new FlowTrigger("DisconnectAck");
    public static readonly FlowTrigger DisplayModeIsFullscreen = new FlowTrigger("DisplayModeIsFullscreen");
    public static readonly FlowTrigger DisplayModeIsHardware = new FlowTrigger("DisplayModeIsHardware");
    public static readonly FlowTrigger DisplayPlacementAck = new FlowTrigger("DisplayPlacementAck");
    public static readonly FlowTrigger DockingInstructionAck = new FlowTrigger("DockingInstructionAck");
    public static readonly FlowTrigger ExitMinigame = new FlowTrigger("ExitMinigame");
    public static readonly FlowTrigger FullSyncReceived = new FlowTrigger("FullSyncReceived");
    public static readonly FlowTrigger GoOffline = new FlowTrigger("GoOffline");
    public static readonly FlowTrigger HasNoSuccessfulIP = new FlowTrigger("HasNoSuccessfulIP");
    public static readonly FlowTrigger HasSuccessfulIP = new FlowTrigger("HasSuccessfulIP");
    public static readonly FlowTrigger HideMinigameTutorialOverlay = new FlowTrigger("HideMinigameTutorialOverlay");
    public static readonly FlowTrigger MinigameAtomicCommandSelected = new FlowTrigger("MinigameAtomicCommandSelected");
    public static readonly FlowTrigger MinigameGrognakSelected = new FlowTrigger("MinigameGrognakSelected");
    public static readonly FlowTrigger MinigamePipFallSelected = new FlowTrigger("MinigamePipFallSelected");
    public static readonly FlowTrigger MinigameRedMenaceSelected = new FlowTrigger("MinigameRedMenaceSelected");
    public static readonly FlowTrigger MinigameZetaInvadersSelected = new FlowTrigger("MinigameZetaInvadersSelected");
    public static readonly FlowTrigger OfflineDataAvailable = new FlowTrigger("OfflineDataAvailable");
    public static readonly FlowTrigger OfflineDataNotAvailable = new FlowTrigger("OfflineDataNotAvailable");
    public static readonly FlowTrigger PipboyAvailable = new FlowTrigger("PipboyAvailable");
    public static readonly FlowTrigger PipboyDataError = new FlowTrigger("PipboyDataError");
    public static readonly FlowTrigger PipboyUnavailable = new FlowTrigger("PipboyUnavailable");
    public static readonly FlowTrigger PlatformSelected = new FlowTrigger("PlatformSelected");
    public static readonly FlowTrigger Proceed = new FlowTrigger("Proceed");
    public static readonly FlowTrigger Reconnect = new FlowTrigger("Reconnect");
    public static readonly FlowTrigger RefreshRequested = new FlowTrigger("RefreshRequested");
    public static readonly FlowTrigger RemoteDeviceDoesNotRequireAuth = new FlowTrigger("RemoteDeviceDoesNotRequireAuth");
    public static readonly FlowTrigger RemoteDeviceRequiresAuth = new FlowTrigger("RemoteDeviceRequiresAuth");
    public static readonly FlowTrigger RemoteDeviceSelected = new FlowTrigger("RemoteDeviceSelected");
    public static readonly FlowTrigger RetryToConnect = new FlowTrigger("RetryToConnect");
    public static readonly FlowTrigger ShowAtomicCommandTutorialOverlay = new FlowTrigger("ShowAtomicCommandTutorialOverlay");
    public static readonly FlowTrigger ShowGrognakMapTutorialOverlay = new FlowTrigger("ShowGrognakMapTutorialOverlay");
    public static readonly FlowTrigger ShowGrognakWindowTutorialOverlay = new FlowTrigger("ShowGrognakWindowTutorialOverlay");
    public static readonly FlowTrigger ShowPipFallTutorialOverlay = new FlowTrigger("ShowPipFallTutorialOverlay");
    public static readonly FlowTrigger ShowRedMenaceTutorialOverlay = new FlowTrigger("ShowRedMenaceTutorialOverlay");
    public static readonly FlowTrigger ShowZetaInvadersTutorialOverlay = new FlowTrigger("ShowZetaInvadersTutorialOverlay");
    public static readonly FlowTrigger VersionMatch = new FlowTrigger("VersionMatch");
    public static readonly FlowTrigger VersionMismatch = new FlowTrigger("VersionMismatch");
    public static readonly FlowTrigger VersionMismatchAck = new FlowTrigger("VersionMismatchAck");
    public static readonly FlowTrigger WIFIEnabled = new FlowTrigger("WIFIEnabled");
    public static readonly FlowTrigger WIFINotEnabled = new FlowTrigger("WIFINotEnabled");
    public static readonly FlowTrigger WIFIScanEnded = new FlowTrigger("WIFIScanEnded");

    /// <summary>
    /// Set only by the private constructor, so a named trigger's Name never changes after type
    /// initialisation.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Private, so the fields above are the only triggers with a name; a new event needs a new
    /// field here rather than an instance made elsewhere.
    /// </summary>
    private FlowTrigger(string name)
    {
        Name = name;
    }

    /// <summary>
    /// Sets nothing, so a trigger made this way has a null Name and ToString returns null for it.
    /// </summary>
    protected internal FlowTrigger(UIntPtr dummy)
    {
    }

    public void Fire()
    {
        // The trigger only hands itself over, so ManagerSingleton<FlowManager>.Instance must give
        // a FlowManager at the time of the call. Firing the same trigger twice passes the same
        // object twice.
        ManagerSingleton<FlowManager>.Instance.Fire(this);
    }

    /// <summary>
    /// The trigger that starts the given holotape game, or null for none.
    /// </summary>
    public static FlowTrigger GetMinigameSelectionTrigger(eMinigame minigame)
    {
        // Matches the five games that have a selection trigger; for example, eMinigame.PipFall
        // returns MinigamePipFallSelected, whose Name is "MinigamePipFallSelected".
        switch (minigame)
        {
            case eMinigame.AtomicCommand: return MinigameAtomicCommandSelected;
            case eMinigame.ZetaInvaders: return MinigameZetaInvadersSelected;
            case eMinigame.PipFall: return MinigamePipFallSelected;
            case eMinigame.RedMenace: return MinigameRedMenaceSelected;
            case eMinigame.Grognak: return MinigameGrognakSelected;
            // Any other eMinigame value gets null, so a caller must check the result before
            // calling Fire on it; calling Fire on null would throw NullReferenceException.
            default: return null;
        }
    }

    public override string ToString()
    {
        // String formatting of a trigger yields this Name. SwrveManager's Send turns a trigger
        // into payload text through Convert.ToString, which ends here, so ConnectionLost is sent
        // as "ConnectionLost" and a null trigger as an empty string.
        return Name;
    }
}
