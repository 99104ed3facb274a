/*
 * Shows the minigame tutorial overlay and dismisses it when a touch that began while it was
 * watching ends. On init it takes the screen renderer's material to tint, and once Flash is ready
 * it passes the screen size and dpi to the movie. Hiding notifies the parent minigame menu before
 * firing the flow trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinigameTutorialOverlayMenu : CompanionFlashMenu<MinigameTutorialOverlayMovie>
{
	private Material _material = null;
	/// <summary>
	/// Finger ids whose Began phase was seen here; only these can dismiss the overlay.
	/// </summary>
	private List<int> _fingers = new List<int>();

	public MinigameTutorialOverlayMenu() { }

	protected internal MinigameTutorialOverlayMenu(System.UIntPtr dummy) : base(dummy) { }

	public override void Init(MenuManager manager)
	{
		base.Init(manager);

		if(_screen != null)
		{
			_material = _screen.GetComponentInChildren<Renderer>().material;
			
			SetPipboyEffectColor(AppSettings.PipboyEffectColor);
		}
	}

	protected override void OnFlashReady()
	{
		if(RootMovieClip != null)
		{
			RootMovieClip.Invoke("SetScreenInfo", Screen.width, Screen.height, Screen.dpi);
		}
	}

	public void Update()
	{
		if(RootMovieClip != null)
		{
			for(int i = 0; i < Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				
				bool alreadyCaptured = _fingers.Contains(touch.fingerId);
				
				if(!alreadyCaptured && touch.phase == TouchPhase.Began)
				{
					_fingers.Add(touch.fingerId);
				}
				else if(alreadyCaptured && (touch.phase == TouchPhase.Canceled))
				{
					// A canceled touch drops the finger without hiding the overlay.
					_fingers.Remove(touch.fingerId);
				}
				else if(alreadyCaptured && (touch.phase == TouchPhase.Ended))
				{
					_fingers.Remove(touch.fingerId);
	
					HideOverlay();
				}
			}
		}
	}

	private void HideOverlay()
	{
		(Parent as MinigameMenu).OnTutorialOverlayHiding();
		
		FlowTrigger.HideMinigameTutorialOverlay.Fire();
	}

	protected override void SetPipboyEffectColor(Color color)
	{
		if(_material == null)
			return;

		// When NeverAsserted is false, the requested colour is ignored and the emission is set to
		// red.
		if(DebugTools.NeverAsserted)
			_material.SetColor("_EmisColor", color);
		else
			_material.SetColor("_EmisColor", Color.red);
	}
}
