/*
 * Every public method ends in the private Send, which pairs its trailing arguments into a string
 * dictionary and passes it, with a dotted event name, to the SDK's NamedEvent. Before that,
 * counts, times, scores and player levels are replaced by the text that one of four static
 * AnalyticsRangeClassificator objects gives for them, while enums, bools, strings and triggers go
 * in as text. The three arcade-game completion methods share SendMinigameCompletedEvent; the other
 * games have their own events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Swrve;

/// <summary>
/// Sends the app's analytics events to the Swrve SDK. Each Send…Event builds its event name and
/// payload from its arguments; counts, times (in seconds) and scores are sent as the range that
/// holds them, not as the value itself.
/// </summary>
public class SwrveManager : ManagerSingleton<SwrveManager>
{
    #region Ranges

    /// <summary>
    /// These are static and shared by all events, so a given value always falls in the same range
    /// text. _levelRanges serves only the player level, through Level; minigame levels, counts and
    /// lives use _countRanges, and scores use _scoreRanges.
    /// </summary>
    private static readonly AnalyticsRangeClassificator _levelRanges = AnalyticsRangeClassificator.FromStep(0, 5, 50).AddStep(10, 100);
    private static readonly AnalyticsRangeClassificator _countRanges = AnalyticsRangeClassificator.FromStep(0, 1, 10).AddStep(5, 20);
    private static readonly AnalyticsRangeClassificator _timeRanges = AnalyticsRangeClassificator.FromSpecificLimits(0, 10, 30, 60, 120, 300, 600, 1800, 3600);
    private static readonly AnalyticsRangeClassificator _scoreRanges = AnalyticsRangeClassificator.FromStep(0, 1000, 10000).AddStep(5000, 50000);

    #endregion

    private readonly SwrveSDK _sdk = new SwrveSDK();

    /// <summary>
    /// The SDK object that receives every event.
    /// </summary>
    public SwrveSDK SDK
    {
        get { return _sdk; }
    }

    #region Connection

    /// <summary>
    /// The language and the trigger are sent by name.
    /// </summary>
    public void SendSuccessfulConnectionEvent(ePlatform platform, eLanguage gameLanguage, Version gameVersion)
    {
        // Each value goes through Convert.ToString in Send: the platform as its enum name, and the
        // language through eLanguage.ToString as its code, such as "fr".
        Send("Connection.Success", "platform", platform, "language", gameLanguage, "gameVersion", gameVersion);
    }

    public void SendFailedConnectionEvent(ePlatform platform, bool rejected)
    {
        Send("Connection.Failed", "platform", platform, "rejected", rejected);
    }

    public void SendDisconnectionEvent(ePlatform platform, float sessionLength, FlowTrigger trigger)
    {
        // Only the session length is bucketed; the trigger is sent through FlowTrigger.ToString,
        // so a session ended by ConnectionLost reports "ConnectionLost".
        Send("Connection.Disconnected", "platform", platform, "sessionLength", _timeRanges.GetClassification(sessionLength), "trigger", trigger);
    }

    public void SendOfflineModeSelectedEvent()
    {
        Send("Mode.Offline");
    }

    public void SendDemoModeSelectedEvent()
    {
        Send("Mode.Demo");
    }

    public void SendDisplayModeSelectedEvent(ePipboyDisplayMode mode, bool mandatory, bool previouslySet)
    {
        Send("DisplayMode.Selected", "mode", mode, "mandatory", mandatory, "previouslySet", previouslySet);
    }

    #endregion

    #region Menus

    public void SendOptionsButtonSelectedEvent(bool offline, bool demo)
    {
        Send("OptionsButton.Selected", "offline", offline, "demo", demo);
    }

    public void SendMinigamesButtonSelectedEvent(bool offline, bool demo)
    {
        Send("MinigamesButton.Selected", "offline", offline, "demo", demo);
    }

    #endregion

    #region Minigames

    public void SendMinigameStartedEvent(eMinigame minigame)
    {
        Send("Minigame.Started", "minigame", minigame);
    }

    public void SendMinigamePlayedEvent(eMinigame minigame, int playTime, int nbGames)
    {
        Send("Minigame.Played", "minigame", minigame, "playTime", _timeRanges.GetClassification(playTime), "games", _countRanges.GetClassification(nbGames));
    }

    /// <summary>
    /// The three arcade games differ only in the enum passed on; SendMinigameCompletedEvent builds
    /// the event name from it.
    /// </summary>
    public void SendRedMenaceCompletedEvent(int level, int score)
    {
        SendMinigameCompletedEvent(eMinigame.RedMenace, level, score);
    }

    public void SendZetaInvadersCompletedEvent(int level, int score)
    {
        SendMinigameCompletedEvent(eMinigame.ZetaInvaders, level, score);
    }

    public void SendAtomicCommandCompletedEvent(int level, int score)
    {
        SendMinigameCompletedEvent(eMinigame.AtomicCommand, level, score);
    }

    public void SendPipFallCompletedEvent(int timeRemaining, int bobbleheadsCollected, int score, int livesRemaining)
    {
        // PipFall has its own event name, unlike the arcade games, and its remaining time is
        // bucketed with the same limits as session and play times.
        Send("Minigame.PipFall.Completed", "timeRemaining", _timeRanges.GetClassification(timeRemaining), "bobbleheads", _countRanges.GetClassification(bobbleheadsCollected),
            "score", _scoreRanges.GetClassification(score), "lives", _countRanges.GetClassification(livesRemaining));
    }

    public void SendGrognakRecruitHeroesEvent(string recruitedHeroes)
    {
        Send("Minigame.Grognak.RecruitHeroes", "heroes", recruitedHeroes);
    }

    public void SendGrognakCompletedEvent(bool won, string recruitedHeroes, int amountOfBattlesWon)
    {
        Send("Minigame.Grognak.Completed", "won", won, "heroes", recruitedHeroes, "battlesWon", _countRanges.GetClassification(amountOfBattlesWon));
    }

    private void SendMinigameCompletedEvent(eMinigame minigame, int level, int score)
    {
        // Concatenating the enum uses its name, so eMinigame.RedMenace yields the event
        // "Minigame.RedMenace.Completed"; the level is bucketed with the count ranges, not the
        // player-level ranges.
        Send("Minigame." + minigame + ".Completed", "level", _countRanges.GetClassification(level), "score", _scoreRanges.GetClassification(score));
    }

    #endregion

    #region Data menus

    public void SendUseItemEvent(long playerLevel, string tab)
    {
        Send("Inventory.UseItem", "playerLevel", Level(playerLevel), "tab", tab);
    }

    public void SendDropItemEvent(long playerLevel, string tab)
    {
        Send("Inventory.DropItem", "playerLevel", Level(playerLevel), "tab", tab);
    }

    public void SendSetFavoriteEvent(long playerLevel, string tab)
    {
        Send("Inventory.SetFavorite", "playerLevel", Level(playerLevel), "tab", tab);
    }

    public void SendSortInventoryEvent(long playerLevel, string tab)
    {
        Send("Inventory.Sort", "playerLevel", Level(playerLevel), "tab", tab);
    }

    public void SendTagComponentForSearchEvent(long playerLevel)
    {
        Send("Inventory.TagComponentForSearch", "playerLevel", Level(playerLevel));
    }

    public void SendToggleQuestActiveStatusEvent(long playerLevel)
    {
        Send("Quest.ToggleActive", "playerLevel", Level(playerLevel));
    }

    public void SendToggleRadioStationEvent(long playerLevel, bool active)
    {
        Send("Radio.ToggleStation", "playerLevel", Level(playerLevel), "active", active);
    }

    public void SendSetCustomMapMarkerEvent(long playerLevel)
    {
        Send("Map.SetCustomMarker", "playerLevel", Level(playerLevel));
    }

    public void SendRemoveCustomMapMarkerEvent(long playerLevel)
    {
        Send("Map.RemoveCustomMarker", "playerLevel", Level(playerLevel));
    }

    public void SendFastTravelEvent(long playerLevel)
    {
        Send("Map.FastTravel", "playerLevel", Level(playerLevel));
    }

    public void SendMapLeftEvent(bool worldMap, float timeShown)
    {
        // The bool becomes "world" or "local" here rather than being passed as a bool, which Send
        // would turn into "true" or "false".
        Send("Map.Left", "map", worldMap ? "world" : "local", "timeShown", _timeRanges.GetClassification(timeShown));
    }

    #endregion

    private static string Level(long playerLevel)
    {
        // Every player-level event goes through this helper, so all of them share the _levelRanges
        // buckets.
        return _levelRanges.GetClassification((int)playerLevel);
    }

    /// <summary>
    /// Pairs of key and value; values are sent as text (bools as "true"/"false", null as "").
    /// </summary>
    private void Send(string name, params object[] keysAndValues)
    {
        Dictionary<string, string> payload = new Dictionary<string, string>();
        // The arguments must come in key-value pairs: an odd count throws IndexOutOfRangeException
        // on the last key, and a key that is not a string throws InvalidCastException.
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            object value = keysAndValues[i + 1];
            // bool is handled first because Convert.ToString would give "True" and "False". Every
            // other value uses the invariant culture, so numbers never take a local decimal comma.
            // A repeated key keeps its last value.
            payload[(string)keysAndValues[i]] = value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        // Each event gets its own dictionary, built fresh at the top of this call.
        _sdk.NamedEvent(name, payload);
    }
}
