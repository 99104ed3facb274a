/*
 * Drives a minigame Flash movie. Once Flash is ready, it tells the movie which minigame to run and
 * starts its program. After that, each frame it forwards every touch to the movie with both screen
 * and stage coordinates. Back-button presses and application pause changes are also passed on as
 * movie calls, and every call is skipped while RootMovieClip is null.
 */
using UnityEngine;

public class MinigameMenu : CompanionFlashMenu<MinigameMovie>
{
	[SerializeField] protected eMinigame _minigame;

	public MinigameMenu() { }

	protected internal MinigameMenu(System.UIntPtr dummy) : base(dummy) { }

	public eMinigame Minigame { get { return _minigame; } }

	public override void Init(MenuManager manager)
	{
		base.Init(manager);
	}

	public void OnTutorialOverlayHiding()
	{
		_movie.OnTutorialOverlayHiding();
	}

	protected override void OnFlashReady()
	{
		// The minigame is set before InitProgram runs, so the program starts with the right game.
		_movie.setMinigame(_minigame);
		
		// NOTE: Movie must be ready before we entering 
		if (RootMovieClip != null)
		{
			RootMovieClip.Invoke("InitProgram");
		}
	}

	public void Update()
	{
		if(RootMovieClip != null)
		{
			for(int i = 0; i < Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				
				// Stationary touches send nothing. A canceled touch is reported as ended, so the
				// movie gets one end call either way.
				switch(touch.phase)
				{
					case TouchPhase.Began:
						InvokeTouch("ProcessTouchBegan", touch.fingerId, touch.position.x, touch.position.y);
						break;
					case TouchPhase.Moved:
						InvokeTouch("ProcessTouchMoved", touch.fingerId, touch.position.x, touch.position.y);
						break;
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						InvokeTouch("ProcessTouchEnded", touch.fingerId, touch.position.x, touch.position.y);
						break;
					default:
						break;
				}
			}
		}
	}
	
	public override void HandleBackButton(System.Action<bool> backButtonHandledCallback)
	{
		if(RootMovieClip != null)
		{
			RootMovieClip.Invoke("ConfirmQuit");
		}
	}
	
	void OnApplicationPause(bool isPaused)
	{
		if (RootMovieClip != null)
		{
			RootMovieClip.Invoke("Pause", isPaused);
		}
	}
	
	void InvokeTouch(string methodName, int fingerId, float screenX, float screenY)
	{
		Vector2 stagePosition = GetStagePositionFromScreenPosition(screenX, screenY);
		
		RootMovieClip.Invoke(methodName, fingerId, screenX, screenY, stagePosition.x, stagePosition.y);
	}

	Vector2 GetStagePositionFromScreenPosition(float screenX, float screenY)
	{
		// NaN marks a miss: it is returned when there is no main camera or the ray hits nothing on
		// the FlashMovie layer.
		Vector2 result = new Vector2(float.NaN, float.NaN);
		
		if(Camera.main != null)
		{
			RaycastHit hit;
			int layerMask = 1 << LayerMask.NameToLayer("FlashMovie");
			if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector2(screenX, screenY)), out hit, float.MaxValue, layerMask))
			{
				// The hit's UV is scaled by the movie size to give stage pixels; for example, uv
				// (0.5, 0.25) on a 1024 by 768 movie gives (512, 192).
				Vector2 uv = MeshUtil.GetUVCorrdinate(hit);
				result.x = uv.x * _movie.GetMovieDef().GetWidth();
				result.y = uv.y * _movie.GetMovieDef().GetHeight();
			}
		}
		
		return result;
	}
}
