/*
 * Forwards a button id chosen in the movie to the OnButtonSelected callback, which starts as a
 * no-op so a selection before any subscription is harmless.
 */
using System;
using Scaleform;

public class DisplaySetupMovie : MenuMovie
{
	public Action<int> OnButtonSelected;

	public DisplaySetupMovie(SFManager sfmgr, SFMovieCreationParams cp) : base(sfmgr, cp)
	{
		OnButtonSelected = onButtonSelectedNull;
	}

	protected internal DisplaySetupMovie(UIntPtr dummy) : base(dummy) { }

	public void OnItemSelected(int buttonId)
	{
		OnButtonSelected(buttonId);
	}

	private static void onButtonSelectedNull(int buttonId)
	{
		//empty
	}
}
