/*
 * Shows the intro movie's Pipboy-unavailable page with the message that the subclass picks.
 */
using Scaleform;
using Scaleform.GFx;

public abstract class PipboyUnavailableMenu : CompanionFlashMenu<IntroMenuMovie>
{
	protected enum eMessage
	{
		NoGameLoaded = 0,
		NoPipboyFound = 1,
		Count = 2
	}

	private Value _page;

	protected abstract eMessage Message { get; }

	/// <summary>
	/// The page is taken by index from the root "pages" array, reset, given the message as an int
	/// (0 or 1), and then shown. The array handle is released at once, while _page is kept until
	/// Dispose.
	/// </summary>
	protected override void OnFlashReady()
	{
		base.OnFlashReady();
		using (Value pagesArray = RootMovieClip.GetMember("pages", "PipboyUnavailableMenu::PagesArray"))
		{
			_page = pagesArray.GetElement((uint)eIntroMenuPageIds.PipboyUnavailable, "PipboyUnavailableMenu::Page");
		}
		_page.Invoke("reset");
		_page.Invoke("setMessage", (int)Message);
		_movie.ChangePage(eIntroMenuPageIds.PipboyUnavailable);
	}

	protected override void Dispose(bool disposing)
	{
		if (_page != null)
		{
			_page.Dispose();
		}
		base.Dispose(disposing);
	}

	public override object GetContextData()
	{
		return null;
	}
}
