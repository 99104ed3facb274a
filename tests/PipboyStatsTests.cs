using Xunit;

// The STAT page (stats, SPECIAL, perks) and the player info, against the server stand-in's shipped
// state.
[Collection("Engine")]
public class PipboyStatsTests
{
    [Fact]
    public void StatTabsShowStatsPlayerInfoSpecialAndPerks()
    {
        using PipboySession session = new PipboySession("127.0.0.81");

        // Stats and player info on opening: mask Stats | PlayerInfo (1 | 512).
        Assert.Contains("InvalidatePartialData(513)", TestPlayer.Output);
        Assert.Equal("3", PipboySession.Data("StimpakCount"));
        Assert.Equal("1", PipboySession.Data("RadawayCount"));
        Assert.Equal("60", PipboySession.Data("RLegCondition"));
        Assert.Equal("340", PipboySession.Data("Caps"));
        Assert.Equal("[{type: 1, value: 18}, {type: 4, value: 6}]", PipboySession.Data("TotalDamages"));
        // Only effects with an active sub-effect are listed, without the unknown type 54.
        Assert.Equal("[{text: \"Tonic\", type: 1, effects: [{text: \"Strength\", value: 2, duration: 120, showAsPercent: false}]}, "
            + "{text: \"Rad Poisoning\", type: 3, effects: [{text: \"Endurance\", value: -1, showAsPercent: false, usesCustomDesc: true}, "
            + "{text: \"Rad Resist\", value: 10, showAsPercent: true}]}]", PipboySession.Data("ActiveEffects"));

        // Each STAT tab invalidates the whole page: Stats | Special | Perks | PlayerInfo.
        TestPlayer.Type("onNewTab 1");
        Assert.Contains("InvalidatePartialData(519)", TestPlayer.Output);
        Assert.StartsWith("[{text: \"Strength\", value: 5, modifier: 2, description: \"Raw physical power.\"}, {text: \"Perception\"", PipboySession.Data("SPECIALList"));
        Assert.EndsWith("{text: \"Luck\", value: 4, modifier: 0, description: \"Good fortune.\"}]", PipboySession.Data("SPECIALList"));

        // Perks: visible chains with a rank, available while below the top rank.
        TestPlayer.Type("onNewTab 2");
        string perks = PipboySession.Data("PerksList");
        Assert.StartsWith("[{clipName: 0, SWFFile: \"Components/Perks/Scrapper.swf\", rank: 1, maxRank: 2, text: \"Scrapper\", available: true, "
            + "descriptions: [\"Scrap more from weapons.\", \"Scrap rarer parts.\"]}, {clipName: 2", perks);
        Assert.EndsWith("text: \"Lockpick\", available: false, descriptions: [\"Pick advanced locks.\", \"Pick expert locks.\", \"Pick master locks.\"]}]", perks);

        TestPlayer.Type("PlayPerkSound 2");
        int played = TestPlayer.Output.IndexOf("[Audio] PlayOneShot Perk2");
        TestPlayer.Type("StopPerkSound");
        Assert.True(played > 0 && TestPlayer.Output.IndexOf("[Audio] Stop Perks", played) > 0);
    }
}
