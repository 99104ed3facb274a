/*
 * Drives a boot sequence movie. The constructor maps three sound names used by the movie to
 * AudioManager boot sequence events, and PlaySound plays the mapped event. HideMenu marks the
 * sequence finished, which raises OnFinish.
 */
using System;
using System.Collections.Generic;
using Scaleform;


public class PipboyBootSequenceMovie : MenuMovie
{
    public event Action OnFinish;

    private static readonly string SOUND_UI_PIPBOY_BOOT_SEQUENCE_A = "UIPipBoyBootSequenceA";

    private static readonly string SOUND_UI_PIPBOY_BOOT_SEQUENCE_B = "UIPipBoyBootSequenceB";

    private static readonly string SOUND_UI_PIPBOY_BOOT_SEQUENCE_C = "UIPipBoyBootSequenceC";

    private readonly Dictionary<string, AudioEvent> _audioEvents;

    public PipboyBootSequenceMovie(SFManager sfmgr, SFMovieCreationParams cp) : base(sfmgr, cp)
    {
        _audioEvents = new Dictionary<string, AudioEvent>();

        // The empty handler lets the HasFinished setter raise OnFinish even when nothing has
        // subscribed.
        OnFinish += () => { };

        RegisterAudioEvents();
    }

    public bool HasFinished
    {
        get { return _hasFinished; }
        set
        {
            // OnFinish fires only when the value changes, so repeated HideMenu calls raise it
            // once; setting it back to false also raises it.
            if (_hasFinished == value)
            {
                return;
            }

            _hasFinished = value;
            OnFinish();
        }
    }

    private void RegisterAudioEvents()
    {
        // Dictionary.Add throws on a duplicate key, so this must run only once, from the
        // constructor.
        _audioEvents.Add(SOUND_UI_PIPBOY_BOOT_SEQUENCE_A, ManagerSingleton<AudioManager>.Instance.AudioEvents.BootSequenceA);
        _audioEvents.Add(SOUND_UI_PIPBOY_BOOT_SEQUENCE_B, ManagerSingleton<AudioManager>.Instance.AudioEvents.BootSequenceB);
        _audioEvents.Add(SOUND_UI_PIPBOY_BOOT_SEQUENCE_C, ManagerSingleton<AudioManager>.Instance.AudioEvents.BootSequenceC);
    }

    #region FLASH_TO_UNITY

    public void SetTint(Value movie)
    {
    }

    public void HideMenu()
    {
        HasFinished = true;
    }

    public void PlaySound(string soundId)
    {
        AudioEvent audioEvent;
        // Names that are not in the map are ignored.
        if (_audioEvents.TryGetValue(soundId, out audioEvent))
        {
            audioEvent.PlayOneShot();
        }
    }

    #endregion

    private bool _hasFinished;
}
