/*
 * Defines serializable sound events and the manager that supplies their playback sources. An
 * AudioEvent picks a random clip and asks AudioManager.Instance for an AudioSource. The manager
 * clones one child object from a prefab for each event instance and caches it, while
 * PerkAudioEvent sends every perk through one shared source. PerksAudioEvents finds a perk event
 * by numeric id; MinigamesAudioEvents finds a MinigameAudioEvents by eMinigame, which in turn
 * finds an AudioEvent by name. Each container writes and reads its fields in one fixed order,
 * drops lists past depth 7, and exposes static handle methods that let native code call its
 * members through GC handles.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// One named sound: a pool of clips, a volume, a loop flag, and a resume position kept between
/// Pause and Play. Only _name, _audioClips, _volume and _loop are written by Unity_Serialize; _time
/// and _rng exist only at runtime.
/// </summary>
[System.Serializable]
public class AudioEvent : IUnitySerializable
{
    [SerializeField] protected string       _name           = string.Empty;
    [SerializeField] protected List<AudioClip>  _audioClips = new List<AudioClip>();
    [SerializeField] protected float        _volume         = 1f;
    [SerializeField] protected bool         _loop           = false;
    /// <summary>
    /// Playback position in seconds, stored by Pause and reset to zero by Stop. Play seeks to it,
    /// so a paused event resumes where it halted. It starts at 0.
    /// </summary>
    private float                           _time;

    /// <summary>
    /// Each event owns its own generator, created with the default System.Random constructor and
    /// used only to choose a clip index.
    /// </summary>
    private System.Random                   _rng            = new System.Random();

    public AudioEvent()
    {
    }

    public string   Name { get { return _name; } }
    public float    Volume { get { return _volume; } }
    public bool     Loop { get { return _loop; } }
    
    /// <summary>
    /// Stops whatever the source is playing, then fires a random clip as a one-shot. It neither
    /// reads nor writes _time and ignores _loop. The source is fetched on every call, so the
    /// manager applies Volume first.
    /// </summary>
    public void     PlayOneShot()
    {
        AudioClip clip_to_play      = GetRandomClipToPlay();
        AudioSource audio_source    = GetSource();
        // Stopping first means a repeated trigger restarts the sound on this event's source
        // instead of layering it.
        audio_source.Stop();
        audio_source.PlayOneShot(clip_to_play);
    }
    /// <summary>
    /// Plays a random clip as the source's main clip, looping if _loop is set, starting from the
    /// saved _time. Example: Pause at 2.5 s stores 2.5, so the next Play seeks to 2.5 s; after
    /// Stop, Play starts at 0.
    /// </summary>
    public void     Play()
    {
        AudioClip clip_to_play      = GetRandomClipToPlay();
        AudioSource audio_source    = GetSource();
        audio_source.Stop();
        audio_source.loop           = _loop;
        audio_source.clip           = clip_to_play;
        // The saved position is applied to whichever clip was just drawn. When the pool holds more
        // than one clip, that may not be the clip that was paused.
        audio_source.time           = _time;
        audio_source.Play();
    }
    public void     Pause()
    {
        AudioSource audio_source    = GetSource();
        audio_source.Pause();
        // Read after Pause so the stored value is the position where playback halted.
        _time                       = audio_source.time;
    }
    public void     Stop()
    {
        AudioSource audio_source    = GetSource();
        audio_source.Stop();
        // Resetting here makes the next Play start from the beginning of the clip.
        _time                       = 0;
    }
    /// <summary>
    /// Picks uniformly from the pool. Next(0, Count) returns 0 to Count-1, so with 3 clips the
    /// index is 0, 1 or 2. With an empty list Next returns 0 and the indexer throws
    /// ArgumentOutOfRangeException; a null list throws before that.
    /// </summary>
    protected virtual AudioClip GetRandomClipToPlay()
    {
        return _audioClips[_rng.Next(0, _audioClips.Count)];
    }
    /// <summary>
    /// Virtual so subclasses can redirect playback. The base version asks the manager for the
    /// source tied to this exact instance.
    /// </summary>
    protected virtual AudioSource GetSource()
    {
        return AudioManager.Instance.GetSource(this);
    }
    
    /// <summary>
    /// Writes the name, then the clip count and clips (only when depth is at most 7), then volume
    /// and loop, then pads with Align. A null list is written as count 0. Unity_Deserialize reads
    /// in this same order, so any change here must be mirrored there and in PerkAudioEvent.
    /// </summary>
    public virtual void Unity_Serialize(int depth)
    {
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteString(this._name);
        // Past depth 7 the clip list is skipped on both sides. The reader uses the same test, so
        // the stream stays aligned.
        if (depth <= 7)
        {
            if (this._audioClips == null)
            {
                UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(0);
            }
            else
            {
                UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(this._audioClips.Count);
                for (int index = 0; index < this._audioClips.Count; ++index)
                    UnityEngine.Serialization.SerializedStateWriter.Instance.WriteUnityEngineObject(this._audioClips[index]);
            }
        }
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteSingle(this._volume);
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteBoolean(this._loop);
        UnityEngine.Serialization.SerializedStateWriter.Instance.Align();
    }
    /// <summary>
    /// Reads back the layout that Unity_Serialize writes. The clip list is replaced with a fresh
    /// list sized from the stored count, and entries that are not AudioClips become null through
    /// the as cast. When depth is above 7, the list keeps its previous value.
    /// </summary>
    public virtual void Unity_Deserialize(int depth)
    {
        this._name = UnityEngine.Serialization.SerializedStateReader.Instance.ReadString();
        if (depth <= 7)
        {
            int length = UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
            this._audioClips = new System.Collections.Generic.List<AudioClip>(length);
            for (int index = 0; index < length; ++index)
                this._audioClips.Add(UnityEngine.Serialization.SerializedStateReader.Instance.ReadUnityEngineObject() as AudioClip);
        }
        this._volume = UnityEngine.Serialization.SerializedStateReader.Instance.ReadSingle();
        this._loop = UnityEngine.Serialization.SerializedStateReader.Instance.ReadBoolean();
        UnityEngine.Serialization.SerializedStateReader.Instance.Align();
    }
    /// <summary>
    /// Replaces each clip reference in place with the instance the remapper maps it to; results
    /// that are not AudioClips become null. Does nothing past depth 7 or when the list is null.
    /// </summary>
    public virtual void Unity_RemapPPtrs(int depth)
    {
        if (depth > 7)
            return;
        if (this._audioClips != null)
        {
            for (int index = 0; index < this._audioClips.Count; ++index)
                this._audioClips[index] = UnityEngine.Serialization.PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(this._audioClips[index]) as AudioClip;
        }
    }

    /// <summary>
    /// The body is empty, but field initializers still run, so _rng, the empty clip list and volume
    /// 1 are set up.
    /// </summary>
    protected internal AudioEvent(System.UIntPtr dummy)
    {
    }

    /// <summary>
    /// Native entry point: instance is a GC handle resolved back to an AudioEvent. The boolean
    /// result is boxed and returned as a new GC handle. The args pointer is not read.
    /// </summary>
    public static unsafe long GetLoopHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Loop);
    }

    public static unsafe long GetNameHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Name);
    }

    public static unsafe long GetVolumeHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Volume);
    }

    /// <summary>
    /// Exposes the protected clip pick through a handle, so the empty-list behaviour of
    /// GetRandomClipToPlay applies here too.
    /// </summary>
    public static unsafe long GetRandomClipHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetRandomClipToPlay());
    }

    /// <summary>
    /// Calls the virtual GetSource, so a handle to a PerkAudioEvent yields the shared perks source.
    /// </summary>
    public static unsafe long GetSourceHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetSource());
    }

    /// <summary>
    /// Void members return -1 in place of a handle.
    /// </summary>
    public static unsafe long InvokePause(long instance, long* args)
    {
      ((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Pause();
      return -1L;
    }

    public static unsafe long InvokePlay(long instance, long* args)
    {
      ((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Play();
      return -1L;
    }

    public static unsafe long InvokePlayOneShot(long instance, long* args)
    {
      ((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).PlayOneShot();
      return -1L;
    }

    public static unsafe long InvokeStop(long instance, long* args)
    {
      ((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Stop();
      return -1L;
    }

    /// <summary>
    /// args points at a block whose first four bytes hold the depth as an int.
    /// </summary>
    public static unsafe long InvokeUnityDeserialize(long instance, long* args)
    {
      ((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Deserialize(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokeUnityRemapPPtrs(long instance, long* args)
    {
      ((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_RemapPPtrs(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokeUnitySerialize(long instance, long* args)
    {
      ((AudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Serialize(*(int*) args);
      return -1L;
    }
}

/// <summary>
/// An AudioEvent with a numeric id that plays through the manager's single perks source instead of
/// a source of its own. Because PlayOneShot stops the source first, starting one perk sound cuts
/// off any perk sound already playing.
/// </summary>
[System.Serializable]
public class PerkAudioEvent : AudioEvent, IUnitySerializable
{
    /// <summary>
    /// The id matched by PerksAudioEvents.Play. It is serialized after the base fields.
    /// </summary>
    [SerializeField] protected int      _uid;

    public PerkAudioEvent()
    {
    }

    public int      UId { get { return _uid; } }
    /// <summary>
    /// Every perk event returns the same source. Unlike the base path, the volume is not reset from
    /// Volume here.
    /// </summary>
    protected override AudioSource GetSource()
    {
        return AudioManager.Instance.GetPerksSource();
    }
    
    /// <summary>
    /// Repeats the base layout field for field and appends _uid after Align, so the uid follows the
    /// padding. The order must match Unity_Deserialize below exactly.
    /// </summary>
    public override void Unity_Serialize(int depth)
    {
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteString(this._name);
        if (depth <= 7)
        {
            if (this._audioClips == null)
            {
                UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(0);
            }
            else
            {
                UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(this._audioClips.Count);
                for (int index = 0; index < this._audioClips.Count; ++index)
                    UnityEngine.Serialization.SerializedStateWriter.Instance.WriteUnityEngineObject(this._audioClips[index]);
            }
        }
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteSingle(this._volume);
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteBoolean(this._loop);
        UnityEngine.Serialization.SerializedStateWriter.Instance.Align();
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(this._uid);
    }
    /// <summary>
    /// Mirrors the serializer: base fields, Align, then _uid.
    /// </summary>
    public override void Unity_Deserialize(int depth)
    {
        this._name = UnityEngine.Serialization.SerializedStateReader.Instance.ReadString();
        if (depth <= 7)
        {
            int length = UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
            this._audioClips = new System.Collections.Generic.List<AudioClip>(length);
            for (int index = 0; index < length; ++index)
                this._audioClips.Add(UnityEngine.Serialization.SerializedStateReader.Instance.ReadUnityEngineObject() as AudioClip);
        }
        this._volume = UnityEngine.Serialization.SerializedStateReader.Instance.ReadSingle();
        this._loop = UnityEngine.Serialization.SerializedStateReader.Instance.ReadBoolean();
        UnityEngine.Serialization.SerializedStateReader.Instance.Align();
        this._uid = UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
    }
    public override void Unity_RemapPPtrs(int depth)
    {
        if (depth > 7)
            return;
        if (this._audioClips != null)
        {
            for (int index = 0; index < this._audioClips.Count; ++index)
                this._audioClips[index] = UnityEngine.Serialization.PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(this._audioClips[index]) as AudioClip;
        }
    }

    protected internal PerkAudioEvent(System.UIntPtr dummy) : base(dummy)
    {
    }

    /// <summary>
    /// Returns the boxed int id as a GC handle.
    /// </summary>
    public static unsafe long GetUIdHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PerkAudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UId);
    }

    public static unsafe long GetPerkSourceHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PerkAudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetSource());
    }

    public static unsafe long InvokePerkUnityDeserialize(long instance, long* args)
    {
      ((PerkAudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Deserialize(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokePerkUnityRemapPPtrs(long instance, long* args)
    {
      ((PerkAudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_RemapPPtrs(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokePerkUnitySerialize(long instance, long* args)
    {
      ((PerkAudioEvent) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Serialize(*(int*) args);
      return -1L;
    }
}

/// <summary>
/// Perk events looked up by id, with a list of int ids stored alongside them and serialized after
/// the events.
/// </summary>
[System.Serializable]
public class PerksAudioEvents : IUnitySerializable
{
    [SerializeField] protected List<PerkAudioEvent>         _audioEvents;
    [SerializeField] protected List<System.Int32>           _ignoredPerksId;
    
    public PerksAudioEvents()
    {
    }
    
    /// <summary>
    /// Linear scan that plays the first event whose UId equals uid, then returns; an unmatched id
    /// plays nothing. The int UId and uint uid are both widened to long for the comparison, so a
    /// negative UId never matches. A null list, or a null entry before the match, throws.
    /// </summary>
    public void Play(uint uid)
    {
        for(int i = 0; i < this._audioEvents.Count; i++)
        {
            if (_audioEvents[i].UId == uid)
            {
                _audioEvents[i].PlayOneShot();
                return;
            }
        }
    }
    
    /// <summary>
    /// Writes the event list (count, then each event at depth+1), then the id list (count, then
    /// each int), both only when depth is at most 7. Null list entries are written as a fresh
    /// PerkAudioEvent, so the count and the number of records written always agree.
    /// </summary>
    public virtual void Unity_Serialize(int depth)
    {
        int index;
        if (depth <= 7)
        {
            if (this._audioEvents == null)
            {
                UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(0);
            }
            else
            {
                UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(this._audioEvents.Count);
                index = 0;
                for (; index < this._audioEvents.Count; ++index)
                {
                    PerkAudioEvent perkAudioEvent;
                    if (this._audioEvents[index] == null)
                    {
                        // A default instance serializes as an empty name, no clips, volume 1, loop
                        // false and uid 0, so a null slot reads back as that default event.
                        perkAudioEvent = new PerkAudioEvent();
                    }
                    else
                    {
                        perkAudioEvent = this._audioEvents[index];
                    }
                    perkAudioEvent.Unity_Serialize(depth + 1);
                }
            }
        }
        // The id list uses the same depth limit as the event list, written here as an early
        // return.
        if (depth > 7)
            return;
        if (this._ignoredPerksId == null)
        {
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(0);
        }
        else
        {
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(this._ignoredPerksId.Count);
            index = 0;
            for (; index < this._ignoredPerksId.Count; ++index)
                UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(this._ignoredPerksId[index]);
        }
    }
    /// <summary>
    /// Reads both lists in the order they were written, each into a newly allocated list whose
    /// entries are never null. At depth above 7 neither list is read, and both keep their previous
    /// values.
    /// </summary>
    public virtual void Unity_Deserialize(int depth)
    {
        int count;
        if (depth <= 7)
        {
            count = UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
            this._audioEvents = new System.Collections.Generic.List<PerkAudioEvent>(count);
            int index = 0;
            for (; index < count; ++index)
            {
                PerkAudioEvent perkAudioEvent = new PerkAudioEvent();
                perkAudioEvent.Unity_Deserialize(depth + 1);
                this._audioEvents.Add(perkAudioEvent);
            }
        }
        if (depth <= 7)
        {
            count = UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
            this._ignoredPerksId = new System.Collections.Generic.List<int>(count);
            int index = 0;
            for (; index < count; ++index)
                this._ignoredPerksId.Add(UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32());
        }
    }
    /// <summary>
    /// Forwards the remap to each non-null event at depth+1. The id list holds plain ints and needs
    /// no remapping.
    /// </summary>
    public virtual void Unity_RemapPPtrs(int depth)
    {
        if (depth <= 7 && this._audioEvents != null)
        {
            for (int index = 0; index < this._audioEvents.Count; ++index)
            {
                PerkAudioEvent perkAudioEvent = this._audioEvents[index];
                if (perkAudioEvent != null)
                    perkAudioEvent.Unity_RemapPPtrs(depth + 1);
            }
        }
    }

    protected internal PerksAudioEvents(System.UIntPtr dummy)
    {
    }
    
    public static unsafe long InvokeUnityDeserialize(long instance, long* args)
    {
      ((PerksAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Deserialize(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokeUnityRemapPPtrs(long instance, long* args)
    {
      ((PerksAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_RemapPPtrs(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokeUnitySerialize(long instance, long* args)
    {
      ((PerksAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Serialize(*(int*) args);
      return -1L;
    }
}

/// <summary>
/// Top-level lookup from an eMinigame value to that minigame's named events. The four control
/// methods forward by name and do nothing when the minigame has no entry.
/// </summary>
[System.Serializable]
public class MinigamesAudioEvents : IUnitySerializable
{
    [SerializeField] protected List<MinigameAudioEvents>    _minigames;
    
    public MinigamesAudioEvents()
    {
    }

    public void PlayOneShot(eMinigame minigame, string soundName)
    {
        MinigameAudioEvents audioEvents = GetMinigameAudioEvents(minigame);
        if (audioEvents != null)
        {
            audioEvents.PlayOneShot(soundName);
        }
    }
    
    public void Play(eMinigame minigame, string soundName)
    {
        MinigameAudioEvents audioEvents = GetMinigameAudioEvents(minigame);
        if (audioEvents != null)
        {
            audioEvents.Play(soundName);
        }
    }
    public void Pause(eMinigame minigame, string soundName)
    {
        MinigameAudioEvents audioEvents = GetMinigameAudioEvents(minigame);
        if (audioEvents != null)
        {
            audioEvents.Pause(soundName);
        }
    }
    public void Stop(eMinigame minigame, string soundName)
    {
        MinigameAudioEvents audioEvents = GetMinigameAudioEvents(minigame);
        if (audioEvents != null)
        {
            audioEvents.Stop(soundName);
        }
    }
    
    /// <summary>
    /// Returns the first entry whose Minigame matches, or null. Entries are not null-checked, so a
    /// null slot before the match throws, as does a null _minigames list.
    /// </summary>
    public MinigameAudioEvents GetMinigameAudioEvents(eMinigame minigame)
    {
        for(int i = 0; i < _minigames.Count; i++)
        {
            if (_minigames[i].Minigame == minigame)
            {
                return (_minigames[i]);
            }
        }
        
        return (null);
    }
    
    /// <summary>
    /// Writes the count and the nested records. Past depth 7 nothing at all is written, and
    /// Unity_Deserialize skips reading under the same test.
    /// </summary>
    public virtual void Unity_Serialize(int depth)
    {
        if (depth > 7)
            return;
        if (this._minigames == null)
        {
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(0);
        }
        else
        {
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(this._minigames.Count);
            for (int index = 0; index < this._minigames.Count; ++index)
            {
                // A null slot is written as a default MinigameAudioEvents so the count stays
                // accurate.
                MinigameAudioEvents minigameAudioEvents = this._minigames[index] == null ? new MinigameAudioEvents() : this._minigames[index];
                minigameAudioEvents.Unity_Serialize(depth + 1);
            }
        }
    }
    public virtual void Unity_Deserialize(int depth)
    {
        if (depth > 7)
            return;
        // The stored count serves as both list capacity and loop bound; a count of 0 yields an
        // empty, non-null list.
        int capacity = UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
        this._minigames = new System.Collections.Generic.List<MinigameAudioEvents>(capacity);
        for (int index = 0; index < capacity; ++index)
        {
            MinigameAudioEvents minigameAudioEvents = new MinigameAudioEvents();
            minigameAudioEvents.Unity_Deserialize(depth + 1);
            this._minigames.Add(minigameAudioEvents);
        }
    }
    public virtual void Unity_RemapPPtrs(int depth)
    {
        if (depth <= 7 && this._minigames != null)
        {
            for (int index = 0; index < this._minigames.Count; ++index)
            {
                MinigameAudioEvents minigameAudioEvents = this._minigames[index];
                if (minigameAudioEvents != null)
                    minigameAudioEvents.Unity_RemapPPtrs(depth + 1);
            }
        }
    }

    protected internal MinigamesAudioEvents(System.UIntPtr dummy)
    {
    }
    
    /// <summary>
    /// args holds the eMinigame value at its start. The result, possibly null, is wrapped as a GC
    /// handle.
    /// </summary>
    public static unsafe long GetMinigameAudioEventsHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((MinigamesAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetMinigameAudioEvents(*(eMinigame*) args));
    }

    /// <summary>
    /// Arguments sit in 8-byte slots. The eMinigame is read from the first slot; the second slot
    /// holds a pointer to a null-terminated UTF-16 string, which PtrToStringUni copies into a
    /// managed string.
    /// </summary>
    public static unsafe long InvokePause(long instance, long* args)
    {
      ((MinigamesAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Pause(*(eMinigame*) args, Marshal.PtrToStringUni(*(IntPtr*) ((long) args + 8L)));
      return -1L;
    }

    public static unsafe long InvokePlay(long instance, long* args)
    {
      ((MinigamesAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Play(*(eMinigame*) args, Marshal.PtrToStringUni(*(IntPtr*) ((long) args + 8L)));
      return -1L;
    }

    public static unsafe long InvokePlayOneShot(long instance, long* args)
    {
      ((MinigamesAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).PlayOneShot(*(eMinigame*) args, Marshal.PtrToStringUni(*(IntPtr*) ((long) args + 8L)));
      return -1L;
    }

    public static unsafe long InvokeStop(long instance, long* args)
    {
      ((MinigamesAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Stop(*(eMinigame*) args, Marshal.PtrToStringUni(*(IntPtr*) ((long) args + 8L)));
      return -1L;
    }

    public static unsafe long InvokeUnityDeserialize(long instance, long* args)
    {
      ((MinigamesAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Deserialize(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokeUnityRemapPPtrs(long instance, long* args)
    {
      ((MinigamesAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_RemapPPtrs(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokeUnitySerialize(long instance, long* args)
    {
      ((MinigamesAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Serialize(*(int*) args);
      return -1L;
    }
}

/// <summary>
/// Events belonging to one minigame, found by exact, case-sensitive name match.
/// </summary>
[System.Serializable]
public class MinigameAudioEvents    :   IUnitySerializable
{
    [SerializeField] protected eMinigame            _minigame;
    [SerializeField] protected List<AudioEvent>     _audioEvents;

    public MinigameAudioEvents()
    {
    }

    public eMinigame Minigame { get { return _minigame; } }
    
    
    /// <summary>
    /// Each control method resolves the name first and does nothing when no event has it.
    /// </summary>
    public void PlayOneShot(string name)
    {
        AudioEvent audioEvent = GetAudioEvent(name);
        if (audioEvent != null)
        {
            audioEvent.PlayOneShot();
        }
    }
    
    public void Play(string name)
    {
        AudioEvent audioEvent = GetAudioEvent(name);
        if (audioEvent != null)
        {
            audioEvent.Play();
        }
    }
    
    public void Pause(string name)
    {
        AudioEvent audioEvent = GetAudioEvent(name);
        if (audioEvent != null)
        {
            audioEvent.Pause();
        }
    }
    
    public void Stop(string name)
    {
        AudioEvent audioEvent = GetAudioEvent(name);
        if (audioEvent != null)
        {
            audioEvent.Stop();
        }
    }
    
    /// <summary>
    /// Returns the first event whose Name equals name by ordinal string equality, so any later
    /// duplicates are never reached. A null entry before the match throws.
    /// </summary>
    private AudioEvent GetAudioEvent(string name)
    {
        for(int i = 0; i < _audioEvents.Count; i++)
        {
            if (_audioEvents[i].Name == name)
            {
                return (_audioEvents[i]);
            }
        }
        
        return (null);
    }
    
    /// <summary>
    /// Writes the minigame enum as an int before the depth check, so it is present at every depth,
    /// while the event list is written only at depth 7 or less. Unity_Deserialize reads the enum
    /// first under the same rule.
    /// </summary>
    public virtual void Unity_Serialize(int depth)
    {
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32((int)this._minigame);
        if (depth > 7)
            return;
        if (this._audioEvents == null)
        {
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(0);
        }
        else
        {
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteInt32(this._audioEvents.Count);
            for (int index = 0; index < this._audioEvents.Count; ++index)
            {
                // Null slots become default AudioEvent records: empty name, no clips, volume 1,
                // loop off.
                AudioEvent audioEvent = this._audioEvents[index] == null ? new AudioEvent() : this._audioEvents[index];
                audioEvent.Unity_Serialize(depth + 1);
            }
        }
    }
    public virtual void Unity_Deserialize(int depth)
    {
        // The raw int is cast back to eMinigame without any range check.
        this._minigame = (eMinigame) UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
        if (depth > 7)
            return;
        int capacity = UnityEngine.Serialization.SerializedStateReader.Instance.ReadInt32();
        this._audioEvents = new System.Collections.Generic.List<AudioEvent>(capacity);
        for (int index = 0; index < capacity; ++index)
        {
            AudioEvent audioEvent = new AudioEvent();
            audioEvent.Unity_Deserialize(depth + 1);
            this._audioEvents.Add(audioEvent);
        }
    }
    /// <summary>
    /// Forwards the remap to each non-null event at depth+1 so their clip references are replaced.
    /// </summary>
    public virtual void Unity_RemapPPtrs(int depth)
    {
        if (depth <= 7 && this._audioEvents != null)
        {
            for (int index = 0; index < this._audioEvents.Count; ++index)
            {
                AudioEvent audioEvent = this._audioEvents[index];
                if (audioEvent != null)
                    audioEvent.Unity_RemapPPtrs(depth + 1);
            }
        }
    }

    protected internal MinigameAudioEvents(System.UIntPtr dummy)
    {
    }
    
    /// <summary>
    /// Boxes the enum and returns it as a GC handle.
    /// </summary>
    public static unsafe long GetMinigameHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Minigame);
    }

    /// <summary>
    /// The only route from outside to the private GetAudioEvent. args holds a pointer to the UTF-16
    /// name.
    /// </summary>
    public static unsafe long GetAudioEventHandle(long instance, long* args)
    {
      return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetAudioEvent(Marshal.PtrToStringUni(*(IntPtr*) args)));
    }

    public static unsafe long InvokePause(long instance, long* args)
    {
      ((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Pause(Marshal.PtrToStringUni(*(IntPtr*) args));
      return -1L;
    }

    public static unsafe long InvokePlay(long instance, long* args)
    {
      ((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Play(Marshal.PtrToStringUni(*(IntPtr*) args));
      return -1L;
    }

    public static unsafe long InvokePlayOneShot(long instance, long* args)
    {
      ((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).PlayOneShot(Marshal.PtrToStringUni(*(IntPtr*) args));
      return -1L;
    }

    public static unsafe long InvokeStop(long instance, long* args)
    {
      ((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Stop(Marshal.PtrToStringUni(*(IntPtr*) args));
      return -1L;
    }

    public static unsafe long InvokeUnityDeserialize(long instance, long* args)
    {
      ((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Deserialize(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokeUnityRemapPPtrs(long instance, long* args)
    {
      ((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_RemapPPtrs(*(int*) args);
      return -1L;
    }

    public static unsafe long InvokeUnitySerialize(long instance, long* args)
    {
      ((MinigameAudioEvents) WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Unity_Serialize(*(int*) args);
      return -1L;
    }
}

/// <summary>
/// Singleton that owns the objects that play sound. Each AudioEvent instance gets its own child
/// GameObject cloned from _audioSourcePrefab on first use, while perk events share one child named
/// after PERKS_SOURCE_NAME. Nothing in this class removes the created objects.
/// </summary>
public class AudioManager : ManagerSingleton<AudioManager>
{
    private static readonly string PERKS_SOURCE_NAME = "Perks";

    /// <summary>
    /// Keyed by AudioEvent reference, because AudioEvent does not override Equals or GetHashCode.
    /// Two events with the same name still get separate objects, while one instance always reuses
    /// its own.
    /// </summary>
    private Dictionary<AudioEvent, GameObject> _audioSourceByAudioEvent = new Dictionary<AudioEvent, GameObject>();
    /// <summary>
    /// Created lazily by GetPerksSource. Unity's overloaded null test also treats a destroyed
    /// object as null, so it is recreated after destruction.
    /// </summary>
    private GameObject _perksSource;

    /// <summary>
    /// Needs an AudioSource component. Otherwise GetComponent returns null and callers fail on
    /// first use.
    /// </summary>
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
    /// Looks up or creates the object for this event, parents it under the manager and names it
    /// after the event. It then sets the source's volume from the event on every call, so a changed
    /// Volume takes effect on the next play. A null audioEvent makes TryGetValue throw
    /// ArgumentNullException.
    /// </summary>
    public AudioSource GetSource(AudioEvent audioEvent)
    {
        GameObject audioObject;
        if (!_audioSourceByAudioEvent.TryGetValue(audioEvent, out audioObject))
        {
            audioObject = (GameObject)Object.Instantiate(_audioSourcePrefab);
            // Parenting keeps every created source under the manager in the hierarchy, so
            // destroying the manager destroys them too.
            audioObject.transform.parent = transform;
            audioObject.name = audioEvent.Name;
            _audioSourceByAudioEvent.Add(audioEvent, audioObject);
        }

        AudioSource source = audioObject.GetComponent<AudioSource>();
        source.volume = audioEvent.Volume;
        return source;
    }

    /// <summary>
    /// Unlike GetSource, this leaves the volume as the prefab or the last setter left it.
    /// </summary>
    public AudioSource GetPerksSource()
    {
        if (_perksSource == null)
        {
            _perksSource = (GameObject)Object.Instantiate(_audioSourcePrefab);
            _perksSource.transform.parent = transform;
            _perksSource.name = PERKS_SOURCE_NAME;
        }

        return _perksSource.GetComponent<AudioSource>();
    }
}
