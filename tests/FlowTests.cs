using Xunit;

[Collection("Engine")]
public class FlowTests
{
    [Fact]
    public void BootSequenceEndsInPlatformSelection()
    {
        TestPlayer.Start();
        Assert.Contains("created: BootSequence.swf", TestPlayer.Output);

        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]");

        Assert.Equal(FlowState.SelectPlatform, FlowManager.Instance.State);
        Assert.Contains("[Swrve] event DisplayMode.Selected {\"mode\":\"FullScreen\",\"mandatory\":\"true\",\"previouslySet\":\"false\"}", TestPlayer.Output);
        Assert.Contains("IntroMenu.swf: GoToPage(" + (int)eIntroMenuPageIds.PlatformSelect + ")", TestPlayer.Output);
    }
}
