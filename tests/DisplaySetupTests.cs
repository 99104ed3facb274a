using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DisplaySetupTests
{
    /// <summary>
    /// Hardware mode, past the docking instructions, to the adjustment screen.
    /// </summary>
    private static ScaleformRenderTextureSetup OpenAdjustment(params string[] options)
    {
        TestPlayer.Start(options);
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [0]", "DispatchToMenu OnAnimationStarted []", "DispatchToMenu OnContinueSelected []");
        Assert.Contains("[Audio] PlayOneShot HardwareInstructionsAnim", TestPlayer.Output);
        return ScreenOf("DisplaySetup.swf");
    }

    private static ScaleformRenderTextureSetup ScreenOf(string swf)
    {
        return Object.FindObjectsOfType(typeof(ScaleformRenderTextureSetup)).Cast<ScaleformRenderTextureSetup>().Single(s => s.name == swf);
    }

    /// <summary>
    /// A drag's four frames: typed lines run three.
    /// </summary>
    private static void Drag(string points)
    {
        TestPlayer.Type("drag " + points);
        TestPlayer.Frames(1);
    }

    private static void Placed(HardwareDisplaySettings settings, float scale, float x, float y)
    {
        Assert.Equal(scale, settings.Scale, 3);
        Assert.Equal(x, settings.Offset.x, 3);
        Assert.Equal(y, settings.Offset.y, 3);
    }

    [Fact]
    public void DragMovesPinchScalesWithinTheViewAndSaveGivesTheMenusThePlacement()
    {
        ScaleformRenderTextureSetup screen = OpenAdjustment();
        // No preset for this device: the default height, raised to 1.5 inches of the 2.25 inch
        // high screen (view 10 units, 72 pixels a unit).
        Placed(screen.HardwareSetting, 6.667f, 0f, 0f);
        Drag("640 360 740 410");
        Placed(screen.HardwareSetting, 6.667f, 1.389f, 0.694f);
        // Fingers 200 then 280 pixels apart: 1.4 times taller, pushed back inside the view.
        Drag("540 360 500 360 740 360 780 360");
        Placed(screen.HardwareSetting, 9.333f, 0.593f, 0.333f);
        // No taller than the view, no smaller than 1.5 inches, no part out of the view.
        Drag("540 360 300 360 740 360 980 360");
        Placed(screen.HardwareSetting, 10f, 0f, 0f);
        Drag("300 360 540 360 980 360 740 360");
        Placed(screen.HardwareSetting, 6.667f, 0f, 0f);
        Drag("640 360 1280 720");
        Placed(screen.HardwareSetting, 6.667f, 2.963f, 1.667f);

        TestPlayer.Type("OnItemSelected 1");
        Placed(screen.HardwareSetting, 6.667f, 0f, 0f);
        TestPlayer.Type("OnItemSelected 2");
        Assert.Equal(FlowState.DockingInstruction, FlowManager.Instance.State);

        TestPlayer.Type("DispatchToMenu OnContinueSelected []");
        Drag("640 360 600 300");
        TestPlayer.Type("OnItemSelected 0");
        Assert.Equal(ePipboyDisplayMode.Hardware, AppSettings.DefaultDisplayMode);
        Placed(AppSettings.HardwareDisplaySettings, 6.667f, -0.556f, -0.833f);
        Assert.Equal(FlowState.SelectPlatform, FlowManager.Instance.State);
        // The adjustment screens, sub-menus, went with the menus they were opened over.
        Assert.Empty(Object.FindObjectsOfType(typeof(DisplayAdjustmentSubMenu)));
        Transform picture = ScreenOf("IntroMenu.swf").Renderer.transform;
        Placed(new HardwareDisplaySettings { Scale = picture.localScale.y, Offset = picture.position }, 6.667f, -0.556f, -0.833f);
        Assert.Equal(6.667f * 16f / 9f, picture.localScale.x, 3);
    }

    [Fact]
    public void TheDeviceModelsPresetPlacesThePictureAsItIs()
    {
        Placed(OpenAdjustment("--device-model", "LGE Nexus 5").HardwareSetting, 5.3f, 0f, -0.1f);
        Assert.Contains("[Log] Nexus5", TestPlayer.Output);
    }
}
