/*
 * Keeps a named set of sound events in one Unity ScriptableObject asset, so menu, rotary, boot,
 * map, connection, favorites, quest and confirm sounds are each reached through their own field.
 * Nothing here plays a sound or checks whether a field has been set.
 */
using UnityEngine;

public class AudioEvents : ScriptableObject
{
    /// <summary>
    /// Each field is public and serialized, so whatever is assigned on the asset in the editor is
    /// what callers read at runtime.
    /// </summary>
    [SerializeField]
    public AudioEvent BurstStatic;
    [SerializeField]
    public AudioEvent FavoriteMenuUp;
    [SerializeField]
    public AudioEvent FavoriteMenuDown;
    [SerializeField]
    public AudioEvent RotaryHorizontalRight;
    [SerializeField]
    public AudioEvent RotaryHorizontalLeft;
    [SerializeField]
    public AudioEvent RotaryVerticalDown;
    [SerializeField]
    public AudioEvent RotaryVerticalUp;
    [SerializeField]
    public AudioEvent MenuSelectionChanged;
    [SerializeField]
    public AudioEvent MenuPrevNext;
    [SerializeField]
    public AudioEvent BootSequence;
    [SerializeField]
    public AudioEvent BootSequenceA;
    [SerializeField]
    public AudioEvent BootSequenceB;
    [SerializeField]
    public AudioEvent BootSequenceC;
    [SerializeField]
    public AudioEvent MapRollover;
    [SerializeField]
    public AudioEvent MapZoom;
    [SerializeField]
    public AudioEvent ConnectionSuccessful;
    [SerializeField]
    public AudioEvent ConnectionFailed;
    [SerializeField]
    public AudioEvent Connecting;
    [SerializeField]
    public AudioEvent HardwareInstructionsAnim;
    [SerializeField]
    public AudioEvent FavDPadA;
    [SerializeField]
    public AudioEvent FavDPadB;
    [SerializeField]
    public AudioEvent FavDPadC;
    [SerializeField]
    public AudioEvent QuestActive;
    [SerializeField]
    public AudioEvent QuestInactive;
    [SerializeField]
    public AudioEvent Focus;
    [SerializeField]
    public AudioEvent Ok;
    [SerializeField]
    public AudioEvent Cancel;

    /// <summary>
    /// Perk and minigame sounds sit in their own serialized groups, so callers reach them as
    /// Perks.x or Minigames.x rather than as flat fields.
    /// </summary>
    [SerializeField]
    public PerksAudioEvents Perks;

    [SerializeField]
    public MinigamesAudioEvents Minigames;

    public AudioEvents() { }

    /// <summary>
    /// Hands the pointer straight to the base constructor and does nothing else.
    /// </summary>
    protected internal AudioEvents(System.UIntPtr dummy) : base(dummy) { }
}
