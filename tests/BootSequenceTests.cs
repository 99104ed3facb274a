/*
 * Drives the player with typed commands through the boot sequence, checking the audio log, the
 * post effect's material, the version label in the debug menu and the flow state at the end. The
 * material follows AppSettings.PipboyEffectColor even when it changes after boot, and hiding the
 * boot menu leads to the display-mode choice and the IntroMenu.swf screen.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BootSequenceTests
{
    [Fact]
    public void BootSequencePlaysItsSoundsUnderTheEffectColourAndEndsInTheDisplayModeChoice()
    {
        TestPlayer.Start();
        TestPlayer.Type("PlaySound UIPipBoyBootSequenceA", "PlaySound UIPipBoyBootSequenceC", "SetTint @root");
        Assert.Contains("[Audio] PlayOneShot BootSequenceA", TestPlayer.Output);
        Assert.Contains("[Audio] PlayOneShot BootSequenceC", TestPlayer.Output);
        Assert.DoesNotContain("no C# method", TestPlayer.Output);

        // Finds the single PipboyPostEffect component and takes the material from the Renderer on
        // the same object. The shader name and the _Color property are then checked against it.
        Material material = ((Component)Object.FindObjectOfType(typeof(PipboyPostEffect))).GetComponent<Renderer>().material;
        Assert.Equal("Pipboy/PostEffect WP8", material.shader.name);
        Assert.NotEqual(0f, material.GetFloat("_Brightness"));
        Assert.True(AppSettings.PipboyEffectColor == material.GetColor("_Color"));
        // As the game's status changes it: the open menus' effect follows.
        AppSettings.PipboyEffectColor = new Color(1f, 0.5f, 0.25f);
        Assert.True(new Color(1f, 0.5f, 0.25f) == material.GetColor("_Color"));

        // The corner touch opens the debug menu, and its Version entry draws the version label
        // into the last IMGUI frame.
        TestPlayer.Type("touch 1260 700", "click Version");
        Assert.Contains("Label: 1.0.0", GUI.LastFrame);

        TestPlayer.Type("HideMenu");
        Assert.Equal(FlowState.SelectDisplayMode, FlowManager.Instance.State);
        Assert.Contains("created: IntroMenu.swf", TestPlayer.Output);
    }
}
