using System.IO;
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;
using Xunit;

// The engine's frame loop and IMGUI are static: tests that run frames share one collection.
[Collection("Engine")]
public class DebugMenuTests
{
    private class Target
    {
        [DebugMenuInspect("Count")]
        public int _count = 41;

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
        Assert.Equal(42, target._count);
        Assert.Contains("Label: 42", GUI.LastFrame);

        Click("Back");
        Assert.Contains("Box: Debug Menu", GUI.LastFrame);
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

        menu.SetTop(new Page("Three"));
        Engine.RunFrame(0.02f);
        Assert.Contains("Box: Three", GUI.LastFrame);

        menu.Pop();
        Engine.RunFrame(0.02f);
        Assert.Contains("Box: One", GUI.LastFrame);

        menu.Pop();
        menu.Pop();
        Engine.RunFrame(0.02f);
        Assert.Contains("Box: Debug Menu", GUI.LastFrame);
        menu.Hide();
    }

    [Fact]
    public void MinigamesCheatUnlocksAndLocksAll()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "debugmenu-tests");
        Menu();
        MinigamesCheat cheat = new GameObject("Cheat").AddComponent<MinigamesCheat>();
        Engine.RunFrame(0.02f);

        Click("Minigames");
        Click("Unlock all");
        Assert.True(AppSettings.IsMinigameUnlocked(eMinigame.Grognak));
        Click("Lock all");
        Assert.False(AppSettings.IsMinigameUnlocked(eMinigame.AtomicCommand));
        Assert.False(AppSettings.IsMinigameUnlocked(eMinigame.Grognak));

        Click("Back");
        Object.Destroy(cheat);
        Engine.RunFrame(0.02f);
        Assert.DoesNotContain("Button: Minigames", GUI.LastFrame);
        DebugMenu.Instance.Hide();
    }
}
