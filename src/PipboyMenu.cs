/*
 * Drives the Pip-Boy Flash menu's screen effects. Once the movie is ready, the menu subscribes to
 * its page, tab, small-transition and map-switch events. Each event plays a post effect, usually
 * paired with burst static audio. Close removes the same handlers.
 */
using System;
using Scaleform.GFx;
using UnityEngine;

public class PipboyMenu : CompanionFlashMenu<PipboyMenuMovie>
{
	private const int PIPBOY_TAB_VARIATION_CHANCE = 5;

	private const int PIPBOY_CATEGORY_VARIATION_CHANCE = 5;

	private System.Random _rng = new System.Random();

	/// <summary>
	/// The movie is initialized before the handlers attach, and setup ends with a single V-hold
	/// effect.
	/// </summary>
	protected override void OnFlashReady()
	{
		base.OnFlashReady();
		_movie.Initialize();
		_movie.OnNewPageEvent += OnNewPage;
		_movie.OnNewTabEvent += OnNewTab;
		_movie.OnSmallTransitionEvent += OnSmallTransition;
		_movie.OnSwitchBetweenWorldLocalMapEvent += OnSwitchBetweenWorldLocalMap;
		PipboyPostEffect.TriggerVHold();
	}

	public override void Close()
	{
		base.Close();
		_movie.OnNewPageEvent -= OnNewPage;
		_movie.OnNewTabEvent -= OnNewTab;
		_movie.OnSmallTransitionEvent -= OnSmallTransition;
		_movie.OnSwitchBetweenWorldLocalMapEvent -= OnSwitchBetweenWorldLocalMap;
	}

	/// <summary>
	/// _rng.Next(0, 100) returns 0 to 99, so values 0 to 4 give a 5 in 100 chance of a silent
	/// V-hold. Otherwise a large burst plays with static.
	/// </summary>
	private void OnNewPage()
	{
		if (_rng.Next(0, 100) < 5)
		{
			PipboyPostEffect.TriggerVHold();
			return;
		}
		PipboyPostEffect.TriggerLargeBurst();
		ManagerSingleton<AudioManager>.Instance.AudioEvents.BurstStatic.PlayOneShot();
	}

	/// <summary>
	/// Uses the same 5 in 100 roll, but the rare case is a silent shudder and the usual case is a
	/// small burst with static.
	/// </summary>
	private void OnNewTab()
	{
		if (_rng.Next(0, 100) < 5)
		{
			PipboyPostEffect.TriggerShudder();
			return;
		}
		PipboyPostEffect.TriggerSmallBurst();
		ManagerSingleton<AudioManager>.Instance.AudioEvents.BurstStatic.PlayOneShot();
	}

	/// <summary>
	/// Small transitions usually do nothing; only the 5 in 100 roll triggers a shudder.
	/// </summary>
	private void OnSmallTransition()
	{
		if (_rng.Next(0, 100) < 5)
		{
			PipboyPostEffect.TriggerShudder();
		}
	}

	private void OnSwitchBetweenWorldLocalMap()
	{
		PipboyPostEffect.TriggerVHold();
		ManagerSingleton<AudioManager>.Instance.AudioEvents.BurstStatic.PlayOneShot();
	}

	/// <summary>
	/// The index is ignored, so any choice on the version error popup disconnects the current
	/// channel.
	/// </summary>
	public void OnVersionErrorPopupItemSelected(int index)
	{
		ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.Disconnect();
	}

	protected override Version GetRequiredMovieVersion()
	{
		return ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.GameVersion;
	}

	public override void HandleBackButton(Action<bool> backButtonHandledCallback)
	{
		_movie.HandleBackButton(backButtonHandledCallback);
	}
}
