using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GFxUnity3D;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScaleformTests
{
    [Fact]
    public void DispatchToMenuReachesTheMenuThenItsSubMenus()
    {
        TestPlayer.Start();
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "back");
        Assert.Equal(FlowState.ConnectionExitAppConfirm, FlowManager.Instance.State);

        // The exit popup is a sub-menu of the platform selection: only it has the handler.
        TestPlayer.Type("DispatchToMenu OnPopupItemSelected [0]", "DispatchToMenu OnNothing []");
        Assert.Equal(FlowState.SelectPlatform, FlowManager.Instance.State);
        Assert.Contains("[Error] IntroMenu invoke couldnt finish because method \"OnNothing\" not found!", TestPlayer.Output);
    }

    [Fact]
    public void PipboyMovieFillsItsDataObjectWithStatsAndPlayerInfo()
    {
        string repo = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(repo, "stubs")))
        {
            repo = Path.GetDirectoryName(repo.TrimEnd('/'));
        }
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), "--state", Path.Combine(repo, "stubs/GameServer/state.json"), "--bind", "127.0.0.51" })
        {
            start.ArgumentList.Add(arg);
        }
        using (Process server = Process.Start(start))
        {
            try
            {
                server.StandardOutput.ReadLine();
                TestPlayer.Start("--discovery", "127.0.0.51");
                TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "DispatchToMenu OnItemSelected [0]");
                Assert.True(TestPlayer.WaitFor("SetList(["));
                TestPlayer.Type("DispatchToMenu OnListItemSelected [0]");
                Assert.True(TestPlayer.WaitFor("Connection.Success"));
                TestPlayer.Type("DispatchToMenu OnPopupAnimFinished []");
                Assert.True(TestPlayer.WaitFor("PipboyMenu.swf: SetPlatform(4, false)"));

                // The movie hands its data object, with the arrays its clips bind to.
                SFObject data = new SFObject("Object", false);
                foreach (string array in new[] { "ActiveEffects", "TotalDamages", "TotalResists", "SlotResists" })
                {
                    data.Members[array] = new List<object>();
                }
                Scaleform.GFx.ExternalInterface.Call(SFExports.GetMovieIds().Last(), "PopulatePipboyInfoObj", data);
                TestPlayer.Frames(1);

                Assert.Contains("PipboyMenu.swf: InvalidatePartialData(" + (int)(uint)(eUpdateMask.Stats | eUpdateMask.PlayerInfo) + ")", TestPlayer.Output);
                Assert.Equal(0.0, data.Members["CurrentPage"]);
                Assert.Equal(3.0, data.Members["StimpakCount"]);
                Assert.Equal(60.0, data.Members["RLegCondition"]);
                SFObject effect = (SFObject)Assert.Single((List<object>)data.Members["ActiveEffects"]);
                Assert.Equal("Tonic", effect.Members["text"]);
                SFObject subEffect = (SFObject)Assert.Single((List<object>)effect.Members["effects"]);
                Assert.Equal("Strength", subEffect.Members["text"]);
                Assert.Equal(120.0, subEffect.Members["duration"]);

                Assert.Equal(95.0, data.Members["CurrHP"]);
                Assert.Equal(340.0, data.Members["Caps"]);
                SFObject damage = (SFObject)Assert.Single((List<object>)data.Members["TotalDamages"]);
                Assert.Equal(18.0, damage.Members["value"]);
                Assert.Equal(new[] { 1, 2 }, ((List<object>)data.Members["SlotResists"]).Select(slot => ((List<object>)slot).Count));
            }
            finally
            {
                server.Kill();
            }
        }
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
        assets.Init();

        Assert.Equal("Map.swf", assets.GetCompatibleVersionPath("Map.swf", new Version("1.1.9.0")));
        Assert.Equal("1.2/Map.swf", assets.GetCompatibleVersionPath("Map.swf", new Version("1.2.0.0")));
        Assert.Equal("1.2/Map.swf", assets.GetCompatibleVersionPath("Map.swf", new Version("1.3.0.0")));
        Assert.Equal("1.4/Map.swf", assets.GetCompatibleVersionPath("Map.swf", null));
    }
}
