/*
 * Checks what SwrveManager prints for its analytics events, each test sending them to its own
 * StringWriter set as the SDK output. Also covers how AnalyticsRangeClassificator names the range
 * a value falls in, and checks that the glue classes create the app's types and call through GC
 * handles.
 */
using System.IO;
using System.Runtime.InteropServices;
using SELLARIA.WP8.SmartGlassPlugin;
using UnityEngine;
using UnityEngine.Internal;
using UnityEngine.Internal.Types;
using WinRTBridge;
using Xunit;

[Collection("Engine")]
public class SwrveTests
{
    /// <summary>
    /// A fresh GameObject and writer per test keep each test's event lines apart.
    /// </summary>
    private static SwrveManager NewManager(StringWriter output)
    {
        SwrveManager manager = new GameObject("Swrve").AddComponent<SwrveManager>();
        manager.SDK.Output = output;
        return manager;
    }

    private static string[] Lines(StringWriter output)
    {
        // TrimEnd drops the final newline so Split leaves no empty last entry; this relies on
        // NewLine being "\n".
        return output.ToString().TrimEnd().Split('\n');
    }

    [Fact]
    public void ConnectionEventsCarryPlatformLanguageVersionAndSessionRange()
    {
        StringWriter output = new StringWriter { NewLine = "\n" };
        SwrveManager manager = NewManager(output);
        manager.SendSuccessfulConnectionEvent(ePlatform.PC, eLanguage.English, new Version("1.2.10.0"));
        manager.SendFailedConnectionEvent(ePlatform.XboxOne, true);
        // 300.5 seconds falls in [300, 600[, a range closed at its lower end and open at its
        // upper.
        manager.SendDisconnectionEvent(ePlatform.PS4, 300.5f, FlowTrigger.ConnectionLost);
        Assert.Equal(new[]
        {
            "[Swrve] event Connection.Success {\"platform\":\"PC\",\"language\":\"en\",\"gameVersion\":\"1.2.10.0\"}",
            "[Swrve] event Connection.Failed {\"platform\":\"XboxOne\",\"rejected\":\"true\"}",
            "[Swrve] event Connection.Disconnected {\"platform\":\"PS4\",\"sessionLength\":\"[300, 600[\",\"trigger\":\"ConnectionLost\"}",
        }, Lines(output));
    }

    [Fact]
    public void MinigameEventsSendRangesOfTimesCountsAndScores()
    {
        StringWriter output = new StringWriter { NewLine = "\n" };
        SwrveManager manager = NewManager(output);
        manager.SendMinigameStartedEvent(eMinigame.PipFall);
        // 95 seconds of play fall in [60, 120[, and 3 games show as the single value [3].
        manager.SendMinigamePlayedEvent(eMinigame.PipFall, 95, 3);
        // Level 4 shows as [4] and 12500 falls in [10000, 15000[.
        manager.SendRedMenaceCompletedEvent(4, 12500);
        Assert.Equal(new[]
        {
            "[Swrve] event Minigame.Started {\"minigame\":\"PipFall\"}",
            "[Swrve] event Minigame.Played {\"minigame\":\"PipFall\",\"playTime\":\"[60, 120[\",\"games\":\"[3]\"}",
            "[Swrve] event Minigame.RedMenace.Completed {\"level\":\"[4]\",\"score\":\"[10000, 15000[\"}",
        }, Lines(output));
    }

    [Fact]
    public void InventoryCommandSendsPlayerLevelRangeAndTab()
    {
        StringWriter output = new StringWriter { NewLine = "\n" };
        // Level 12 falls in [10, 15[.
        NewManager(output).SendUseItemEvent(12, "aid");
        Assert.Equal("[Swrve] event Inventory.UseItem {\"playerLevel\":\"[10, 15[\",\"tab\":\"aid\"}", output.ToString().TrimEnd());
    }

    [Fact]
    public void ClassificatorAtEdgesAndPastTheLastRange()
    {
        // Steps of 5 from 0 to 25: anything below 0 is ]-inf, 0[, each range includes its lower
        // end, and 25 itself opens [25, +inf[.
        AnalyticsRangeClassificator ranges = AnalyticsRangeClassificator.FromStep(0, 5, 25);
        Assert.Equal("]-inf, 0[", ranges.GetClassification(-0.5));
        Assert.Equal("[0, 5[", ranges.GetClassification(4.99));
        Assert.Equal("[5, 10[", ranges.GetClassification(5));
        Assert.Equal("[20, 25[", ranges.GetClassification(24.9f));
        Assert.Equal("[25, +inf[", ranges.GetClassification(25));

        // From 50 in steps of 3 the grid reaches 98, and its last range is cut short at 100;
        // AddStep continues from 100 in steps of 20 up to 150.
        AnalyticsRangeClassificator offGrid = AnalyticsRangeClassificator.FromStep(50, 3, 100).AddStep(20, 150);
        Assert.Equal("[98, 100[", offGrid.GetClassification(99));
        Assert.Equal("[100, 120[", offGrid.GetClassification(100));
        Assert.Equal("[140, 150[", offGrid.GetClassification(149.5));
        Assert.Equal("[150, +inf[", offGrid.GetClassification(150));

        // The exact limit 7 is classified alone as [7], unlike 8, which opens [8, 10[.
        AnalyticsRangeClassificator specific = AnalyticsRangeClassificator.FromSpecificLimits(10, 7, 8);
        Assert.Equal("[7]", specific.GetClassification(7));
        Assert.Equal("[7, 8[", specific.GetClassification(7.5));
        Assert.Equal("[8, 10[", specific.GetClassification(8));
    }

    /// <summary>
    /// Fixed answers give the proxy call below a known result.
    /// </summary>
    private class Carrier : Swrve.Device.ICarrierInfo
    {
        public string GetName() { return "Carrier"; }
        public string GetIsoCountryCode() { return "fr"; }
        public string GetCarrierCode() { return "208"; }
    }

    [Fact]
    public unsafe void GlueCreatesTheAppsClassesAndCallsThroughHandles()
    {
        // The handle returned for 878 points at a type object whose CreateInstance makes a
        // SmartGlassPlugin; the GCHandle is freed once used.
        GCHandle type = GCHandle.FromIntPtr(UnityTypeHandles.GetUnityType(878));
        Assert.IsType<SmartGlassPlugin>(((UnityTypeBase)type.Target).CreateInstance());
        type.Free();
        Assert.IsType<AudioManager>(new AudioManagerActivator().CreateInstance());

        // The carrier becomes a long GC handle, GetCarrierCode2 returns its answer as another
        // handle, and GCHandleToObject turns that back into "208".
        long carrier = GCHandledObjects.ObjectToGCHandle(new Carrier());
        Assert.Equal("208", GCHandledObjects.GCHandleToObject(CarrierInfoProxy.GetCarrierCode2(carrier, null)));
    }
}
