/*
 * Manages Scaleform menu movies that render into square render textures shown on screen objects.
 * It caches one movie, screen and texture per MovieInfo along with a reference count. InitMenu
 * creates or reuses the cached entry and raises the count. DisposeMenu lowers it and, at zero,
 * pauses and hides the menu, then either destroys the movie or keeps it loaded for reuse. The file
 * also holds two menu classes: one fills a connection list page from device descriptions, and one
 * opens a connection popup whose buttons fire flow triggers. Each class writes and reads its
 * serialized fields in a fixed order and remaps object references.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Serialization;

public class FlashMenuManager : ManagerSingleton<FlashMenuManager>, IUnitySerializable
{
	/// <summary>
	/// Cached state for one MovieInfo; RefCount counts InitMenu calls not yet matched by
	/// DisposeMenu.
	/// </summary>
	private class LoadedMovieData
	{
		public MenuMovie Movie;
		public ScaleformRenderTextureSetup Screen;
		public RenderTexture RenderTexture;
		public uint RefCount;
	}

	/// <summary>
	/// Zero requests a render texture with no depth buffer.
	/// </summary>
	private const int RENDER_TEXTURE_DEPTH = 0;
	private const int MAX_RENDER_TEXTURE_SIZE = 2048;
	[SerializeField] protected Scaleform.ScaleModeType _fullScreenScaleMode;
	[SerializeField] protected Scaleform.ScaleModeType _renderTextureScaleMode;
	/// <summary>
	/// Keyed by MovieInfo, so InitMenu calls with the same info share one movie, screen and
	/// texture.
	/// </summary>
	private Dictionary<MovieInfo, LoadedMovieData> _loadedMoviesData;

	[SerializeField]
	protected VersionedAssetsDictionary _versionedAssetsDictionary;
	[SerializeField]
	protected CaseSensitiveAssetsDictionary _caseSensitiveAssetsDictionary;

	public VersionedAssetsDictionary VersionedAssetsDictionary
	{
		get { return _versionedAssetsDictionary; }
	}

	public CaseSensitiveAssetsDictionary CaseSensitiveAssetsDictionary
	{
		get { return _caseSensitiveAssetsDictionary; }
	}

	private PipboyMenuManager _menuManager;
	public MenuManager MenuManager
	{
		get { return _menuManager; }
	}

	public FlashMenuManager() { }

	protected internal FlashMenuManager(System.UIntPtr dummy) : base(dummy) { }

	protected override void Init()
	{
		base.Init();
		// This menu manager is registered with every movie CreateMovie makes; it is null if the
		// scene holds no such object.
		_menuManager = FindObjectOfType<PipboyMenuManager>();
		_loadedMoviesData =
			new Dictionary<MovieInfo, LoadedMovieData>();

		// initialize assets dictionaries
		_versionedAssetsDictionary.Init();
		_caseSensitiveAssetsDictionary.Init();
	}

	[SerializeField] protected ScaleformRenderTextureSetup _screenPrefab;

	/// <summary>
	/// renderTextureSize is the side of a square texture. T must match the movie type first created
	/// for this info, because the cached movie is cast to T and a mismatch throws
	/// InvalidCastException.
	/// </summary>
	public void InitMenu<T>(MovieInfo info, Version version, int renderTextureSize,
		out ScaleformRenderTextureSetup screen,
		out RenderTexture renderTexture,
		out T movie) where T : MenuMovie
	{
		LoadedMovieData data;
		if (!_loadedMoviesData.TryGetValue(info, out data))
		{
			data = new LoadedMovieData();
			data.RenderTexture = CreateRenderTexture(renderTextureSize);
			data.Screen =
				Instantiate(info.ScreenPrefab != null ? info.ScreenPrefab : _screenPrefab);
			data.Screen.transform.parent = this.transform;
			data.Screen.name = info.SwfPath;

			Vector3 localPos = data.Screen.gameObject.transform.localPosition;
			// info.Depth becomes the screen's local z, ordering it against other menu screens
			// parented under the manager.
			localPos.z = info.Depth;
			data.Screen.gameObject.transform.localPosition = localPos;

			data.Screen.Renderer.material.mainTexture = data.RenderTexture;
			data.Movie = CreateMovie<T>(info, data.RenderTexture, version);
			_loadedMoviesData.Add(info, data);
		}
		else
		{
			// Example: a cached texture 512 wide with a request for 1024 destroys the movie and
			// texture here, and both are rebuilt below, because the movie was created against the
			// old texture.
			if (data.RenderTexture.width != renderTextureSize)
			{
				if (data.Movie != null)
				{
					DestroyMovie(data.Movie);
					data.Movie = null;
				}
				DestroyRenderTexture(data.RenderTexture);
				data.RenderTexture = null;
			}

			if (data.RenderTexture == null)
			{
				data.RenderTexture = CreateRenderTexture(renderTextureSize);
				data.Screen.Renderer.material.mainTexture = data.RenderTexture;
			}

			// The movie is null here after a size change or after DisposeMenu unloaded it.
			if (data.Movie == null)
			{
				data.Movie = CreateMovie<T>(info, data.RenderTexture, version);
			}
			else
			{
				// A retained movie returning from zero users gets the Created lifecycle event,
				// pairing with the Destroyed event DisposeMenu sent when it was released.
				if (data.RefCount == 0u && UseLifeCycleOverrides())
				{
					data.Movie.OverrideLifeCycle(Scaleform.Movie.MovieLifeCycleEvents.Movie_Created);
				}
			}
		}

		data.Screen.gameObject.SetActive(true);
		data.Movie.SetPaused(false);
		data.Movie.SetFocus(true);
		movie = (T) data.Movie;
		renderTexture = data.RenderTexture;
		screen = data.Screen;

		// The count is raised last, after the menu is shown, unpaused and focused.
		data.RefCount++;

	}

	/// <summary>
	/// Each call must match an earlier InitMenu for the same info; an unknown info makes the
	/// indexer throw KeyNotFoundException.
	/// </summary>
	public void DisposeMenu(MovieInfo info)
	{
		LoadedMovieData data = _loadedMoviesData[info];
		data.RefCount--;
		// Only the last release tears the menu down. A screen already destroyed by Unity compares
		// as null, which skips the teardown.
		if (data.RefCount == 0u && data.Screen != null)
		{
			data.Movie.SetPaused(true);
			data.Movie.SetFocus(false);
			data.Screen.gameObject.SetActive(false);
			// An unloaded movie is rebuilt by the next InitMenu, while a retained one keeps its
			// texture and state.
			if (info.UnloadWhenNotInUse)
			{
				DestroyMovie(data.Movie);
				data.Movie = null;
			}
			else
			{
				if (UseLifeCycleOverrides())
				{
					data.Movie.OverrideLifeCycle(Scaleform.Movie.MovieLifeCycleEvents.Movie_Destroyed);
				}
			}
		}
	}

	private RenderTexture CreateRenderTexture(int size)
	{
		RenderTexture renderTexture = new RenderTexture(size, size, RENDER_TEXTURE_DEPTH,
			RenderTextureFormat.Default, RenderTextureReadWrite.Default);
		renderTexture.Create();
		return renderTexture;
	}

	private void DestroyRenderTexture(RenderTexture renderTexture)
	{
		renderTexture.Release();
		Destroy(renderTexture);
	}

	/// <summary>
	/// A versioned info resolves its SWF path through the versioned assets dictionary for the
	/// requested version. A null renderTexture selects full-screen scale mode and turns off
	/// render-to-texture.
	/// </summary>
	private T CreateMovie<T>(MovieInfo movieInfo, RenderTexture renderTexture, Version movieVersion)
		where T : MenuMovie
	{
		// Update path to a version compatible asset if present
		string path = movieInfo.Versioned ? _versionedAssetsDictionary.GetCompatibleVersionPath(movieInfo.SwfPath, movieVersion) : movieInfo.SwfPath;
		T movie = Util.CreateSwf<T>(path, true, movieInfo.BackgroundColor, renderTexture,
			renderTexture == null
				? _fullScreenScaleMode
				: _renderTextureScaleMode);
		movie.RenderToTexture = renderTexture != null;
		movie.RenderTextureRes = renderTexture;
		movie.RegisterMenuManager(_menuManager);
		return movie;
	}

	/// <summary>
	/// This allow to not use the Created/Destroyed Lifecycle overrides for devices in which it has demonstrated stability issues
	/// </summary>
	private bool UseLifeCycleOverrides()
	{
		return !SystemInfo.deviceModel.Equals("motorola Nexus 6", System.StringComparison.InvariantCultureIgnoreCase);
	}

	private void DestroyMovie(MenuMovie movie)
	{
		// Dispose runs before Destroy; the movie is unusable afterwards, so callers clear their
		// reference to it.
		movie.Dispose();
		movie.Destroy();
	}

	/// <summary>
	/// Writes two scale modes as ints, then three object references, each only when depth is at
	/// most 7; Unity_Deserialize must read the same order under the same conditions.
	/// </summary>
	public override void Unity_Serialize(int depth)
	{
		SerializedStateWriter.Instance.WriteInt32((int) _fullScreenScaleMode);
		SerializedStateWriter.Instance.WriteInt32((int) _renderTextureScaleMode);
		if (depth <= 7)
		{
			SerializedStateWriter.Instance.WriteUnityEngineObject(_versionedAssetsDictionary);
		}
		if (depth <= 7)
		{
			SerializedStateWriter.Instance.WriteUnityEngineObject(_caseSensitiveAssetsDictionary);
		}
		if (depth <= 7)
		{
			SerializedStateWriter.Instance.WriteUnityEngineObject(_screenPrefab);
		}
	}

	public override void Unity_Deserialize(int depth)
	{
		// Reads the same sequence; an object of the wrong type becomes null through the as cast.
		_fullScreenScaleMode = (Scaleform.ScaleModeType) SerializedStateReader.Instance.ReadInt32();
		_renderTextureScaleMode = (Scaleform.ScaleModeType) SerializedStateReader.Instance.ReadInt32();
		if (depth <= 7)
		{
			_versionedAssetsDictionary = SerializedStateReader.Instance.ReadUnityEngineObject() as VersionedAssetsDictionary;
		}
		if (depth <= 7)
		{
			_caseSensitiveAssetsDictionary = SerializedStateReader.Instance.ReadUnityEngineObject() as CaseSensitiveAssetsDictionary;
		}
		if (depth <= 7)
		{
			_screenPrefab = SerializedStateReader.Instance.ReadUnityEngineObject() as ScaleformRenderTextureSetup;
		}
	}

	public override void Unity_RemapPPtrs(int depth)
	{
		// Each non-null reference is replaced by its remapped instance; null ones stay null.
		if (_versionedAssetsDictionary != null)
		{
			_versionedAssetsDictionary = PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(_versionedAssetsDictionary) as VersionedAssetsDictionary;
		}
		if (_caseSensitiveAssetsDictionary != null)
		{
			_caseSensitiveAssetsDictionary = PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(_caseSensitiveAssetsDictionary) as CaseSensitiveAssetsDictionary;
		}
		if (_screenPrefab != null)
		{
			_screenPrefab = PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(_screenPrefab) as ScaleformRenderTextureSetup;
		}
	}
} // end public class FlashMenuManager

public class IPListMenu : CompanionFlashMenu<IntroMenuMovie>, IUnitySerializable
{
	private Scaleform.Value _ipListPage;
	private List<RemoteDeviceDescription> _possibleConnections = new List<RemoteDeviceDescription>();

	public RemoteDeviceDescription SelectedTarget { get; private set; }

	public IPListMenu() { }

	protected internal IPListMenu(System.UIntPtr dummy) : base(dummy) { }

	/// <summary>
	/// Shows the IP address page and keeps a handle to that page's clip, taken from the root's
	/// pages array at the page id's index. SetPossibleConnections needs this handle, and Dispose
	/// releases it.
	/// </summary>
	protected override void OnFlashReady()
	{
		base.OnFlashReady();

		_movie.ChangePage(eIntroMenuPageIds.IpAdress);

		using (Scaleform.Value pagesArray = RootMovieClip.GetMember("pages", "IPListMenu::Pages"))
		{
			_ipListPage = pagesArray.GetElement((uint)eIntroMenuPageIds.IpAdress, "IPListMenu::IPAddress");
		}
	}

	protected override void Dispose(bool disposing)
	{
		_ipListPage.Dispose();
		base.Dispose(disposing);
	}

	public override object GetContextData()
	{
		return null;
	}

	public void SetPossibleConnections(IEnumerable<RemoteDeviceDescription> connections)
	{
		// The copy keeps the same order as the Flash array, so a selection index from the page
		// maps directly to an entry.
		_possibleConnections = new List<RemoteDeviceDescription>(connections);
		using (Scaleform.Value listElements = _movie.CreateArray("IPListMenu::ConnectionArray"))
		{
			for (int i = 0; i < _possibleConnections.Count; i++)
			{
				RemoteDeviceDescription connection = _possibleConnections[i];
				using (Scaleform.Value data = _movie.CreateObject("Object", "IPListMenu::Connection"))
				{
					// Each entry carries the platform display name, the address and the busy flag.
					data.SetMember("system", GetPlatformDisplayName(connection.Platform));
					data.SetMember("ip", connection.IP);
					data.SetMember("isBusy", connection.IsBusy);
					listElements.PushBack(data);
				}
			}
			_ipListPage.Invoke("SetList", listElements);
		}
	}

	public void OnListItemSelected(int index)
	{
		// An index outside the current list throws ArgumentOutOfRangeException. The trigger fires
		// only after SelectedTarget is set, so its handlers can read the choice.
		SelectedTarget = _possibleConnections[index];
		FlowTrigger.RemoteDeviceSelected.Fire();
	}

	public void OnRefreshListSelected()
	{
		FlowTrigger.RefreshRequested.Fire();
	}

	public void OnBackSelected()
	{
		FlowTrigger.BackButton.Fire();
	}

	/// <summary>
	/// One platform value gets a spaced display string; every other platform shows its enum name.
	/// </summary>
	private string GetPlatformDisplayName(ePlatform platform)
	{
		switch (platform)
		{
			case ePlatform.XboxOne:
				return "Xbox One";
			default:
				return platform.ToString();
		}
	}

	public override void Unity_Serialize(int depth)
	{
		// Writes the name, the movie info reference when depth is at most 7, and the full-screen
		// flag, then aligns after the boolean; Unity_Deserialize reads the same order.
		SerializedStateWriter.Instance.WriteString(_name);
		if (depth <= 7)
		{
			SerializedStateWriter.Instance.WriteUnityEngineObject(_movieInfo);
		}
		SerializedStateWriter.Instance.WriteBoolean(_alwaysFullScreen);
		SerializedStateWriter.Instance.Align();
	}

	public override void Unity_Deserialize(int depth)
	{
		_name = SerializedStateReader.Instance.ReadString();
		if (depth <= 7)
		{
			_movieInfo = SerializedStateReader.Instance.ReadUnityEngineObject() as MovieInfo;
		}
		_alwaysFullScreen = SerializedStateReader.Instance.ReadBoolean();
		SerializedStateReader.Instance.Align();
	}

	public override void Unity_RemapPPtrs(int depth)
	{
		if (_movieInfo != null)
		{
			_movieInfo = PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(_movieInfo) as MovieInfo;
		}
	}
} // end public class IPListMenu

public class LastConnectionFailedMenu : ConnectionPopupMenu, IUnitySerializable
{
	/// <summary>
	/// Parallel to the button label array: button i fires trigger i, so both arrays must keep the
	/// same length and order.
	/// </summary>
	private static readonly FlowTrigger[] HANDLE_LAST_CONNECTION_FAILED_TRIGGERS = new FlowTrigger[]
		{
			FlowTrigger.ChangeConnection,
			FlowTrigger.RetryToConnect,
			FlowTrigger.GoOffline
		};
	private static readonly string[] HANDLE_LAST_CONNECTION_FAILED_BUTTONS = new string[]
		{
			"$Companion_ChangeConnection",
			"$Companion_Retry",
			"$Companion_GoOffline"
		};

	public LastConnectionFailedMenu() { }

	protected internal LastConnectionFailedMenu(System.UIntPtr dummy) : base(dummy) { }

	public override void Open(object context)
	{
		// A Rejected channel shows the popup's Busy state; any other channel state shows Failed.
		var state = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.State ==
					NetworkChannelBase.eState.Rejected
			? eConnectionPopupState.Busy
			: eConnectionPopupState.Failed;

		// The callback uses the pressed button's index to pick from the trigger array; the last
		// context argument is passed as null.
		base.Open(new ConnectionPopupMenuContext(
			state,
			HANDLE_LAST_CONNECTION_FAILED_BUTTONS,
			index => HANDLE_LAST_CONNECTION_FAILED_TRIGGERS[index].Fire(),
			null));
	}

	public override void Unity_Serialize(int depth)
	{
		// Uses the same layout as IPListMenu's serializer: name, movie info when depth is at most
		// 7, flag, then align.
		SerializedStateWriter.Instance.WriteString(_name);
		if (depth <= 7)
		{
			SerializedStateWriter.Instance.WriteUnityEngineObject(_movieInfo);
		}
		SerializedStateWriter.Instance.WriteBoolean(_alwaysFullScreen);
		SerializedStateWriter.Instance.Align();
	}

	public override void Unity_Deserialize(int depth)
	{
		_name = SerializedStateReader.Instance.ReadString();
		if (depth <= 7)
		{
			_movieInfo = SerializedStateReader.Instance.ReadUnityEngineObject() as MovieInfo;
		}
		_alwaysFullScreen = SerializedStateReader.Instance.ReadBoolean();
		SerializedStateReader.Instance.Align();
	}

	public override void Unity_RemapPPtrs(int depth)
	{
		if (_movieInfo != null)
		{
			_movieInfo = PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(_movieInfo) as MovieInfo;
		}
	}
} // end public class LastConnectionFailedMenu
