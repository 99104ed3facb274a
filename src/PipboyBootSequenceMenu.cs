/// <summary>
/// Plays the boot sequence movie from init and allows the menu transition once it finishes.
/// </summary>
public class PipboyBootSequenceMenu : CompanionFlashMenu<PipboyBootSequenceMovie>
{
	public bool HasFinished { get; private set; }

	public override bool IsTransitionAllowed
	{
		get
		{
			return HasFinished;
		}
	}

	public override void Init(MenuManager manager)
	{
		base.Init(manager);
		_movie.OnFinish += OnFinish;
		_movie.SetPaused(false);
	}

	public void Update()
	{
	}

	private void OnFinish()
	{
		// Detaching first means later finish events from the movie are ignored.
		_movie.OnFinish -= OnFinish;
		HasFinished = true;
		_movie.SetPaused(true);
	}
}
