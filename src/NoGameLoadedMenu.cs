/// <summary>
/// Pipboy-unavailable menu that shows the NoGameLoaded message.
/// </summary>
public class NoGameLoadedMenu : PipboyUnavailableMenu
{
	protected override eMessage Message { get { return eMessage.NoGameLoaded; } }
}
