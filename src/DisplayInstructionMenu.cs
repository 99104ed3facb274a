/// <summary>
/// Switches the intro movie to its hardware instruction page once Flash is ready, replays the
/// instruction animation sound each time the animation starts, and turns back or continue
/// selections into flow triggers.
/// </summary>
public class DisplayInstructionMenu : CompanionFlashMenu<IntroMenuMovie>
{
	public DisplayInstructionMenu() { }

	protected internal DisplayInstructionMenu(System.UIntPtr dummy) : base(dummy) { }

	protected override void OnFlashReady()
	{
		base.OnFlashReady();
		_movie.ChangePage(eIntroMenuPageIds.HardwareInstruction);
	}

	public void OnAnimationStarted()
	{
		// Stopping first keeps a restarted animation from layering a second copy of the sound.
		ManagerSingleton<AudioManager>.Instance.AudioEvents.HardwareInstructionsAnim.Stop();
		ManagerSingleton<AudioManager>.Instance.AudioEvents.HardwareInstructionsAnim.PlayOneShot();
	}

	public override void Close()
	{
		base.Close();
		// The animation sound is stopped on close so it does not keep playing after the menu is
		// gone.
		ManagerSingleton<AudioManager>.Instance.AudioEvents.HardwareInstructionsAnim.Stop();
	}

	public void OnBackSelected()
	{
		FlowTrigger.BackButton.Fire();
	}

	public void OnContinueSelected()
	{
		FlowTrigger.DockingInstructionAck.Fire();
	}
}
