using System;
using UnityEngine;
using Scaleform;

/// <summary>
/// Base Menu Class for all Flash based Menus
/// </summary>
public class FlashMenu<T> : MenuBase where T : MenuMovie
{
	/// <summary>
	/// The Max Size of the RenderTexture
	/// </summary>
	private const int MAX_RENDER_TEXTURE_SIZE = 2048;

	/// <summary>
	/// The SwfData info
	/// </summary>
	[SerializeField]
	protected MovieInfo	_movieInfo;

	/// <summary>
	/// To use in case we want to access the Movie directly, keeping this protected allow for this option while Hiding the implementation details
	/// </summary>
	protected T _movie;

	/// <summary>
	/// The MovieClip created from the Flash Data for the Host Project
	/// This is the 'Entry point' to use to access the Flash code, all Flash method call
	/// using this object will be properly queued so that:
	/// 
	/// - they will only be executed when the Flash side is ready to accept them
	/// - will be called in a specific order as defined by the code in the Host project (and no more)
	/// 
	/// Example,
	/// 
	/// _movieClip.Invoke("onAnimationComplete",	// calling a Flash method
	///					value1,					// parameter 1
	///					value2					// parameter 2
	///					value3))				// parameter 3
	/// 
	/// This call will return before the actual call to "onAnimationComplete" has been done in the Flash Code
	/// </summary>
	public Value RootMovieClip { get { return _movie.RootMovieClip; } }

	/// <summary>
	/// Script that allow the rendering of the Movie so that it can be used as a Texture in Unity (does all the heavy lifting)
	/// </summary>
	protected ScaleformRenderTextureSetup	_screen;

	/// <summary>
	/// Reference to the GO that encapsulate the display setup
	/// </summary>
	protected DisplaySetupManager			_displaySetupManager;

	/// <summary>
	/// The RenderTexture created to store the rendered Movie and use it as a texture in Unity
	/// </summary>
	private RenderTexture	_renderTexture;

	/// <summary>
	/// The ratio of the Flash movie compared to the RenderTexture
	/// </summary>
	public float	RenderTargetRatio { get { return _movieInfo.RenderTargetRatio; } }

	/// <summary>
	/// This is the parameterless constructor used for normal construction.
	/// </summary>
	public FlashMenu()
	{
	}

	/// <summary>
	/// This constructor takes a native pointer argument and forwards it to the base type. It is
	/// used when the object is created from the bridge side.
	/// </summary>
	protected internal FlashMenu(System.UIntPtr dummy) : base(dummy)
	{
	}

	/// <summary>
	/// Initialization
	/// </summary>
	public override void Init(MenuManager manager)
	{
		// Base initialisation runs first. Everything after it relies on _movieInfo, which is
		// serialized and must already be assigned.
		base.Init(manager);

		// compute the RendderTexture size
		int renderTextureSize = ComputeRenderTextureSize(GetRenderTextureScale(), _movieInfo.SwfAspectRatio);

		// init this _screen with the Movie we are going to use and a RenderTexture that will be rendered onto
		ManagerSingleton<FlashMenuManager>.Instance.InitMenu(_movieInfo, GetRequiredMovieVersion(), renderTextureSize, out _screen, out _renderTexture, out _movie);

		// this is (most of the time) not a fullscreen Movie 
		_screen.FullScreen				 = false;

		// The aspect ratio given here must match the one used to size the texture above. Otherwise
		// the movie is fitted to a texture of different proportions.
		_screen.SourceAspectRatio		 = _movieInfo.SwfAspectRatio;
		
		// set some parameters that determine the correct visible size and location of the Movie onto the RenderTexture
		// this is in RenderTexture space not Unity World space
		_screen.HardwareSetting.Scale	 = GetRenderTextureScale();
		// Scale and offset are both read from the virtual getters here and again at sizing time.
		// Overrides must return the same values on every call or the two will disagree.
		_screen.HardwareSetting.Offset	 = GetRenderTextureOffset();

		// find the Quad (or othe geometry) that actually displays the RenderTexture
		var displaySetupManagers		 = _screen.GetComponentsInChildren<DisplaySetupManager>(true);
		// Inactive children are included in the search. Only the first DisplaySetupManager found
		// is kept. If none exists under _screen, indexing element 0 throws and Init stops here.
		_displaySetupManager			 = displaySetupManagers[0];
	}

