/*
 * Connects the intro menu's Scaleform movie to game code. Setter methods call named functions on
 * RootMovieClip, and handlers called from the movie forward to the PipboySettings or
 * MinigamesSelector created in the constructor, adding selection sounds and analytics events.
 * Opening the settings or holotape pages mutes the perks audio source, and closing settings
 * unmutes it. DispatchToMenu sends a named call to the current menu, or else to its sub-menus.
 */
using UnityEngine;
using Scaleform;

public class IntroMenuMovie : MenuMovie, IMinigamesSelector, IPipboySettings
{
	private PipboySettings _pipboySettings;
	private MinigamesSelector _minigameSelector;

	public IntroMenuMovie(SFManager sfmgr, SFMovieCreationParams cp) : base(sfmgr, cp)
	{
		_pipboySettings = new PipboySettings();
		_minigameSelector = new MinigamesSelector();
	}

	protected internal IntroMenuMovie(System.UIntPtr dummy) : base(dummy) { }

	/// <summary>
	/// The page enum crosses into the movie as its int value.
	/// </summary>
	public void ChangePage(eIntroMenuPageIds pageId)
	{
		RootMovieClip.Invoke("GoToPage", (int)pageId);
	}

	public void SetPopupData(string title, string description, Value buttonsData)
	{
		RootMovieClip.Invoke("SetPopupData", new object [] { title, description, buttonsData });
	}

	public void SetPopupVisibility(bool isVisible)
	{
		RootMovieClip.Invoke("SetPopupVisibility", new object [] { isVisible });
	}

	public void SetConnectionPopupData(ConnectionPopupMenu.eConnectionPopupState state, Value buttonsData)
	{
		RootMovieClip.Invoke("SetConnectionPopupData", new object[] { (int)state, buttonsData });
	}

	/// <summary>
	/// This is the only setter here that checks for a missing RootMovieClip; the other setters need
	/// it to be set.
	/// </summary>
	public void SetConnectionPopupVisibility(bool isVisible)
	{
		if (RootMovieClip != null)
			RootMovieClip.Invoke("SetConnectionPopupVisibility", new object[] { isVisible});
	}

	public void SetOfflineDataAvailability(bool value)
	{
		RootMovieClip.Invoke("SetOfflineDataAvailability", new object[] { value});
	}

	/// <summary>
	/// Copies each array element of args into a Value[] (a 2-element array gives argc 2), tries the
	/// current menu first and then each sub-menu in order, and logs an error if none of them has
	/// the method.
	/// </summary>
	public void DispatchToMenu(string methodName, Value args)
	{
		int argc = args.GetArraySize();
		Value[] argv = new Value[argc];
		for (uint i = 0; i < argc; ++i)
			argv[i] = args.GetElement(i, "IntroMenuMovie::DispatchToMenuArg");

		if (!SFManager.InvokeMethod(_menuManager.CurrentMenu, methodName, argv))
		{
			MenuBase[] subMenus = _menuManager.CurrentSubMenus;
			bool res = false;

			// The loop stops at the first sub-menu that accepts the call, so the method runs at
			// most once.
			for (int i=0; i<subMenus.Length && !res; ++i)
			{
				res = SFManager.InvokeMethod(subMenus[i], methodName, argv);
			}

			if(!res)
			{
				Debug.LogError("IntroMenu invoke couldnt finish because method \"" + methodName + "\" not found!");
			}
		}

		// The copied elements are disposed whether or not the call succeeded, so a menu method
		// must not keep its arguments after it returns.
		for (uint i = 0; i < argc; ++i)
			argv[i].Dispose();
	}

	/// <summary>
	/// The perks audio source muted here is unmuted by OnSettingsCloseClicked; the analytics event
	/// carries the current channel's offline and demo flags.
	/// </summary>
	public void OnSettingsSelected(Value settingsPageValue)
	{
		ManagerSingleton<AudioManager>.Instance.AudioEvents.MenuSelectionChanged.PlayOneShot();
		_pipboySettings.OnMobileSettingsLoaded(settingsPageValue);
		ManagerSingleton<AudioManager>.Instance.GetPerksSource().mute = true;
		ManagerSingleton<SwrveManager>.Instance.SendOptionsButtonSelectedEvent(ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline, ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsDemo);
	}

	public void OnSettingsCloseClicked()
	{
		ManagerSingleton<AudioManager>.Instance.AudioEvents.MenuSelectionChanged.PlayOneShot();
		ManagerSingleton<AudioManager>.Instance.GetPerksSource().mute = false;
	}

	public void OnMobileSettingsLoaded(Value settingsPageValue)
	{
		_pipboySettings.OnMobileSettingsLoaded(settingsPageValue);
	}

	public void OnChangeDisplaySelected()
	{
		_pipboySettings.OnChangeDisplaySelected();
	}

	public void OnChangeConnectionSelected()
	{
		_pipboySettings.OnChangeConnectionSelected();
	}

	public void OnReconnectSelected()
	{
		_pipboySettings.OnReconnectSelected();
	}

	public void OnHolotapeGamesSelected(Value holotapeGamesPageValue)
	{
		ManagerSingleton<AudioManager>.Instance.AudioEvents.MenuSelectionChanged.PlayOneShot();
		_minigameSelector.OnHolotapeGamesSelected(holotapeGamesPageValue);
		ManagerSingleton<AudioManager>.Instance.GetPerksSource().mute = true;
		ManagerSingleton<SwrveManager>.Instance.SendMinigamesButtonSelectedEvent(ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline, ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsDemo);
	}

	public void OnHolotapeGameSelected(string holotapeGameId)
	{
		_minigameSelector.OnHolotapeGameSelected(holotapeGameId);
	}

	/// <summary>
	/// The result is not returned; it goes back to the movie by calling onGetAssetPathResult on the
	/// loader, with the path chosen for the current channel's game version.
	/// </summary>
	public void GetAssetPath(string relativePath, Value loader)
	{
		string path = ManagerSingleton<FlashMenuManager>.Instance.VersionedAssetsDictionary.GetCompatibleVersionPath(relativePath, ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.GameVersion);
		loader.Invoke("onGetAssetPathResult", path);
	}

	public void OnFallout4adSelected()
	{
		_pipboySettings.OnFallout4adSelected();
	}

	public void OnShelterAdSelected()
	{
		_pipboySettings.OnShelterAdSelected();
	}

	public void OnPrivacyLinkSelected()
	{
		_pipboySettings.OnPrivacyLinkSelected();
	}

	public void OnTosLinkSelected()
	{
		_pipboySettings.OnTosLinkSelected();
	}

	public void OnEulaLinkSelected()
	{
		_pipboySettings.OnEulaLinkSelected();
	}
}
