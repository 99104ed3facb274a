/*
 * Walks the settings screen of a connected PC session: the connection details it shows, the three
 * links it opens, reconnecting only from an offline channel, and the move to display-mode
 * selection.
 */
using Xunit;

[Collection("Engine")]
public class SettingsTests
{
    [Fact]
    public void SettingsShowTheConnectionOpenLinksAndLeadToOfflineReconnectionAndDisplayModes()
    {
        // The TestServer serves holotapes.json on its own address and is stopped when the block
        // ends.
        using (new TestServer("127.0.0.102", "holotapes.json"))
        {
            TestServer.Connect("127.0.0.102");
            TestPlayer.Type("OnSettingsSelected @root", "OnPrivacyLinkSelected", "OnTosLinkSelected", "OnEulaLinkSelected", "OnReconnectSelected");
            foreach (string line in new[] { "SetSavedIP(\"127.0.0.102\")", "SetIsOffline(false)", "SetDeviceSupportedByHardware(true)",
                "OpenURL http://www.game-website.example/privacy", "OpenURL http://www.game-website.example/terms", "OpenURL http://www.game-website.example/eula" })
            {
                Assert.Contains(line, TestPlayer.Output);
            }
            // Reconnecting is only for an offline channel.
            Assert.Equal(FlowState.PipboyMain, FlowManager.Instance.State);

            // Switching to offline mode and continuing reopens PipboyMenu.swf; WaitAfter only
            // counts that line when it is printed after these typed lines.
            Assert.True(TestServer.WaitAfter(new[] { "OnChangeConnectionSelected", "DispatchToMenu OnOfflineModeSelected []", "DispatchToMenu OnContinueSelected []" }, "PipboyMenu.swf: SetPlatform"));
            TestPlayer.Type("OnSettingsSelected @root");
            Assert.Contains("SetIsOffline(true)", TestPlayer.Output);
            Assert.True(TestServer.WaitAfter(new[] { "OnReconnectSelected" }, "PipboyMenu.swf: SetPlatform"));
            // Two Connection.Success events, one for the first connection and one for the
            // reconnect from offline; splitting on the text gives one more piece than there are
            // matches.
            Assert.Equal(2, TestPlayer.Output.Split("Connection.Success").Length - 1);

            TestPlayer.Type("OnChangeDisplaySelected");
            Assert.Equal(FlowState.SelectDisplayMode, FlowManager.Instance.State);
        }
    }
}
