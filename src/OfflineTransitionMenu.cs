/// <summary>
/// Shows the intro movie's offline-transition page and holds the menu transition until continue is
/// selected.
/// </summary>
public class OfflineTransitionMenu : CompanionFlashMenu<IntroMenuMovie>
{
	private bool _isTransitionAllowed;

	public override bool IsTransitionAllowed
	{
		get
		{
			return _isTransitionAllowed;
		}
	}

	public override void Open(object context)
	{
		// The gate is reset on every open, so reopening the menu blocks the transition again until
		// continue is chosen.
		_isTransitionAllowed = false;
		base.Open(context);
		ManagerSingleton<AudioManager>.Instance.AudioEvents.ConnectionSuccessful.PlayOneShot();
	}

	protected override void OnFlashReady()
	{
		base.OnFlashReady();
		_movie.ChangePage(eIntroMenuPageIds.OfflineTransition);
	}

	public override object GetContextData()
	{
		return null;
	}

	public void OnContinueSelected()
	{
		_isTransitionAllowed = true;
	}
}
