/*
 * Checks the DATA and RADIO pages against the server's shipped state. Each test opens a
 * PipboySession, types the page's calls into the player, and reads the resulting data object
 * members through PipboySession.Data or the printed output. Commands the page sends are confirmed
 * by matching the server's printed command frames.
 */
using Xunit;

// The DATA page (quests, workshops, log) and the RADIO page.
[Collection("Engine")]
public class PipboyDataRadioTests
{
    [Fact]
    public void QuestsWithObjectivesWorkshopsAndLogStatistics()
    {
        using PipboySession session = new PipboySession("127.0.0.83");

        // Every DATA tab invalidates the page: Quest | Workshop | Log.
        TestPlayer.Type("onNewPage 2");
        // The invalidation value is checked as a whole, so a change to which DATA tabs it covers
        // fails here.
        Assert.Contains("InvalidatePartialData(112)", TestPlayer.Output);
        // Only the start is checked: the first quest's full entry and the name of the next one,
        // which pins both the fields and the order.
        Assert.StartsWith("[{text: \"Find the Signal\", swfFile: \"Components/Quest Icons/Main.swf\", formID: 3000, instance: 0, active: true, "
            + "enabled: true, type: 0, sortval: 1, description: \"Follow the signal to its source.\"}, {text: \"Odd Jobs\"", PipboySession.Data("QuestsList"));

        // Objectives come last first; "or" ones join the one before; failed ones say so.
        TestPlayer.Type("onQuestSelection [] {formID:3000,instance:0,type:0} {}");
        // "Reach the tower" is listed after the open objective, and the "or" objective is one text
        // joined from two with a questTargetID.
        Assert.Contains("onQuestSelection[0] = [{enabled: true, completed: false, failed: false, text: \"Tune the receiver or Report back\", questTargetID: 1}, "
            + "{enabled: true, completed: true, failed: false, text: \"Reach the tower\"}]", TestPlayer.Output);
        Assert.Contains("onObjectivesReady()", TestPlayer.Output);
        // The type 2 quest holds the failed objective; the type 6 one is the misc quest checked
        // next.
        TestPlayer.Type("onQuestSelection [] {formID:3002,instance:1,type:2} {}", "onQuestSelection [] {formID:3001,instance:0,type:6} {}");
        Assert.Contains("{enabled: true, completed: false, failed: true, text: \"FAILED: Save the driver\"}]", TestPlayer.Output);
        // A misc quest's objectives carry their own quest ids.
        Assert.Contains("text: \"Bring scrap to the trader or Sell it elsewhere\", active: false, formID: 3001, instance: 0, type: 6}]", TestPlayer.Output);
        // A quest no longer in the data has no objectives, and the page is told they are ready.
        int from = TestPlayer.Output.Length;
        TestPlayer.Type("onQuestSelection [] {formID:4242,instance:0,type:0} {}");
        Assert.Contains("onObjectivesReady()", TestPlayer.Output.Substring(from));
        Assert.DoesNotContain("[Exception]", TestPlayer.Output.Substring(from));

        TestPlayer.Type("SetQuestActive {formID:3001,instance:0,type:6}");
        // The command carries formID, instance and type in that order.
        Assert.True(session.Command("ToggleQuestActive", "[3001,0,6]"));

        // Owned workshops only.
        TestPlayer.Type("onNewTab 1");
        string workshops = PipboySession.Data("WorkshopsList");
        // Riverside must be first and Lakeside last; the entries between them are not checked
        // here.
        Assert.StartsWith("[{text: \"Riverside\", mapMarkerID: 8000, rating: 0, workshopData: [{value: 5, text: \"People\", rating: 0}, {value: 6", workshops);
        Assert.EndsWith("{text: \"Lakeside\", mapMarkerID: 8002, rating: 1, workshopData: [{value: 2, text: \"People\", rating: 0}]}]", workshops);

        // Statistics of zero only where the game asks for them.
        TestPlayer.Type("onNewTab 2");
        // Compared in full, so any extra zero statistic or a missing one fails.
        Assert.Equal("[{text: \"General\", statArray: [{text: \"Locations Discovered\", value: 12}, {text: \"Days Passed\", value: 3}]}, "
            + "{text: \"Combat\", statArray: [{text: \"People Killed\", value: 0}, {text: \"Creatures Killed\", value: 27}]}]", PipboySession.Data("GeneralStatsList"));
    }

    [Fact]
    public void AFrenchGameGivesTheFrenchTexts()
    {
        using PipboySession session = new PipboySession("127.0.0.83", "--lang", "fr");
        // The language reaches the server by "--lang fr" and the app takes it from the session.
        TestPlayer.Type("onNewPage 2", "onQuestSelection [] {formID:3000,instance:0,type:0} {}");
        Assert.Contains("[Scaleform] language fr", TestPlayer.Output);
        // The joining word of "or" objectives follows the game's language.
        Assert.Contains("text: \"Tune the receiver ou Report back\"", TestPlayer.Output);
    }

    [Fact]
    public void RadioListsNamedStationsAndTogglesOneByFrequency()
    {
        using PipboySession session = new PipboySession("127.0.0.83");
        TestPlayer.Type("onNewPage 4");
        Assert.Contains("InvalidatePartialData(256)", TestPlayer.Output);
        // The distress frequency is a single-precision value printed as a double, so its digits
        // are matched exactly; the disabled station is still listed.
        Assert.Equal("[{text: \"Classical Radio\", frequency: 96.5, active: false, enabled: true}, {text: \"Distress Signal\", frequency: 88.0999984741211, "
            + "active: true, enabled: true}, {text: \"Military Frequency\", frequency: 101.75, active: false, enabled: false}]", PipboySession.Data("RadioList"));

        // The station is chosen by frequency; the command's id and argument are matched only as
        // digits.
        TestPlayer.Type("ToggleRadioStationActiveStatus 96.5");
        Assert.True(session.ServerPrints(@"command ToggleRadioStation \(12\) id=\d+ args=\[\d+\]"));
        // The analytics event gives the player level as a range string and the new active state.
        Assert.Contains("[Swrve] event Radio.ToggleStation {\"playerLevel\":\"[5, 10[\",\"active\":\"true\"}", TestPlayer.Output);
    }
}
