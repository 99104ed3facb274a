/// <summary>
/// Pipboy-unavailable menu that shows the NoPipboyFound message.
/// </summary>
public class NoPipboyFoundMenu : PipboyUnavailableMenu
{
	protected override eMessage Message { get { return eMessage.NoPipboyFound; } }
}
