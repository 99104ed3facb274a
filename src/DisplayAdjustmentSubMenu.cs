/*
 * Wraps the display setup movie as a menu. Once the Flash content is ready, it enables and resets
 * the display setup manager and subscribes to the movie's button events. Close undoes both of
 * these. Button ids map to save-and-acknowledge, reset or back.
 */
using UnityEngine;

public class DisplayAdjustmentSubMenu : CompanionFlashMenu<DisplaySetupMovie>
{
	private enum eButtonId
	{
		SaveAndContinue,
		Reset,
		Cancel
	}

	public DisplayAdjustmentSubMenu() { }

	protected internal DisplayAdjustmentSubMenu(System.UIntPtr dummy) : base(dummy) { }

	protected override void OnFlashReady()
	{
		base.OnFlashReady();
		_displaySetupManager.enabled = true;
		_displaySetupManager.Init();
		_displaySetupManager.ResetSetup();
		_movie.OnButtonSelected += OnItemSelected;
	}

	public override void Close()
	{
		_displaySetupManager.enabled = false;
		_movie.OnButtonSelected -= OnItemSelected;
		base.Close();
	}

	public override object GetContextData()
	{
		return _movie;
	}

	public void OnItemSelected(int itemID)
	{
		switch ((eButtonId)itemID)
		{
		case eButtonId.SaveAndContinue:
			_displaySetupManager.SaveSetup();
			FlowTrigger.DisplayPlacementAck.Fire();
			break;
		case eButtonId.Reset:
			_displaySetupManager.ResetSetup();
			break;
		case eButtonId.Cancel:
			FlowTrigger.BackButton.Fire();
			break;
		}
	}

	/// <summary>
	/// The render texture scale equals the camera's full orthographic height; for example, a size
	/// of 5 gives 10.
	/// </summary>
	protected override float GetRenderTextureScale()
	{
		return Camera.main.orthographicSize * 2f;
	}
}
