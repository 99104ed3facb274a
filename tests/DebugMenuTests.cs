/*
 * Tests the IMGUI debug menu, both directly with pages it is given and as the player opens it from
 * the corner touch. Menu resets the engine and shows the one DebugMenu instance. Click queues a
 * click and runs two frames, and the assertions read GUI.LastFrame, the labels and buttons drawn
 * in the last frame. Shown reads the value drawn just after a member's label.
 */
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;
using Xunit;

// The engine's frame loop and IMGUI are static: tests that run frames share one collection.
[Collection("Engine")]
public class DebugMenuTests
{
    /// <summary>
    /// Gives ObjectPage one labelled field, one unlabelled private property and one invoke method
    /// to list.
    /// </summary>
    private class Target
    {
        [DebugMenuInspect("Count")]
        public int _count = 41;

        /// <summary>
        /// Without a label, the page shows the member's own name, as the Label: Name assertion
        /// checks.
        /// </summary>
        [DebugMenuInspect]
        private string Name
        {
            get { return "target"; }
        }

        [DebugMenuInvoke("Bump")]
        public void Bump()
        {
            _count++;
        }
    }

    /// <summary>
    /// After Engine.Shutdown, a DebugMenu is created only if no instance remains; the menu is then
    /// shown and returned.
    /// </summary>
    private static DebugMenu Menu()
    {
        Engine.Shutdown();
        if (DebugMenu.Instance == null)
        {
            new GameObject("DebugMenu").AddComponent<DebugMenu>();
        }
        DebugMenu.Instance.Show();
        return DebugMenu.Instance;
    }

    /// <summary>
    /// Queues the click and then runs two frames; the assertions after it rely on the last drawn
    /// frame already showing the click's effect.
    /// </summary>
    private static void Click(string label)
    {
        GUI.Click(label);
        Engine.RunFrame(0.02f);
        Engine.RunFrame(0.02f);
    }

    [Fact]
    public void PageListsInspectedMembersAndRunsInvokes()
    {
        Target target = new Target();
        ObjectPage page = new ObjectPage("Target", target);
        Menu().Add(page);
        Engine.RunFrame(0.02f);
        Assert.Contains("Button: Target", GUI.LastFrame);

        Click("Target");
        Assert.Contains("Box: Target", GUI.LastFrame);
        Assert.Contains("Label: Count", GUI.LastFrame);
        Assert.Contains("Label: 41", GUI.LastFrame);
        Assert.Contains("Label: Name", GUI.LastFrame);
        Assert.Contains("Label: target", GUI.LastFrame);

        Click("Bump");
        // The invoke changed the target object itself, and the frame drawn after it shows the new
        // value.
        Assert.Equal(42, target._count);
        Assert.Contains("Label: 42", GUI.LastFrame);

        Click("Back");
        Assert.Contains("Box: Debug Menu", GUI.LastFrame);
        // Removing the page keeps it off the menu instance, which Menu reuses in later tests when
        // it survives.
        DebugMenu.Instance.Remove(page);
        Click("Close");
        Assert.False(DebugMenu.Instance.IsVisible());
    }

    [Fact]
    public void PushPopAndTop()
    {
        DebugMenu menu = Menu();
        menu.Push(new Page("One"));
        menu.Push(new Page("Two"));
        Engine.RunFrame(0.02f);
        Assert.Contains("Box: Two", GUI.LastFrame);

        // SetTop replaces the top page, Two, so the stack becomes One then Three.
        menu.SetTop(new Page("Three"));
        Engine.RunFrame(0.02f);
        Assert.Contains("Box: Three", GUI.LastFrame);

        menu.Pop();
        Engine.RunFrame(0.02f);
        Assert.Contains("Box: One", GUI.LastFrame);

        menu.Pop();
        // A third Pop on the now-empty stack does not throw, and the root Debug Menu page is
        // drawn.
        menu.Pop();
        Engine.RunFrame(0.02f);
        Assert.Contains("Box: Debug Menu", GUI.LastFrame);
        menu.Hide();
    }

    /// <summary>
    /// The value shown beside an inspected member.
    /// </summary>
    private static string Shown(string member)
    {
        // GUI.LastFrame holds one entry per drawn control, and the member's value is the entry
        // right after its label.
        return GUI.LastFrame[GUI.LastFrame.IndexOf("Label: " + member) + 1];
    }

    [Fact]
    public void CornerOpensTheMenuWhosePagesShowManagersAndRunTheirInvokes()
    {
        TestPlayer.Start();
        TestPlayer.Type("HideMenu", "DispatchToMenu OnItemSelected [1]", "touch 1260 700", "click Flow Manager");
        Assert.Equal("Label: SelectPlatform", Shown("_debugState"));

        TestPlayer.Type("click Back", "click Network Manager", "click Toggle mock version");
        Assert.Equal("Label: True", Shown("_mockVersion"));
        TestPlayer.Type("click Toggle mock version");
        Assert.Equal("Label: False", Shown("_mockVersion"));

        TestPlayer.Type("click Back", "click Minigames", "click Unlock all");
        Assert.True(AppSettings.IsMinigameUnlocked(eMinigame.Grognak));
        TestPlayer.Type("click Lock all");
        Assert.False(AppSettings.IsMinigameUnlocked(eMinigame.AtomicCommand));
        Assert.False(AppSettings.IsMinigameUnlocked(eMinigame.Grognak));

        // Clear Player Pref empties the stored preferences, so the default display mode falls back
        // from FullScreen to Unknown.
        Assert.Equal(ePipboyDisplayMode.FullScreen, AppSettings.DefaultDisplayMode);
        TestPlayer.Type("click Back", "click PlayerPref", "click Clear Player Pref");
        Assert.Equal(ePipboyDisplayMode.Unknown, AppSettings.DefaultDisplayMode);

        TestPlayer.Type("click Back", "click Close");
        Assert.False(DebugMenu.Instance.IsVisible());
        // Once closed, the menu draws nothing at all in the frame.
        Assert.Empty(GUI.LastFrame);
    }
}
