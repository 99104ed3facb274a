/*
 * Tests the MAP page against the server's shipped state. It covers the marker types in the world
 * and local lists, centring after a quest or workshop is shown, the local map snapshot's texture
 * and corners, the custom marker, and fast travel both allowed and denied. MarkerId pulls a
 * marker's arrayIndex out of the printed list, so the tests address markers by the same id the
 * movie uses in its calls.
 */
using System.Text.RegularExpressions;
using Xunit;

// The MAP page: markers of the world and local maps, the local map's image, the custom marker, fast
// travel, and showing a quest or a workshop on the map.
[Collection("Engine")]
public class PipboyMapTests
{
    // The id the movie knows a marker by (its arrayIndex).
    private static string MarkerId(string markers, string name)
    {
        // With no marker of that name the match fails and the result is an empty string.
        return Regex.Match(markers, "arrayIndex: (\\d+), name: \"" + name + "\"").Groups[1].Value;
    }

    [Fact]
    public void WorldAndLocalMarkersWithTheirTypesAndCentring()
    {
        using PipboySession session = new PipboySession("127.0.0.84");
        // The map page is registered with an empty message array before any markers are read.
        TestPlayer.Type("onNewPage 3", "RegisterMap {CompanionMessages:{MessageArray:[]}}");
        // The invalidation value is checked as a whole.
        Assert.Contains("InvalidatePartialData(128)", TestPlayer.Output);

        // Locations keep the game's type; quests map to 66 (one quest) or 68 (shared), the player
        // to 70; hidden locations and markers are left out.
        string world = PipboySession.Data("WorldMapMarkers");
        Assert.Contains("name: \"Old Quarry\", type: 20, x: 30000, y: -5000}", world);
        Assert.Contains("name: \"Find the Signal\", type: 66,", world);
        Assert.Contains("name: \"Odd Jobs\", type: 68,", world);
        // The player marker has an empty name and carries a rotation.
        Assert.Contains("name: \"\", type: 70, x: -19000, y: 14000, rotation: 90}", world);
        Assert.DoesNotContain("Hidden Vault", world);
        Assert.DoesNotContain("type: 69", world);
        Assert.Equal("{x: -100000, y: 100000}", PipboySession.Data("WorldMapNWCorner"));

        TestPlayer.Type("CenterMarkerRequest true");
        // The player marker is found by its empty name, so the first centring request goes to the
        // player.
        Assert.Contains("SetCenterMarker(" + MarkerId(world, "") + ")", TestPlayer.Output);
        // Showing a quest switches to page 3, and the next centring request goes to the quest's
        // marker instead of the player.
        TestPlayer.Type("ShowQuestOnMap 3000", "CenterMarkerRequest true");
        Assert.Contains("TryToSetPage(3)", TestPlayer.Output);
        Assert.Contains("SetCenterMarker(" + MarkerId(world, "Find the Signal") + ")", TestPlayer.Output);
        TestPlayer.Type("ShowWorkshopOnMap 8002", "CenterMarkerRequest true");
        Assert.Contains("SetCenterMarker(" + MarkerId(world, "Lakeside") + ")", TestPlayer.Output);

        // Doors are 65, a quest on a door 67.
        TestPlayer.Type("onSwitchBetweenWorldLocalMap");
        string local = PipboySession.Data("LocalMapMarkers");
        Assert.Contains("name: \"Shack\", type: 65, x: -19500, y: 14200}", local);
        // Only the Cellar door carries a heightState.
        Assert.Contains("name: \"Cellar\", type: 65, x: -19200, y: 13800, heightState: 2}", local);
        Assert.Contains("name: \"Find the Signal\", type: 67,", local);
        Assert.DoesNotContain("Back Door", local);
    }

