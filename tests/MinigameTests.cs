/*
 * Connects to a TestServer whose inventory holds some holotapes, and checks which minigames are
 * available. It then runs Grognak through typed commands for touches, pause, sound, save data,
 * high score and tutorial overlay, checking the calls and Swrve events logged. Finally the
 * server's closeHolotape brings the flow back to the Pip-Boy.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MinigameTests
{
    [Fact]
    public void HolotapesInTheInventoryUnlockGamesThatRunOnTouchesAndCloseBackToThePipboy()
    {
        using (new TestServer("127.0.0.101", "holotapes.json"))
        {
            // Connect brings the player to the Pip-Boy screen fed from holotapes.json.
            TestServer.Connect("127.0.0.101");
            TestPlayer.Type("OnHolotapeGamesSelected @root");
            // Form ids 70002 and 70005 are in the inventory: the 2nd and 5th of MinigameFormIds.
            foreach (string availability in new[] { "AtomicCommand\", false", "ZetaInvaders\", true", "PipFall\", false", "RedMenace\", false", "Grognak\", true" })
            {
                Assert.Contains("SetHolotapeGameAvailability(\"" + availability + ")", TestPlayer.Output);
            }

            TestPlayer.Type("OnHolotapeGameSelected Grognak");
            Assert.True(TestPlayer.WaitFor("MinigameGrognak.swf: InitProgram()"));
            // Each typed line stands for a call from the minigame; the next loop checks the
            // matching calls, sounds and events in the output.
            TestPlayer.Type("touch 320 180", "pause", "resume", "back", "registerSound GrognakFire", "playRegisteredSound 0", "playSound GrognakHit",
                "getSaveData map", "setSaveData map \"room 2\"", "getSaveData map", "setHighscore top 30", "getHighscore top", "sendMinigamePlayedEvent 30 2");
            foreach (string line in new[] { "[Swrve] event Minigame.Started {\"minigame\":\"Grognak\"}", "ProcessTouchBegan(0, 320, 180, 320, 540)",
                "ProcessTouchEnded(0, 320, 180, 320, 540)", "Pause(true)", "Pause(false)", "ConfirmQuit()", "[Audio] Play GrognakFire",
                "[Audio] PlayOneShot GrognakHit", "SetSaveData(null)", "SetSaveData(\"room 2\")", "SetHighscore(30)", "event Minigame.Played {\"minigame\":\"Grognak\"" })
            {
                Assert.Contains(line, TestPlayer.Output);
            }
            // setHighscore with the name "top" is stored under the PlayerPrefs key MiniGameHS_top.
            Assert.Equal(30, PlayerPrefs.GetInt("MiniGameHS_top"));

            TestPlayer.Type("showTutorialOverlay GrognakMap");
            Assert.Equal(FlowState.MinigameGrognakMapTutorial, FlowManager.Instance.State);
            // A touch while the tutorial overlay shows dismisses it and returns the flow to the
            // Grognak state.
            TestPlayer.Type("touch 100 100");
            Assert.Equal(FlowState.MinigameGrognak, FlowManager.Instance.State);
            Assert.Contains("SetTutorialOverlayShown(false)", TestPlayer.Output);

            // WaitAfter sends closeHolotape from the server and waits for PipboyMenu.swf's
            // SetPlatform call.
            Assert.True(TestServer.WaitAfter(new[] { "closeHolotape" }, "PipboyMenu.swf: SetPlatform"));
            Assert.Contains("destroyed: MinigameGrognak.swf", TestPlayer.Output);
            Assert.Equal(FlowState.PipboyMain, FlowManager.Instance.State);
        }
    }
}
