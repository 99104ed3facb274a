/*
 * Links a minigame movie to game services. It records which minigame is running and sends start,
 * play and completion reports to SwrveManager. It fires flow triggers to leave the minigame or
 * show tutorial overlays, and keeps high scores and save strings in PlayerPrefs. A tutorial
 * overlay flag blocks mouse input; showTutorialOverlay sets it and OnTutorialOverlayHiding clears
 * it. Sounds play by name, or are registered once and then addressed by list position. setMinigame
 * should come first, because the reports and sound calls pass the stored minigame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Scaleform;

public class MinigameMovie : MenuMovie
{
    /// <summary>
    /// Set by setMinigame; until then it holds the enum's default value, which every report and
    /// sound call then uses.
    /// </summary>
    private eMinigame _minigame;

    private bool _tutorialOverlayActive;

    /// <summary>
    /// A sound's position in this list is the id used by the registered-sound methods.
    /// </summary>
    private List<string> _registeredSounds = new List<string>();

    public MinigameMovie(SFManager sfmgr, SFMovieCreationParams cp) : base (sfmgr, cp)
    {
    }

    protected internal MinigameMovie(UIntPtr dummy) : base(dummy) { }

    /// <summary>
    /// Touch is always refused, whatever the base movie or focus says.
    /// </summary>
    public override bool AcceptTouchEvents()
    {
        return false;
    }

    /// <summary>
    /// Mouse input also needs focus (checked in MenuMovie) and no tutorial overlay showing.
    /// </summary>
    public override bool AcceptMouseEvents()
    {
        return base.AcceptMouseEvents() && !_tutorialOverlayActive;
    }

    #region FLASH_TO_UNITY

    /// <summary>
    /// Clears the flag so mouse input is accepted again, and tells the movie the overlay is gone.
    /// </summary>
    public void OnTutorialOverlayHiding()
    {
        _tutorialOverlayActive = false;
        RootMovieClip.Invoke("SetTutorialOverlayShown", false);
    }

    public void setMinigame(eMinigame minigame)
    {
        _minigame = minigame;

        ManagerSingleton<SwrveManager>.Instance.SendMinigameStartedEvent(_minigame);
    }

    public void sendMinigamePlayedEvent(int playTime, int nbGames)
    {
        ManagerSingleton<SwrveManager>.Instance.SendMinigamePlayedEvent(_minigame, playTime, nbGames);
    }

    public void sendRedMenaceCompletedEvent(int level, int score)
    {
        ManagerSingleton<SwrveManager>.Instance.SendRedMenaceCompletedEvent(level, score);
    }

    public void sendZetaInvadersCompletedEvent(int level, int score)
    {
        ManagerSingleton<SwrveManager>.Instance.SendZetaInvadersCompletedEvent(level, score);
    }

    public void sendAtomicCommandCompletedEvent(int level, int score)
    {
        ManagerSingleton<SwrveManager>.Instance.SendAtomicCommandCompletedEvent(level, score);
    }

    public void sendPipFallCompletedEvent(int timeRemaining, int bobbleheadsCollected, int score, int livesRemaining)
    {
        ManagerSingleton<SwrveManager>.Instance.SendPipFallCompletedEvent(timeRemaining, bobbleheadsCollected, score, livesRemaining);
    }

    public void sendGrognakRecruitHeroesEvent(string recruitedHeroes)
    {
        ManagerSingleton<SwrveManager>.Instance.SendGrognakRecruitHeroesEvent(recruitedHeroes);
    }

    public void sendGrognakCompletedEvent(bool won, string recruitedHeroes, int amountOfBattlesWon)
    {
        ManagerSingleton<SwrveManager>.Instance.SendGrognakCompletedEvent(won, recruitedHeroes, amountOfBattlesWon);
    }

    public void closeHolotape()
    {
        FlowTrigger.ExitMinigame.Fire();
    }

    public void sendScreenInfoToFlash()
    {
        if (RootMovieClip != null)
        {
            RootMovieClip.Invoke("SetScreenInfo", Screen.width, Screen.height, Screen.dpi);
        }
    }

    /// <summary>
    /// The prefix keeps high scores apart from save data; for example, key Zeta is stored as
    /// MiniGameHS_Zeta.
    /// </summary>
    private readonly string PREFIX_HIGHSCORE_KEY = "MiniGameHS_";

    private readonly string PREFIX_SAVE_KEY      = "MiniGameSave_";

    /// <summary>
    /// Maps an overlay id to its flow trigger. An unknown id leaves the trigger null, so nothing
    /// happens. A known id marks the overlay active, which blocks mouse input, tells the movie,
    /// then fires the trigger.
    /// </summary>
    public void showTutorialOverlay(string overlayId)
    {
        FlowTrigger overlayTrigger = null;
        switch (overlayId)
        {
            case "Zeta":
                overlayTrigger = FlowTrigger.ShowZetaInvadersTutorialOverlay;
                break;
            case "RedMenace":
                overlayTrigger = FlowTrigger.ShowRedMenaceTutorialOverlay;
                break;
            case "PipFall":
                overlayTrigger = FlowTrigger.ShowPipFallTutorialOverlay;
                break;
            case "AtomicCommand":
                overlayTrigger = FlowTrigger.ShowAtomicCommandTutorialOverlay;
                break;
            case "GrognakMap":
                overlayTrigger = FlowTrigger.ShowGrognakMapTutorialOverlay;
                break;
            case "GrognakWindow":
                overlayTrigger = FlowTrigger.ShowGrognakWindowTutorialOverlay;
                break;
            default:
                break;
        }

        if (overlayTrigger != null)
        {
            _tutorialOverlayActive = true;
            RootMovieClip.Invoke("SetTutorialOverlayShown", true);
            overlayTrigger.Fire();
        }
    }

    public void getHighscore(string highScoreKey)
    {
        if (RootMovieClip != null)
        {
            // A key that was never stored returns 0, and that 0 is sent to the movie.
            RootMovieClip.Invoke("SetHighscore", PlayerPrefs.GetInt(PREFIX_HIGHSCORE_KEY + highScoreKey, 0));
        }
    }

    public void setHighscore(string highScoreKey, Int32 score)
    {
        // Nothing is stored while no root clip is registered.
        if (RootMovieClip != null)
        {
            PlayerPrefs.SetInt(PREFIX_HIGHSCORE_KEY + highScoreKey, score);
        }
    }

    public void getSaveData(string saveDataKey)
    {
        if (RootMovieClip != null)
        {
            // A missing key yields null.
            RootMovieClip.Invoke("SetSaveData", PlayerPrefs.GetString(PREFIX_SAVE_KEY + saveDataKey, null));
        }
    }

    public void setSaveData(string saveDataKey, string data)
    {
        if (RootMovieClip != null)
        {
            PlayerPrefs.SetString(PREFIX_SAVE_KEY + saveDataKey, data);
        }
    }


    /// <summary>
    /// Ids follow registration order: registering A then B gives A id 0 and B id 1, and a repeated
    /// name gets a new id.
    /// </summary>
    public void registerSound(string soundName)
	{
		_registeredSounds.Add (soundName);
	}


	/// <summary>
	/// Plays by name, with no registration needed.
	/// </summary>
	public void playSound(string soundName)
    {
		ManagerSingleton<AudioManager>.Instance.AudioEvents.Minigames.PlayOneShot(_minigame, soundName);
    }


	public void playRegisteredSound(uint soundId){
		// Ids at or past the list count are ignored, for example id 2 after two registrations; the
		// unsigned type rules out negative ids.
		if (soundId < _registeredSounds.Count) {
			ManagerSingleton<AudioManager>.Instance.AudioEvents.Minigames.Play(_minigame, _registeredSounds[(int)soundId]);
		}
	}


	public void pauseRegisteredSound(uint soundId){
		if (soundId < _registeredSounds.Count) {
			ManagerSingleton<AudioManager>.Instance.AudioEvents.Minigames.Pause(_minigame, _registeredSounds[(int)soundId]);
		}
	}


	public void stopRegisteredSound(uint soundId){
		if (soundId < _registeredSounds.Count) {
			ManagerSingleton<AudioManager>.Instance.AudioEvents.Minigames.Stop(_minigame, _registeredSounds[(int)soundId]);
		}
	}

    #endregion
}