    [Fact]
    public void LocalMapSnapshotReachesTheRendererWithItsCorners()
    {
        using PipboySession session = new PipboySession("127.0.0.84");
        TestPlayer.Type("onNewPage 3", "RegisterMap {CompanionMessages:{MessageArray:[]}}", "onSwitchBetweenWorldLocalMap");
        // Switching to the local map makes the app ask the server for a snapshot with no
        // arguments.
        Assert.True(session.Command("RequestLocalMapSnapshot", "[]"));

        // The header: 32x32 pixels, corners top left, top right, bottom left.
        Assert.True(TestPlayer.WaitFor("MapPlaceholder replaced by texture"));
        Assert.Matches("MapPlaceholder replaced by texture \\d+ \\(32x32\\)", TestPlayer.Output);
        // The corners span a 4096 square centred on the origin: SW at -2048, -2048, NW at -2048,
        // 2048, NE at 2048, 2048.
        Assert.True(TestPlayer.WaitFor("LocalMapSWCorner = {x: -2048, y: -2048}"));
        Assert.Equal("{x: -2048, y: 2048}", PipboySession.Data("LocalMapNWCorner"));
        Assert.Equal("{x: 2048, y: 2048}", PipboySession.Data("LocalMapNECorner"));
        TestPlayer.Type("InitLocalMap {}");
        Assert.Contains("MapInitialized(32, 32)", TestPlayer.Output);

        TestPlayer.Type("onManualModeButtonClicked");
        // The GPS mode line is searched only after the manual one, so the two modes must be set in
        // this order.
        int manual = TestPlayer.Output.IndexOf("SetLocalMapMode(0)");
        TestPlayer.Type("onGPSModeButtonClicked");
        Assert.True(manual > 0 && TestPlayer.Output.IndexOf("SetLocalMapMode(1)", manual) > 0);
    }

    [Fact]
    public void CustomMarkerAndFastTravelAllowed()
    {
        using PipboySession session = new PipboySession("127.0.0.84");
        TestPlayer.Type("onNewPage 3", "RegisterMap {CompanionMessages:{MessageArray:[]}}", "SetPlayerMarker 100 200", "ClearPlayerMarker");
        // The coordinates are sent as floats, followed by a false flag.
        Assert.True(session.Command("SetCustomMapMarker", "[100.0,200.0,false]"));
        Assert.True(session.Command("RemoveCustomMapMarker", "[]"));

        string riverside = MarkerId(PipboySession.Data("WorldMapMarkers"), "Riverside");
        TestPlayer.Type("canFastTravelRequest " + riverside);
        // The check and the travel command both carry the marker's arrayIndex.
        Assert.True(session.Command("CheckFastTravel", "[" + riverside + "]"));
        Assert.True(TestPlayer.WaitFor("CanFastTravel(true)"));
        TestPlayer.Type("FastTravel " + riverside);
        Assert.True(session.Command("FastTravel", "[" + riverside + "]"));
        Assert.True(TestPlayer.WaitFor("[Swrve] event Map.FastTravel"));
    }

    [Fact]
    public void FastTravelDeniedShowsTheGamesMessage()
    {
        using PipboySession session = new PipboySession("127.0.0.85", "--deny", "Enemies nearby");
        TestPlayer.Type("onNewPage 3", "RegisterMap {CompanionMessages:{MessageArray:[]}}");
        string quarry = MarkerId(PipboySession.Data("WorldMapMarkers"), "Old Quarry");

        TestPlayer.Type("FastTravel " + quarry);
        // The game's refusal text is pushed to the page's messages, not shown as a warning.
        Assert.True(TestPlayer.WaitFor("push({messageText: \"Enemies nearby\", isWarning: false, isRadioStation: false})"));
        TestPlayer.Type("canFastTravelRequest " + quarry);
        Assert.True(TestPlayer.WaitFor("CanFastTravel(false)"));
        // A refused fast travel must not send the travel analytics event.
        Assert.DoesNotContain("Map.FastTravel", TestPlayer.Output);
    }
}
