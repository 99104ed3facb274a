/*
 * Tests the FlowManager's start paths with typed commands: boot into platform selection, a
 * large-screen start, and a start with a saved connection that fails. It also checks that a
 * trigger fired inside a transition handler is queued. Also covered: AppSettings surviving a
 * preferences reload, eLanguage code lookup, and FontConfigManager text lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FlowTests
{
    [Fact]
    public void BootSequenceEndsInPlatformSelection()
    {
        TestPlayer.Start();
        Assert.Contains("created: BootSequence.swf", TestPlayer.Output);

        // HideMenu ends the boot screen, and item 1 is the full-screen choice reported in the
        // Swrve event below.
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]");

        Assert.Equal(FlowState.SelectPlatform, FlowManager.Instance.State);
        Assert.Contains("[Swrve] event DisplayMode.Selected {\"mode\":\"FullScreen\",\"mandatory\":\"true\",\"previouslySet\":\"false\"}", TestPlayer.Output);
        Assert.Contains("IntroMenu.swf: GoToPage(" + (int)eIntroMenuPageIds.PlatformSelect + ")", TestPlayer.Output);
    }

    [Fact]
    public void WithoutASavedConnectionADeviceTooLargeForTheDockGoesToPlatformSelection()
    {
        // With a logical DPI of 100 the start skips the display-mode choice, and no DisplayMode
        // event is sent.
        TestPlayer.Start("--dpi", "100");

        Assert.Equal(FlowState.SelectPlatform, FlowManager.Instance.State);
        Assert.DoesNotContain("DisplayMode.Selected", TestPlayer.Output);
    }

    [Fact]
    public void WithASavedConnectionTheStartAttemptsItAndOffersTheLastConnectionMenu()
    {
        TestPlayer.Start();
        AppSettings.SaveSuccessfulConnection("127.0.0.68", ePlatform.PC, false);
        // Restarting on the same data folder reads the connection saved by the first start.
        TestPlayer.Start("--data", TestPlayer.DataFolder);

        // Nothing listens at the saved address.
        Assert.True(TestPlayer.WaitFor("[Swrve] event Connection.Failed {\"platform\":\"PC\",\"rejected\":\"false\"}"));
        // IsLastConnectionAttempt stays true while the failed saved connection is being handled.
        Assert.True(FlowState.IsLastConnectionAttempt);
        TestPlayer.Type("HideMenu");
        Assert.Equal(FlowState.HandleLastConnectionFailed, FlowManager.Instance.State);
        Assert.Contains("[{id: 0, label: \"$Companion_ChangeConnection\"}, {id: 1, label: \"$Companion_Retry\"}, {id: 2, label: \"$Companion_GoOffline\"}]", TestPlayer.Output);
    }

    [Fact]
    public void ATriggerFiredDuringATransitionRunsAfterIt()
    {
        TestPlayer.Start("--dpi", "100");
        List<string> log = new List<string>();
        // On the first transition, the handler fires BackButton again. "fired" is logged before
        // the second destination, which shows the nested trigger runs only after the current
        // transition completes.
        FlowManager.Instance.OnTransitioned += t =>
        {
            log.Add(t.Destination.Name);
            if (log.Count == 1)
            {
                FlowTrigger.BackButton.Fire();
                log.Add("fired");
            }
        };

        FlowTrigger.BackButton.Fire();

        Assert.Equal(new[] { "ConnectionExitAppConfirm", "fired", "SelectPlatform" }, log);
    }

    [Fact]
    public void AppSettingsKeepASuccessfulConnectionAcrossAReload()
    {
        TestPlayer.Start();
        AppSettings.SaveSuccessfulConnection("127.0.0.68", ePlatform.PS4, true);

        // Reload re-reads the saved preferences, so these values must have been written to storage
        // rather than only cached.
        PlayerPrefs.Reload();

        Assert.True(AppSettings.HasSuccessfulIP);
        Assert.Equal("127.0.0.68", AppSettings.LastSuccessFulIP);
        Assert.Equal(ePlatform.PS4, AppSettings.LastSuccessFulPlatform);
        Assert.True(AppSettings.LastSuccessfulIPRequiresAuthentication);
    }

    [Fact]
    public void LanguageFromItsCodeIsEnglishWhenUnknown()
    {
        // The lookup ignores case, and an unknown code falls back to eLanguage.English.
        Assert.Equal("fr", eLanguage.GetLanguageFromCode("FR").Code);
        Assert.Same(eLanguage.English, eLanguage.GetLanguageFromCode("xx"));
    }

    [Fact]
    public void GetTextReadsTheShippedStrings()
    {
        TestPlayer.Start();
        FontConfigManager.Instance.SetLanguage(eLanguage.English);

        Assert.Equal("Failed", FontConfigManager.Instance.GetText("$Companion_QuestObjectiveFailed"));
    }
}
