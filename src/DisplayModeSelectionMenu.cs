/// <summary>
/// Shows the display-mode page of the intro movie, hides that page's back button, turns on its skip
/// toggle and keeps a handle to the page until disposal. Choosing hardware or fullscreen fires the
/// matching flow trigger, and the skip id fires nothing here.
/// </summary>
public class DisplayModeSelectionMenu : CompanionFlashMenu<IntroMenuMovie>
{
	private enum eButtonId
	{
		HardwareMode,
		FullscreenMode,
		SkipNextTime
	}

	private Scaleform.Value _currentPage;

	public DisplayModeSelectionMenu() { }

	protected internal DisplayModeSelectionMenu(System.UIntPtr dummy) : base(dummy) { }

	protected override void OnFlashReady()
	{
		base.OnFlashReady();
		_movie.ChangePage(eIntroMenuPageIds.DisplayMode);
		using (Scaleform.Value pagesArray = RootMovieClip.GetMember("pages", "DisplayModeSelection::Pages"))
		{
			// This page handle outlives the using block that frees the pages array, so Dispose has
			// to release it.
			_currentPage = pagesArray.GetElement((uint)eIntroMenuPageIds.DisplayMode, "DisplayModeSelection::DisplayMode");
		}
		_currentPage.Invoke("SetBackButtonVisibility", false);
		_currentPage.Invoke("SetSkipToggleState", true);
	}

	protected override void Dispose(bool disposing)
	{
		_currentPage.Dispose();
		base.Dispose(disposing);
	}

	public override object GetContextData()
	{
		return null;
	}

	public void OnItemSelected(int itemID)
	{
		switch ((eButtonId)itemID)
		{
		case eButtonId.FullscreenMode:
			FlowTrigger.DisplayModeIsFullscreen.Fire();
			break;
		case eButtonId.HardwareMode:
			FlowTrigger.DisplayModeIsHardware.Fire();
			break;
		}
	}

	public void OnBackSelected()
	{
		FlowTrigger.BackButton.Fire();
	}
}
