using System;
using System.Linq;
using System.Text.RegularExpressions;
using GFxUnity3D;
using Xunit;

// The INV page: the list in the game's sorted order, favourites, the item card, and the commands it
// sends.
[Collection("Engine")]
public class PipboyInventoryTests
{
    [Fact]
    public void ListFollowsSortedIdsWithFavouriteSlotsAndItemCards()
    {
        using PipboySession session = new PipboySession("127.0.0.82");
        TestPlayer.Type("onNewPage 1");
        Assert.Contains("InvalidatePartialData(8)", TestPlayer.Output);

        string items = PipboySession.Data("InvItems");
        Assert.Equal(new[] { "10mm Rounds", "Bobby Pin", "Desk Fan", "Holotape Game", "Laser Rifle", "Leather Armor", "Long Barrel", "Pistol",
            "Power Armor Helmet", "Purified Water", "RadAway", "Stimpak", "Tin Can", "Travel Log" },
            Regex.Matches(items, "text: \"([^\"]*)\"").Select(m => m.Groups[1].Value));
        Assert.Matches("text: \"Holotape Game\", nodeID: \\d+, isMinigame: true, favorite: false", items);
        Assert.Matches("text: \"Pistol\", nodeID: \\d+, isMinigame: false, favorite: true", items);

        // A favourite's value is its quick-key slot; a weapon's slot shows its ammo line.
        Assert.Equal("[{text: \"Pistol\", count: 1, FavIconType: 1, ammoText: \"10mm Rounds\", ammoCount: 24}, undefined, undefined, "
            + "{text: \"RadAway\", count: 2, FavIconType: 2}, " + string.Join(", ", Enumerable.Repeat("undefined", 8)) + "]", PipboySession.Data("FavoritesList"));
        Assert.StartsWith("[{text: \"Steel\", taggedForSearch: false, formID: 600, count: 4, componentOwners: [{text: \"Tin Can\"}, {text: \"Desk Fan\"}]}",
            PipboySession.Data("InvComponents"));

        // The aid tab; its selection is kept per tab, the card is filled for the selected item.
        TestPlayer.Type("onNewTab 2", "onInvItemSelection 11 [] [] {}");
        Assert.Equal("8", PipboySession.Data("InvFilter"));
        Assert.Equal("[-1, -1, 11, -1, -1, -1, -1]", PipboySession.Data("InvSelectedItems"));
        Assert.Equal("40", PipboySession.Data("SelectedItemHPGain"));
        Assert.Contains("onListSelectionChangeCallback()", TestPlayer.Output);
        Assert.Contains("onInvItemSelection[1] = [{duration: 10, difference: 0, diffRating: 0, value: 40, text: \"$health\"}, "
            + "{difference: 0, diffRating: 0, value: 0.10000000149011612, text: \"$wt\"}]", TestPlayer.Output);

        // Junk lists its components first; apparel lights its paperdoll, power armour none.
        TestPlayer.Type("onInvItemSelection 2 [] [] {}", "onInvItemSelection 5 [] [] {}", "onInvItemSelection 8 [] [] {}");
        Assert.Contains("[{difference: 0, text: \"\", value: \"\", components: [{text: \"Steel\", count: 3, favorite: false}, "
            + "{text: \"Gear\", count: 2, favorite: true}]}, {difference: 0, diffRating: 0, value: 3, text: \"$wt\"}]", TestPlayer.Output);
        Assert.Contains("onInvItemSelection[2] = [false, true, false, false]", TestPlayer.Output);
        Assert.Contains("onInvItemSelection[2] = [false, false, false, false]", TestPlayer.Output);
    }

    [Fact]
    public void UseDropFavouriteSortAndTagReachTheGame()
    {
        using PipboySession session = new PipboySession("127.0.0.82");
        TestPlayer.Type("onNewPage 1", "onNewTab 2");

        TestPlayer.Type("SelectItem 9");
        Assert.True(session.Command("UseItem", "[5005,0,1]"));
        TestPlayer.Type("ItemDrop 12 2");
        Assert.True(session.Command("DropItem", "[5030,2,1,[0]]"));
        TestPlayer.Type("UseStimpak", "UseRadaway");
        Assert.True(session.Command("UseItem", "[5001,0,1]"));
        Assert.True(session.Command("UseItem", "[5004,0,1]"));
        TestPlayer.Type("ToggleComponentFavorite 600");
        Assert.True(session.Command("ToggleComponentFavorite", "[600,1]"));

        // A free slot is asked for; the slot the item already holds clears it (-2).
        TestPlayer.Type("ShowHotkeys 4 {}", "SetQuickkey 4 4", "SetQuickkey 7 0");
        Assert.True(session.Command("SetFavorite", "[5003,[0],4,1]"));
        Assert.True(session.Command("SetFavorite", "[5000,[0],-2,1]"));

        // Sorting sends the tab; the result brings the selected item's place in the list to the
        // page, on the main thread.
        int sortedOn = 0;
        SFObject page = new SFObject("Object", false);
        page.Members["onSortcomplete"] = new Func<object[], object>(args => sortedOn = Environment.CurrentManagedThreadId);
        TestPlayer.Type("onInvItemSelection 3 [] [] {}");
        Scaleform.GFx.ExternalInterface.Call(SFExports.FrontMovieId, "SortItemList", page);
        Assert.True(session.Command("SortInventory", "[2]"));
        Assert.True(TestPlayer.WaitFor("onSortcomplete(3)"));
        Assert.Equal(Environment.CurrentManagedThreadId, sortedOn);
    }
}
