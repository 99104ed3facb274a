/*
 * Renders a flash menu whose render texture scale and offset depend on full-screen mode, and tints
 * a post effect found under its screen. Init subscribes to assert and color-change events only
 * when a screen exists, and Dispose unsubscribes them. While DebugTools.NeverAsserted is false,
 * color updates apply red instead of the chosen color.
 */
using UnityEngine;

public class CompanionFlashMenu<T> : FlashMenu<T> where T : MenuMovie
{
	[SerializeField]
	protected bool _alwaysFullScreen;

	protected PipboyPostEffect PipboyPostEffect { get; private set; }

	public CompanionFlashMenu() { }

	protected internal CompanionFlashMenu(System.UIntPtr dummy) : base(dummy) { }

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);

		// Removing a handler that was never added, as when Init found no screen, does nothing for
		// C# events.
		DebugTools.OnAssert -= OnAssert;
		AppSettings.PipboyEffectColorChanged -= OnPipboyEffectColorChanged;
	}

	public override void Init(MenuManager manager)
	{
		base.Init(manager);

		if (_screen != null)
		{
			DebugTools.OnAssert += OnAssert;
			AppSettings.PipboyEffectColorChanged += OnPipboyEffectColorChanged;

			PipboyPostEffect = _screen.GetComponentInChildren<PipboyPostEffect>();
			// Applies the current setting at once, so the tint is right before any change event
			// fires.
			SetPipboyEffectColor(AppSettings.PipboyEffectColor);
		}
	}

	public override void Open(object context)
	{
		base.Open(context);

		// Only a root menu with no Parent sets landscape autorotation, and allows it only in full
		// screen.
		if (Parent == null)
		{
			// We manage auto-rotate in this class, because all main menus need to be rotated.
			Screen.autorotateToLandscapeLeft = IsFullScreen();
			Screen.autorotateToLandscapeRight = IsFullScreen();
		}
	}

	protected override float GetRenderTextureScale()
	{
		// Full screen scales to the main camera's view height, so an orthographicSize of 5 gives
		// 10.
		return IsFullScreen() ? Camera.main.orthographicSize * 2.0f : AppSettings.HardwareDisplaySettings.Scale;
	}

	protected override Vector2 GetRenderTextureOffset()
	{
		return IsFullScreen() ? Vector2.zero : AppSettings.HardwareDisplaySettings.Offset;
	}

	private bool IsFullScreen()
	{
		// An Unknown display mode counts as full screen, as does the serialized _alwaysFullScreen
		// flag.
		return _alwaysFullScreen || AppSettings.DefaultDisplayMode == ePipboyDisplayMode.FullScreen || AppSettings.DefaultDisplayMode == ePipboyDisplayMode.Unknown;
	}

	public void OnAssert(string message)
	{
		if (PipboyPostEffect != null)
		{
			PipboyPostEffect.SetColor(Color.red);
		}
	}

	protected virtual void SetPipboyEffectColor(Color color)
	{
		if (PipboyPostEffect == null)
		{
			return;
		}

		if (DebugTools.NeverAsserted)
		{
			PipboyPostEffect.SetColor(color);
		}
		else
		{
			PipboyPostEffect.SetColor(Color.red);
		}
	}

	private void OnPipboyEffectColorChanged(Color newColor)
	{
		SetPipboyEffectColor(newColor);
	}
}