	/// <summary>
	/// Deinit the Menu
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing)
	{
		// The manager is reached only while the singleton is still valid, so a menu disposed after
		// the manager is gone skips the release call instead of recreating or touching it.
		if (ManagerSingleton<FlashMenuManager>.IsValid())
		{
			ManagerSingleton<FlashMenuManager>.Instance.DisposeMenu(_movieInfo);
		}

		// The handler is detached before _movie is cleared below. Once the field is null it can no
		// longer be reached to unsubscribe.
		if (_movie != null)
		{
			_movie.OnMovieRegistered	-= OnMovieRegistered;
		}

		// References are dropped after the manager has been told to release this movie. Every
		// later use of RootMovieClip or Open will then fail on the null _movie.
		_movie							 = null;
		_screen							 = null;
		_renderTexture					 = null;
		_displaySetupManager			 = null;

		// Base disposal runs last, so this class's cleanup still sees a fully built base object.
		base.Dispose(disposing);
	}

	/// <summary>
	/// Menu Open state
	/// </summary>
	public override void Open(object context)
	{
		// Base opening runs before the readiness check, so subclass OnFlashReady code can rely on
		// the base open state being set.
		base.Open(context);

		// handle the two cases
		//
		// 1) the Movie is already setup and ready to be used
		// 2) the Movie is not, so we need to defer initialization
		if (_movie.IsReady())
		{
			// If the movie is already registered, the callback fires synchronously inside Open.
			OnFlashReady();
		}
		else
		{
			// Otherwise readiness is deferred to the movie's registration event. Calling Open
			// twice before registration adds the handler twice, and each handler removes only
			// itself.
			_movie.OnMovieRegistered	+= OnMovieRegistered;
		}
	}

	/// <summary>
	/// Override to be notified when the Flash side is ready
	/// </summary>
	protected virtual void OnFlashReady()
	{
	}

	/// <summary>
	/// Override to define the minimal version of the Flash code the GFx movie has to have
	/// </summary>
	protected virtual Version GetRequiredMovieVersion()
	{
		// By default no minimum version is required. The value is passed straight to
		// FlashMenuManager.InitMenu.
		return null;
	}

	/// <summary>
	/// Override to define the Scale which determines the amount of the render target the movie will cover
	/// </summary>
	protected virtual float GetRenderTextureScale()
	{
		// The default scale is also the worldHeight given to ComputeRenderTextureSize. With a
		// camera orthographicSize of 5 (10 world units tall), Screen.height 480 and aspect 1.0, it
		// gives 256 / 10 * 480 * 1.0 = 12288, which clamps to 2048. An override therefore changes
		// both the movie's coverage of the texture and the texture size.
		return 256f;
	}

	/// <summary>
	/// Override to define the offset from the render target the movie will use to render itself
	/// </summary>
	protected virtual Vector2 GetRenderTextureOffset()
	{
		// By default the movie is drawn from the texture origin. The offset is in RenderTexture
		// space, not world space.
		return Vector2.zero;
	}

	/// <summary>
	/// This handler runs when the movie finishes registering after Open found it not ready.
	/// </summary>
	private void OnMovieRegistered()
	{
		// The null check covers an event raised after Dispose has already cleared _movie. In that
		// case nothing is called.
		if (_movie != null)
		{
			// The handler is detached before notifying, so OnFlashReady runs once per subscription
			// even if the event is raised again.
			_movie.OnMovieRegistered	-= OnMovieRegistered;

			OnFlashReady();
		}
	}

	/// <summary>
	/// Very basic way of computing a Render Texture size from a world space size
	/// The Render Texture world space size is set by the world space size of the mesh that renders it
	/// </summary>
	private int ComputeRenderTextureSize(float worldHeight, float movieAspectRatio)
	{
		// the formula should obviously be:
		//
		//		Screen.height * WorldHeight / CameraVerticalUnits
		//
		// but in practice when we change the size of the Render Texture we get some visual artefacts
		// 
		// The magic factor is to compensate for this 
		return (int)(RenderTargetRatio * Mathf.Min(MAX_RENDER_TEXTURE_SIZE, Mathf.CeilToInt(worldHeight / (Camera.main.orthographicSize * 2f) * Screen.height * movieAspectRatio)));
	}

	/// <summary>
	/// Every bridge entry point below takes the same two inputs: the menu as a GC handle in
	/// instance, and its arguments packed one per 64-bit slot in args. The cast names a closed
	/// generic type, so each movie type needs its own set of entry points. A handle that refers to
	/// a different FlashMenu&lt;T&gt; fails at the cast.
	/// </summary>
	public static unsafe long BridgeComputeRenderTextureSizeForDisplaySetupMovie(long instance, long* args)
	{
		// The args pointer is a long*, so args + 1 moves 8 bytes. Each argument sits in its own
		// 64-bit slot, and only the leading 4 bytes of a slot are read as a float: slot 0 is
		// worldHeight and slot 1 is movieAspectRatio. The int result is handed back as a GC
		// handle, not as a raw value.
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ComputeRenderTextureSize(*(float*) (args), *(float*) (args + 1)));
	}

	/// <summary>
	/// Methods that return nothing give back -1 across the bridge. The single bool argument is read
	/// from the first byte of slot 0.
	/// </summary>
	public static unsafe long BridgeDisposeForDisplaySetupMovie(long instance, long* args)
	{
		((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Dispose(*(bool*) (args));
		return -1;
	}

	public static unsafe long BridgeGetRenderTargetRatioForDisplaySetupMovie(long instance, long* args)
	{
		// The float is boxed into a handle. Reading it pulls _movieInfo, so this fails before Init
		// data is in place if _movieInfo is unset.
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RenderTargetRatio);
	}

	public static unsafe long BridgeGetRootMovieClipForDisplaySetupMovie(long instance, long* args)
	{
		// RootMovieClip dereferences _movie, so this fails after Dispose has cleared it.
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RootMovieClip);
	}

	public static unsafe long BridgeGetRenderTextureOffsetForDisplaySetupMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureOffset());
	}

	public static unsafe long BridgeGetRenderTextureScaleForDisplaySetupMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureScale());
	}

	public static unsafe long BridgeGetRequiredMovieVersionForDisplaySetupMovie(long instance, long* args)
	{
		// With the default override this hands null to ObjectToGCHandle.
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRequiredMovieVersion());
	}

	/// <summary>
	/// Slot 0 carries a GC handle that must resolve to a MenuManager, or the cast fails before Init
	/// runs.
	/// </summary>
	public static unsafe long BridgeInitForDisplaySetupMovie(long instance, long* args)
	{
		((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Init(((MenuManager) WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
		return -1;
	}

	public static unsafe long BridgeOnFlashReadyForDisplaySetupMovie(long instance, long* args)
	{
		((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnFlashReady();
		return -1;
	}

	/// <summary>
	/// This calls the private handler directly. Outside the event path it still detaches the
	/// handler and calls OnFlashReady once when _movie is set.
	/// </summary>
	public static unsafe long BridgeOnMovieRegisteredForDisplaySetupMovie(long instance, long* args)
	{
		((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnMovieRegistered();
		return -1;
	}

	/// <summary>
	/// Slot 0 is resolved to a plain object and passed unchanged as the Open context.
	/// </summary>
	public static unsafe long BridgeOpenForDisplaySetupMovie(long instance, long* args)
	{
		((FlashMenu<DisplaySetupMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Open(WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
		return -1;
	}

	public static unsafe long BridgeComputeRenderTextureSizeForIntroMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ComputeRenderTextureSize(*(float*) (args), *(float*) (args + 1)));
	}

	public static unsafe long BridgeDisposeForIntroMenuMovie(long instance, long* args)
	{
		((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Dispose(*(bool*) (args));
		return -1;
	}

	public static unsafe long BridgeGetRenderTargetRatioForIntroMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RenderTargetRatio);
	}

	public static unsafe long BridgeGetRootMovieClipForIntroMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RootMovieClip);
	}

	public static unsafe long BridgeGetRenderTextureOffsetForIntroMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureOffset());
	}

	public static unsafe long BridgeGetRenderTextureScaleForIntroMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureScale());
	}

	public static unsafe long BridgeGetRequiredMovieVersionForIntroMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRequiredMovieVersion());
	}

	public static unsafe long BridgeInitForIntroMenuMovie(long instance, long* args)
	{
		((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Init(((MenuManager) WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
		return -1;
	}

	public static unsafe long BridgeOnFlashReadyForIntroMenuMovie(long instance, long* args)
	{
		((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnFlashReady();
		return -1;
	}

	public static unsafe long BridgeOnMovieRegisteredForIntroMenuMovie(long instance, long* args)
	{
		((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnMovieRegistered();
		return -1;
	}

	public static unsafe long BridgeOpenForIntroMenuMovie(long instance, long* args)
	{
		((FlashMenu<IntroMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Open(WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
		return -1;
	}

	public static unsafe long BridgeComputeRenderTextureSizeForMinigameMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ComputeRenderTextureSize(*(float*) (args), *(float*) (args + 1)));
	}

	public static unsafe long BridgeDisposeForMinigameMovie(long instance, long* args)
	{
		((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Dispose(*(bool*) (args));
		return -1;
	}

	public static unsafe long BridgeGetRenderTargetRatioForMinigameMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RenderTargetRatio);
	}

	public static unsafe long BridgeGetRootMovieClipForMinigameMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RootMovieClip);
	}

	public static unsafe long BridgeGetRenderTextureOffsetForMinigameMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureOffset());
	}

	public static unsafe long BridgeGetRenderTextureScaleForMinigameMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureScale());
	}

	public static unsafe long BridgeGetRequiredMovieVersionForMinigameMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRequiredMovieVersion());
	}

	public static unsafe long BridgeInitForMinigameMovie(long instance, long* args)
	{
		((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Init(((MenuManager) WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
		return -1;
	}

	public static unsafe long BridgeOnFlashReadyForMinigameMovie(long instance, long* args)
	{
		((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnFlashReady();
		return -1;
	}

	public static unsafe long BridgeOnMovieRegisteredForMinigameMovie(long instance, long* args)
	{
		((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnMovieRegistered();
		return -1;
	}

	public static unsafe long BridgeOpenForMinigameMovie(long instance, long* args)
	{
		((FlashMenu<MinigameMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Open(WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
		return -1;
	}

	public static unsafe long BridgeComputeRenderTextureSizeForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ComputeRenderTextureSize(*(float*) (args), *(float*) (args + 1)));
	}

	public static unsafe long BridgeDisposeForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Dispose(*(bool*) (args));
		return -1;
	}

	public static unsafe long BridgeGetRenderTargetRatioForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RenderTargetRatio);
	}

	public static unsafe long BridgeGetRootMovieClipForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RootMovieClip);
	}

	public static unsafe long BridgeGetRenderTextureOffsetForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureOffset());
	}

	public static unsafe long BridgeGetRenderTextureScaleForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureScale());
	}

	public static unsafe long BridgeGetRequiredMovieVersionForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRequiredMovieVersion());
	}

	public static unsafe long BridgeInitForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Init(((MenuManager) WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
		return -1;
	}

	public static unsafe long BridgeOnFlashReadyForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnFlashReady();
		return -1;
	}

	public static unsafe long BridgeOnMovieRegisteredForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnMovieRegistered();
		return -1;
	}

	public static unsafe long BridgeOpenForMinigameTutorialOverlayMovie(long instance, long* args)
	{
		((FlashMenu<MinigameTutorialOverlayMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Open(WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
		return -1;
	}

	public static unsafe long BridgeComputeRenderTextureSizeForPipboyBootSequenceMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ComputeRenderTextureSize(*(float*) (args), *(float*) (args + 1)));
	}

	public static unsafe long BridgeDisposeForPipboyBootSequenceMovie(long instance, long* args)
	{
		((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Dispose(*(bool*) (args));
		return -1;
	}

	public static unsafe long BridgeGetRenderTargetRatioForPipboyBootSequenceMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RenderTargetRatio);
	}

	public static unsafe long BridgeGetRootMovieClipForPipboyBootSequenceMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RootMovieClip);
	}

	public static unsafe long BridgeGetRenderTextureOffsetForPipboyBootSequenceMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureOffset());
	}

	public static unsafe long BridgeGetRenderTextureScaleForPipboyBootSequenceMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureScale());
	}

	public static unsafe long BridgeGetRequiredMovieVersionForPipboyBootSequenceMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRequiredMovieVersion());
	}

	public static unsafe long BridgeInitForPipboyBootSequenceMovie(long instance, long* args)
	{
		((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Init(((MenuManager) WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
		return -1;
	}

	public static unsafe long BridgeOnFlashReadyForPipboyBootSequenceMovie(long instance, long* args)
	{
		((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnFlashReady();
		return -1;
	}

	public static unsafe long BridgeOnMovieRegisteredForPipboyBootSequenceMovie(long instance, long* args)
	{
		((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnMovieRegistered();
		return -1;
	}

	public static unsafe long BridgeOpenForPipboyBootSequenceMovie(long instance, long* args)
	{
		((FlashMenu<PipboyBootSequenceMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Open(WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
		return -1;
	}

	public static unsafe long BridgeComputeRenderTextureSizeForPipboyMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ComputeRenderTextureSize(*(float*) (args), *(float*) (args + 1)));
	}

	public static unsafe long BridgeDisposeForPipboyMenuMovie(long instance, long* args)
	{
		((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Dispose(*(bool*) (args));
		return -1;
	}

	public static unsafe long BridgeGetRenderTargetRatioForPipboyMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RenderTargetRatio);
	}

	public static unsafe long BridgeGetRootMovieClipForPipboyMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).RootMovieClip);
	}

	public static unsafe long BridgeGetRenderTextureOffsetForPipboyMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureOffset());
	}

	public static unsafe long BridgeGetRenderTextureScaleForPipboyMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRenderTextureScale());
	}

	public static unsafe long BridgeGetRequiredMovieVersionForPipboyMenuMovie(long instance, long* args)
	{
		return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRequiredMovieVersion());
	}

	public static unsafe long BridgeInitForPipboyMenuMovie(long instance, long* args)
	{
		((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Init(((MenuManager) WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
		return -1;
	}

	public static unsafe long BridgeOnFlashReadyForPipboyMenuMovie(long instance, long* args)
	{
		((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnFlashReady();
		return -1;
	}

	public static unsafe long BridgeOnMovieRegisteredForPipboyMenuMovie(long instance, long* args)
	{
		((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnMovieRegistered();
		return -1;
	}

	public static unsafe long BridgeOpenForPipboyMenuMovie(long instance, long* args)
	{
		((FlashMenu<PipboyMenuMovie>) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Open(WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
		return -1;
	}
}
