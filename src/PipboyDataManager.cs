/*
 * Holds the client-side tree of Pipboy values built from messages sent over a network channel.
 * NetworkUpdate queues raw messages under a lock, and Update drains them, letting
 * DataProtocolParser report each node to typed callbacks. These callbacks create or update values
 * in a dictionary keyed by id and link children into arrays and objects. When the root is dirty,
 * the status manager is refreshed and changes are dispatched down the tree to sinks registered for
 * each data group. The tree is saved periodically for offline use and can be restored from a
 * stream, and on disconnect it is saved and then cleared. Init must run before SetNetworkChannel,
 * which uses the root object that Init creates.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework.debug;

using System;
using System.Reflection;

using System.Diagnostics;
using GameFramework.debug.control;

public class PipboyDataManager : ManagerSingleton<PipboyDataManager>, IUnitySerializable
{
    /// <summary>
    /// Each group maps to one named member of the root object in GetRootObject.
    /// </summary>
    public enum eDataGroup
    {
        Stats,
        Special,
        Perks,
        Inventory,
        Quest,
        Workshop,
        Log,
        Map,
        Radio,
        PlayerInfo,
        Status
    }

    #region Member Variables

    private const int JSON_COMMAND_ID = 0;

    private const int JSON_COMMAND_CHANGES = 1;

    private const int JSON_COMMAND_ADDED = 0;

    private const int JSON_COMMAND_ADDED_ID = 0;
    private const int JSON_COMMAND_ADDED_KEY = 1;

    private const int JSON_COMMAND_REMOVED = 1;

    #endregion //Member Variables

    #region Data Groups

    // store the root (anonymous) object
    private PipboyObject _rootObject;
	 
    /// <summary>
    /// Every value created by the parse callbacks or by the offline load is registered here by id,
    /// and the root is added under id 0 in SetNetworkChannel.
    /// </summary>
    private Dictionary<uint, PipboyValue> _pipboyValueByKey = new Dictionary<uint, PipboyValue>();
    /// <summary>
    /// These two lists are reused by OnObjectParse and cleared at the start of each call.
    /// </summary>
    private List<System.Collections.Generic.KeyValuePair<string, PipboyValue>> _objectParseAddedValue = new List<System.Collections.Generic.KeyValuePair<string, PipboyValue>>();
    private List<PipboyValue> _objectParseRemovedValue = new List<PipboyValue>();

    //Keys
    private const string LOG_OBJECT_KEY = "log";
    private const string MAP_OBJECT_KEY = "map";
    private const string RADIO_OBJECT_KEY = "radio";
    private const string QUEST_OBJECT_KEY = "quests";
    private const string STATS_OBJECT_KEY = "stats";
    private const string PLAYER_INFO_OBJECT_KEY = "playerinfo";
    private const string INVENTORY_OBJECT_KEY = "inventory";
    private const string WORKSHOP_OBJECT_KEY = "workshop";
    private const string PERK_OBJECT_KEY = "perks";
    private const string SPECIAL_OBJECT_KEY = "special";
    private const string STATUS_OBJECT_KEY = "status";
    #endregion //Data Groups

    #region Pipboy STATUS

    public PipboyStatusManager Status { get; private set; }
    /// <summary>
    /// Both properties are false while no channel has been set.
    /// </summary>
    public bool HasOfflineChannel { get { return _channel != null && _channel.IsOffline; } }
    public bool HasDemoChannel { get { return _channel != null && _channel.IsDemo; } }
    
    #endregion //Pipboy STATUS

    #region Pipboy Data message processing

    NetworkChannelBase _channel;

    /// <summary>
    /// NetworkUpdate appends here and HandleQueuedMessages removes from here. Both lock this list.
    /// </summary>
    List<byte[]> _queuedMessages = new List<byte[]>();

    #endregion //Pipboy Data message processing

    #region Debug

    private const string DATA_SORTED_IDS = "sortedids";

    private const string DATA_FORM_ID = "formid";

    [DebugMenuInspect("", "")]
    private int _debugPipboyValueCount;

    [DebugMenuInspect("", "")]
    private int _debugMessageReceivedCount;

    [DebugMenuInspect("", "")]
    private int _messageQueueSize;

    private ObjectPage _debugPage;

    #endregion //Debug

    #region OFFLINE

    /// <summary>
    /// Thirty seconds between periodic offline saves and holotape unlock scans.
    /// </summary>
    private static readonly int OFFLINE_BACKUP_FREQUENCY_MS = 30000;

    private readonly System.Diagnostics.Stopwatch _offlineBackupTimer = new System.Diagnostics.Stopwatch();
    /// <summary>
    /// The buffer is reused for every save and cleared before each one.
    /// </summary>
    private readonly ByteBuffer _offlineBackupBuffer = new ByteBuffer(2000000, "unnamed");

    /// <summary>
    /// When false, SaveOfflineData returns at once.
    /// </summary>
    public bool OfflineDataSavingEnabled { get; set; }

    #endregion

    public PipboyDataManager()
    {
        Status = new PipboyStatusManager(this);
    }

    #region INIT

    public void SetNetworkChannel(NetworkChannelBase channel)
    {
        _channel = channel;
        _channel.OnDataUpdate += NetworkUpdate;
        _channel.OnConnectionStatusChanged += ConnectionStatusChanged;

        // A channel that is already connected when it is handed over goes through the same
        // handler.
        if (_channel.State == NetworkChannelBase.eState.Connected)
        {
            ConnectionStatusChanged(NetworkChannelBase.eState.Connected);
        }

        // Dictionary.Add throws on a duplicate id. Clear, which runs on disconnect, empties the
        // dictionary, so a later channel can register the root again.
        _pipboyValueByKey.Add(_rootObject.Id, _rootObject);

        _debugMessageReceivedCount = 0;
        _messageQueueSize = 0;

        ManagerSingleton<DebugMenu>.Instance.Add(_debugPage);

        _offlineBackupTimer.Reset();
        _offlineBackupTimer.Start();
    }

    protected void ConnectionStatusChanged(NetworkChannelBase.eState status)
    {
        // Any state other than Connected or Connecting counts as a drop. The handlers are
        // detached, data is saved even though the channel is disconnected, and the tree is
        // cleared.
        if (status != NetworkChannelBase.eState.Connected && status != NetworkChannelBase.eState.Connecting)
        {
            ManagerSingleton<DebugMenu>.Instance.Remove(_debugPage);
            _channel.OnDataUpdate -= NetworkUpdate;
            _channel.OnConnectionStatusChanged -= ConnectionStatusChanged;

            // Saved before the drop, since this may run before Connected's exit saves.
            SaveOfflineData(true);
            // Clearing after the save keeps the last received tree in the saved data.
            Clear();
        }
    }

    protected override void Init()
    {
        _rootObject = new PipboyObject();
        // Id 0 is the key under which the root is registered, so parser commands for node 0 update
        // the root through GetOrCreatePipboyObject.
        _rootObject.Id = 0;

        _debugPage = new ObjectPage("Pipboy Data Manager", this);
    }

    protected override void DoDestroy()
    {
        _rootObject.Dispose();

        base.DoDestroy();
    }
#endregion //INIT

    #region Public Interface

    public PipboyValue GetPipboyValueByID(uint id)
    {
        PipboyValue pipboyValue = null;
        _pipboyValueByKey.TryGetValue(id, out pipboyValue);
        return pipboyValue;
    }

    public void Update()
    {
        // Queued messages are parsed first, so the status refresh and dispatch see everything
        // received so far.
        HandleQueuedMessages();

        if (_rootObject.IsDirty)
        {
            DoUpdate();
        }

        // The timer restarts only when SaveOfflineData actually saves. While saves are skipped,
        // this check stays true and the holotape scan runs on every call.
        if (_offlineBackupTimer.Elapsed.TotalMilliseconds > OFFLINE_BACKUP_FREQUENCY_MS)
        {
            SaveOfflineData();
            SaveHolotapeGameUnlocks();
        }
    }

    /// <summary>
    /// this update calls all the update function upward from the root value.
    /// It refreshes data groups if the also are dirty
    /// </summary>
    private void DoUpdate()
    {
        // A missing expected value during the status refresh fires the data-error trigger instead
        // of propagating, and dispatch still runs afterwards.
        try
        {
            Status.Update();
        }
        catch (PipboyValue.ExpectedDataMissingException e)
        {
            FlowTrigger.PipboyDataError.Fire();
        }

        // flag dirty values
        _rootObject.DispatchChanges();

    }

    /// <summary> Handle queued messages from the server</summary>
    public bool HandleQueuedMessages()
    {
        // One message is taken at a time under the queue lock and parsed outside it, so
        // NetworkUpdate can keep adding messages meanwhile. Parsing holds the root lock, the same
        // lock SaveOfflineData takes while serializing. The result is true if at least one message
        // was handled.
        bool hasData = true;
        bool receivedMessage = false;

        while (hasData)
        {
            byte[] data = null;

            lock (_queuedMessages)
            {
                if (_queuedMessages.Count > 0)
                {
                    data = _queuedMessages[0];
                    _queuedMessages.RemoveAt(0);

                    _messageQueueSize = _queuedMessages.Count;

                    receivedMessage = true;
                }
            }

            if (data != null)
            {
                lock (_rootObject)
                {
                    DataProtocolParser.ParseCommand(data, OnBoolParse, OnIntParse, OnUintParse, OnFloatParse, OnStringParse, OnArrayParse, OnObjectParse);
                }

                _debugPipboyValueCount = _pipboyValueByKey.Count;
            }
            else
            {
                hasData = false;
            }
        }

        return receivedMessage;
    }

    void OnBoolParse(bool value, uint nodeID)
    {
        UpdateOrCreatePipboyPrimitiveValue<bool>(nodeID, value);
    }
    void OnIntParse(int value, uint nodeID)
    {
        // Both int and uint are stored as long, so readers such as SaveHolotapeGameUnlocks can
        // read either as Int64. Floats are widened to double.
        UpdateOrCreatePipboyPrimitiveValue<long>(nodeID, (long)value);
    }
    void OnUintParse(uint value, uint nodeID)
    {
        UpdateOrCreatePipboyPrimitiveValue<long>(nodeID, (long)value);
    }
    void OnFloatParse(float value, uint nodeID)
    {
        UpdateOrCreatePipboyPrimitiveValue<double>(nodeID, (double)value);
    }
    void OnStringParse(string value, uint nodeID)
    {
        UpdateOrCreatePipboyPrimitiveValue<string>(nodeID, value);
    }
    void OnArrayParse(List<uint> pipboyIDs, uint nodeID)
    {
        // Ids that are not in the lookup become null entries.
        List<PipboyValue> pipboyValues = new List<PipboyValue>();

        for (int i = 0; i < pipboyIDs.Count; i++)
        {
            pipboyValues.Add(GetPipboyValueByID(pipboyIDs[i]));
        }

        // Elements dropped from the array are also removed from the lookup by their Id.
        var removedValues = GetOrCreatePipboyArray(nodeID).Update(pipboyValues);

        foreach (var removedValue in removedValues)
        {
            _pipboyValueByKey.Remove(removedValue.Id);
        }
    }
    void OnObjectParse(List<KeyValuePair<string, uint>> addedValueID, List<uint> removedID, uint nodeID)
    {
        _objectParseAddedValue.Clear();
        _objectParseRemovedValue.Clear();
        

        for (int i = 0; i < addedValueID.Count; i++)
        {
            KeyValuePair<string, uint> kvpair = addedValueID[i];
            // Keys are lower-cased, so lookups with the lower-case key constants match whatever
            // case was sent.
            KeyValuePair<string, PipboyValue> resolved = new KeyValuePair<string, PipboyValue>(kvpair.Key.ToLower(), GetPipboyValueByID(kvpair.Value));

            _objectParseAddedValue.Add(resolved);
        }

        for (int i = 0; i < removedID.Count; i++)
        {
            // Each removed value is fetched before its id leaves the lookup, so the object still
            // receives the instance.
            _objectParseRemovedValue.Add(GetPipboyValueByID(removedID[i]));
            _pipboyValueByKey.Remove(removedID[i]);
        }

        GetOrCreatePipboyObject(nodeID).Update(_objectParseAddedValue, _objectParseRemovedValue);
        
    }

    public void NetworkUpdate(byte[] data)
    {
        lock (_queuedMessages)
        {
            // Only queuing happens here, and parsing is left to HandleQueuedMessages.
            _queuedMessages.Add(data);

            _debugMessageReceivedCount++;
            _messageQueueSize = _queuedMessages.Count;
        }
    }

    void UpdateOrCreatePipboyPrimitiveValue<T>(uint objectID, T data)
    {
        PipboyValue result = GetPipboyValueByID(objectID);

        // If an existing value with this id holds another primitive type, the cast in the else
        // branch throws InvalidCastException.
        if (result == null)
        {
            PipboyPrimitiveValue<T> newValue = new PipboyPrimitiveValue<T>(data);
            newValue.Id = objectID;
            _pipboyValueByKey.Add(objectID, newValue);
        }
        else
        {
            ((PipboyPrimitiveValue<T>)result).Value = data;
        }
    }

    PipboyObject GetOrCreatePipboyObject(uint objectID)
    {
        // An existing value of another kind under this id makes the cast throw. A missing id gives
        // null, and a new object is created and registered.
        PipboyObject result = (PipboyObject)GetPipboyValueByID(objectID);

        if (result == null)
        {
            result = new PipboyObject();
            result.Id = objectID;

            _pipboyValueByKey.Add(objectID, result);
        }

        return result;
    }

    PipboyArray GetOrCreatePipboyArray(uint objectID)
    {
        PipboyArray result = (PipboyArray)GetPipboyValueByID(objectID);

        if (result == null)
        {
            result = new PipboyArray();
            result.Id = objectID;

            _pipboyValueByKey.Add(objectID, result);
        }

        return result;
    }

    // called in the case of a disconnect, to prevent reusing cached data, and potentially drop the UI to setup
    public void Clear()
    {
        _rootObject.Clear();
        // Emptying the lookup also removes the root's entry, so SetNetworkChannel can add it
        // again.
        _pipboyValueByKey.Clear();
        _debugMessageReceivedCount = 0;
        _debugPipboyValueCount = 0;

        // perform updates from the empty data root object
        Status.Update();
    }

    public void RegisterSink(Action<PipboyValue> sink, PipboyDataManager.eDataGroup group)
    {
		// This uses the strict lookup, unlike UnregisterSink, which passes true and skips a null
		// result.
		GetRootObject(group).OnChanges += sink;
    }

    public void UnregisterSink(Action<PipboyValue> sink, PipboyDataManager.eDataGroup group)
    {
        PipboyValue rootObject = GetRootObject(group, true);

        if (rootObject != null)
        {
            rootObject.OnChanges -= sink;
        }
    }

    /// <summary>
    /// Each group reads one named root member, typed as either an object or an array. A group that
    /// no case matches returns null.
    /// </summary>
    public PipboyValue GetRootObject(eDataGroup group, bool tolerateMissingMember = false)
    {
        switch (group)
        {
            case eDataGroup.Stats:
                return _rootObject.GetMember<PipboyObject>(STATS_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Special:
                return _rootObject.GetMember<PipboyArray>(SPECIAL_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Perks:
                return _rootObject.GetMember<PipboyArray>(PERK_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.PlayerInfo:
                return _rootObject.GetMember<PipboyObject>(PLAYER_INFO_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Inventory:
                return _rootObject.GetMember<PipboyObject>(INVENTORY_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Quest:
                return _rootObject.GetMember<PipboyArray>(QUEST_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Workshop:
                return _rootObject.GetMember<PipboyArray>(WORKSHOP_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Log:
                return _rootObject.GetMember<PipboyArray>(LOG_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Map:
                return _rootObject.GetMember<PipboyObject>(MAP_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Radio:
                return _rootObject.GetMember<PipboyArray>(RADIO_OBJECT_KEY, tolerateMissingMember);

            case eDataGroup.Status:
                return _rootObject.GetMember<PipboyObject>(STATUS_OBJECT_KEY, tolerateMissingMember);
        }

        return null;
    }

    public string GetSerializedData()
    {
        return _rootObject.Serialize();
    }

    #endregion //Public Interface

    #region Offline saving

    public void SetOfflineData(System.IO.Stream offlineDataStream)
    {
        using (new ProfileScope("SetOfflineData"))
        {
            PipboyUnserializer unserializer = new PipboyUnserializer(offlineDataStream);

            // Reading the root's type tag positions the stream at the root's own data.
            PipboyValue.ePipboyValueType rootType = unserializer.ReadType();

            // Clearing first keeps the callback's Add calls from colliding with ids already in the
            // lookup.
            Clear();

            _rootObject.UnserializeFast(unserializer, (key, value) =>
            {
                _pipboyValueByKey.Add(key, value);
            });

            _debugPipboyValueCount = _pipboyValueByKey.Count;

            // The status refresh and dispatch run at once rather than waiting for the next Update.
            DoUpdate();
        }
    }

    public void SaveOfflineData(bool saveIfDisconnected = false)
    {
        if (!OfflineDataSavingEnabled)
        {
            return;
        }

        if (_channel.IsOffline)
        {
            // can't save offline data if we're offline: we already have offline data!
            return;
        }

        if (!saveIfDisconnected && _channel.State != NetworkChannelBase.eState.Connected)
        {
            // cannot save data unless we're connected to a pipboy
            return;
        }

        if (!Status.IsDataAvailable)
        {
            // don't save invalid data
            return;
        }

        // Serializing happens under the root lock so parsing cannot change the tree mid-write. The
        // channel's platform, game version and language are stored with the data.
        using (new ProfileScope("SaveOfflineData"))
        {
            _offlineBackupBuffer.Clear();

            PipboySerializer serializer = new PipboySerializer(_offlineBackupBuffer);

            lock (_rootObject)
            {
                _rootObject.SerializeFast(serializer);
            }

            OfflineDataManager.SaveOfflineData(_offlineBackupBuffer, _channel.CurrentPlaform, _channel.GameVersion, _channel.GameLang);

            // Restarting here begins a new thirty-second interval in Update.
            _offlineBackupTimer.Reset();
            _offlineBackupTimer.Start();
        }
    }

    public void SaveHolotapeGameUnlocks()
    {
        if (!Status.IsDataAvailable)
        {
            return;
        }

        PipboyObject inventoryObject = (PipboyObject)GetRootObject(eDataGroup.Inventory, true);

        if (inventoryObject != null)
        {
            PipboyArray inventorySortedIds = inventoryObject.GetMember<PipboyArray>(DATA_SORTED_IDS, true);

            if (inventorySortedIds != null)
            {
                // Each sortedids element is an Int64 primitive holding the lookup id of an item
                // object. For example, a value of 42 selects item 42, whose formid is then mapped
                // to a minigame, and any minigame found is unlocked.
                for (int i = 0; i < inventorySortedIds.Size; i++)
                {
                    uint pipboyID = (uint)inventorySortedIds.GetElement<PipboyPrimitiveValue<Int64>>(i).Value;

                    PipboyObject item = (PipboyObject)PipboyDataManager.Instance.GetPipboyValueByID(pipboyID);

                    PipboyPrimitiveValue<Int64> formIDPipboyValue = item.GetPrimitiveMember<Int64>(DATA_FORM_ID, true);

                    eMinigame? minigame = PipboyDataManager.Instance.Status.GetMinigameIdFromFormId((long)formIDPipboyValue);

                    if (minigame != null)
                    {
                        AppSettings.UnlockMinigame(minigame.Value);
                    }
                }
            }
        }
    }

    #endregion

    #region Unity Serialize stuff

    /// <summary>
    /// These interface methods are deliberately left empty.
    /// </summary>
    public void Unity_Serialize(int depth) { }

    public void Unity_Deserialize(int depth) { }

    public void Unity_RemapPPtrs(int depth) { }

    #endregion

}
