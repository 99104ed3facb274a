/*
 * Checks two Scaleform helpers: how DispatchToMenu looks for a handler on the current menu and
 * then on its sub-menus, logging an error when none has the method, and how
 * VersionedAssetsDictionary picks a movie path for a game version.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScaleformTests
{
    [Fact]
    public void DispatchToMenuReachesTheMenuThenItsSubMenus()
    {
        TestPlayer.Start();
        // These three lines end on the exit-app confirmation reached from the connection screens.
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "back");
        Assert.Equal(FlowState.ConnectionExitAppConfirm, FlowManager.Instance.State);

        // The exit popup is a sub-menu of the platform selection: only it has the handler.
        TestPlayer.Type("DispatchToMenu OnPopupItemSelected [0]", "DispatchToMenu OnNothing []");
        Assert.Equal(FlowState.SelectPlatform, FlowManager.Instance.State);
        Assert.Contains("[Error] IntroMenu invoke couldnt finish because method \"OnNothing\" not found!", TestPlayer.Output);
    }

    [Fact]
    public void CompatibleVersionPathIsTheNewestNotAboveTheGames()
    {
        VersionedAssetsDictionary assets = ScriptableObject.CreateInstance<VersionedAssetsDictionary>();
        Scene.Set(assets, "_assets", new List<VersionedAssetsDictionary.VersionedAsset>
        {
            new VersionedAssetsDictionary.VersionedAsset { Path = "Map.swf", Version = new Version("1.4.0.0"), VersionedPath = "1.4/Map.swf" },
            new VersionedAssetsDictionary.VersionedAsset { Path = "Map.swf", Version = new Version("1.2.0.0"), VersionedPath = "1.2/Map.swf" },
        });
        // Init runs after _assets is filled, so the lookups below work on both entries.
        assets.Init();

        Assert.Equal("Map.swf", assets.GetCompatibleVersionPath("Map.swf", new Version("1.1.9.0")));
        Assert.Equal("1.2/Map.swf", assets.GetCompatibleVersionPath("Map.swf", new Version("1.2.0.0")));
        Assert.Equal("1.2/Map.swf", assets.GetCompatibleVersionPath("Map.swf", new Version("1.3.0.0")));
        Assert.Equal("1.4/Map.swf", assets.GetCompatibleVersionPath("Map.swf", null));
    }
}
