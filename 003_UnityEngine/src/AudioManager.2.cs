using System.Collections.Generic;
using UnityEngine;

public class AudioManager : ManagerSingleton<AudioManager>
{
    private static readonly string PERKS_SOURCE_NAME = "Perks";

    /// <summary>
    /// Keyed by AudioEvent instance, so one player is created per event on first use and then
    /// reused.
    /// </summary>
    private Dictionary<AudioEvent, GameObject> _audioSourceByAudioEvent = new Dictionary<AudioEvent, GameObject>();
    private GameObject _perksSource;

    [SerializeField]
    protected GameObject _audioSourcePrefab;

    [SerializeField]
    protected AudioEvents _audioEvents;

    public AudioManager() { }

    protected internal AudioManager(System.UIntPtr dummy) : base(dummy) { }

    public AudioEvents AudioEvents
    {
        get
        {
            return _audioEvents;
        }
    }

    /// <summary>
    /// Volume is reapplied on every call, so edits to the event's volume take effect on the next
    /// play.
    /// </summary>
    public AudioSource GetSource(AudioEvent audioEvent)
    {
        GameObject audioObject;
        if (!_audioSourceByAudioEvent.TryGetValue(audioEvent, out audioObject))
        {
            // Created lazily as a child of this manager so it lives and dies with it.
            audioObject = (GameObject)Object.Instantiate(_audioSourcePrefab);
            audioObject.transform.parent = transform;
            audioObject.name = audioEvent.Name;
            _audioSourceByAudioEvent.Add(audioEvent, audioObject);
        }

        AudioSource source = audioObject.GetComponent<AudioSource>();
        source.volume = audioEvent.Volume;
        return source;
    }

    public AudioSource GetPerksSource()
    {
        // All perk sounds share this single player, so a new perk sound replaces one still
        // playing.
        if (_perksSource == null)
        {
            _perksSource = (GameObject)Object.Instantiate(_audioSourcePrefab);
            _perksSource.transform.parent = transform;
            _perksSource.name = PERKS_SOURCE_NAME;
        }

        return _perksSource.GetComponent<AudioSource>();
    }
}
