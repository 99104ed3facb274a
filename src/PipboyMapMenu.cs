/*
 * Bridges the map data received over the network to the Scaleform map movie, for both the world
 * map and the local map. On each data update, UpdateData picks the marker array for the current
 * tab and diffs it against the data model. Each AS3 marker starts in a delete set, markers that
 * are still live leave that set, new ones are created, and any that remain are removed and
 * reported to AS3. Local map images arrive as byte snapshots through OnLocalMapData. A
 * low-priority thread converts the image into a pixel buffer, and the main thread then uploads it.
 * A ManualResetEvent keeps a second snapshot from starting while one is in flight. Menu calls such
 * as fast travel, custom markers and centring go out as network requests.
 */
using Scaleform;
using LitJson;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System.Threading;

public class PipboyMapMenu : PipboyMenuBase
{
    /// <summary>
    /// In GPS mode Update asks for a fresh local snapshot once LOCAL_MAP_UPDATE_DELAY_MS has passed
    /// since the last request. In Manual mode only explicit requests or tab switches refresh the
    /// image.
    /// </summary>
    public enum eLocalMapMode
    {
        Manual,
        GPS
    }
    /// <summary>
    /// Chooses which marker set UpdateMarkers reads: doors for Local, travel locations for World.
    /// Quest, player, custom and power armor markers are read for both.
    /// </summary>
    private enum eMarkerScope
    {
        World,
        Local      
    }
    /// <summary>
    /// The ordinal of each member indexes MARKER_TYPE_IDS, so adding or reordering members here
    /// must be matched there.
    /// </summary>
    private enum eMarkerType
    {
        Door,
        Quest,
        QuestOnDoor,
        QuestMultiple,
        Custom,
        Player,
        PowerArmor
    }

    /// <summary>
    /// Member names on the AS3 side. Markers are written with these keys and read back by the same
    /// keys, so they must match the movie's field names exactly.
    /// </summary>
    private const string SCALEFORM_LOCAL_MAP_MARKERS        = "LocalMapMarkers";
    private const string SCALEFORM_WORLD_MAP_MARKERS        = "WorldMapMarkers";
    private const string SCALEFORM_MARKER_NAME              = "name";
    private const string SCALEFORM_MARKER_TYPE              = "type";
    private const string SCALEFORM_MARKER_ROTATION          = "rotation";
    private const string SCALEFORM_MARKER_POSITION_X        = "x";
    private const string SCALEFORM_MARKER_POSITION_Y        = "y";
    private const string SCALEFORM_MARKER_HEIGHT_STATE      = "heightState";
    private const string SCALEFORM_MARKER_UNDISCOVERED      = "undiscovered";
    private const string SCALEFORM_MARKER_ID                = "arrayIndex";
    private const string SCALEFORM_WORLD_MAP_NW_CORNER      = "WorldMapNWCorner";
    private const string SCALEFORM_WORLD_MAP_NE_CORNER      = "WorldMapNECorner";
    private const string SCALEFORM_WORLD_MAP_SW_CORNER      = "WorldMapSWCorner";
    private const string SCALEFORM_LOCAL_MAP_NW_CORNER      = "LocalMapNWCorner";
    private const string SCALEFORM_LOCAL_MAP_NE_CORNER      = "LocalMapNECorner";
    private const string SCALEFORM_LOCAL_MAP_SW_CORNER      = "LocalMapSWCorner";
    private const string SCALEFORM_EXTENTS_X                = "x";
    private const string SCALEFORM_EXTENTS_Y                = "y";
    private const string SCALEFORM_LOCATION_CLEARED_STATUS  = "dungeonCleared";
    private const string SCALEFORM_LOCATION_WORKSHOP_OWNED  = "workshopOwned";
    private const string SCALEFORM_LOCATION_WORKSHOP_POPULATION = "workshopPopulation";
    private const string SCALEFORM_LOCATION_WORKSHOP_HAPPINESS_PCT = "workshopHappyPct";
    private const string SCALEFORM_REMOVED_MARKER_IDS       = "RemovedMapMarkerIds";
    private const string SCALEFORM_REMOVE_ALL_MAP_MARKERS   = "RemoveAllMapMarkers";

    /// <summary>
    /// Member names in the map data tree from PipboyDataManager. The "local" and "world" containers
    /// each hold their marker arrays, a player marker and extents.
    /// </summary>
    private const string DATA_LOCAL_MAP_MARKERS     = "local";
    private const string DATA_WORLD_MAP_MARKERS     = "world";
    private const string DATA_LOCATION_MARKERS      = "locations";
    private const string DATA_LOCATION_MARKER_FORM_ID = "locationmarkerformid";
    private const string DATA_LOCATION_CLEARED_STATUS   = "clearedstatus";
    private const string DATA_LOCATION_WORKSHOP_OWNED   = "workshopowned";
    private const string DATA_LOCATION_WORKSHOP_POPULATION = "workshoppopulation";
    private const string DATA_LOCATION_WORKSHOP_HAPPINESS_PCT = "workshophappinesspct";
    private const string DATA_DOOR_MARKERS          = "doors";
    private const string DATA_QUEST_MARKERS         = "quests";
    private const string DATA_PLAYER_MARKER         = "player";
    private const string DATA_CUSTOM_MARKER         = "custom";
    private const string DATA_POWER_ARMOR_MARKER    = "powerarmor";
    private const string DATA_MARKER_NAME           = "name";
    private const string DATA_MARKER_TYPE           = "type";
    private const string DATA_MARKER_ROTATION       = "rotation";
    private const string DATA_MARKER_POSITION_X     = "x";
    private const string DATA_MARKER_POSITION_Y     = "y";
    private const string DATA_MARKER_HEIGHT_STATE   = "height";
    private const string DATA_MARKER_VISIBLE        = "visible";
    private const string DATA_LOCATION_MARKER_DISCOVERED    = "discovered";
    private const string DATA_QUEST_MARKER_SHARED           = "shared";
    private const string DATA_QUEST_MARKER_ON_DOOR          = "ondoor";
    private const string DATA_QUEST_MARKER_QUEST_ID         = "questid";
    private const string DATA_MAP_EXTENTS                   = "extents";
    private const string DATA_MAP_EXTENTS_NORTH_WEST_X      = "nwx";
    private const string DATA_MAP_EXTENTS_NORTH_WEST_Y      = "nwy";
    private const string DATA_MAP_EXTENTS_NORTH_EAST_X      = "nex";
    private const string DATA_MAP_EXTENTS_NORTH_EAST_Y      = "ney";
    private const string DATA_MAP_EXTENTS_SOUTH_WEST_X      = "swx";
    private const string DATA_MAP_EXTENTS_SOUTH_WEST_Y      = "swy";

    private const string RESPONSE_FAST_TRAVEL_ALLOWED       = "allowed";
    private const string RESPONSE_FAST_TRAVEL_FAIL_MESSAGE  = "message";
    private const string POWER_ARMOR_MARKER_NAME            = "$PowerArmorMarkerName";
    private const string CUSTOM_MARKER_NAME                 = "$PlayerSetMarkerName";

    /// <summary>
    /// Zero serves as the "nothing requested" value for the one-shot centring requests made by
    /// ShowQuest and ShowLocationMarker.
    /// </summary>
    private const uint INVALID_QUEST_ID = 0;
    private const uint INVALID_LOCATION_FORM_ID = 0;

    /// <summary>
    /// Tab indices compared against CurrentTab. They also select which tab OnMapLeft reports.
    /// </summary>
    public const uint WORLD_MAP_TAB = 0;
    public const uint LOCAL_MAP_TAB = 1;
    private const float MESSAGE_THROTTLING_TIME_SECONDS = 5;

    private const string MESSAGE_MEMBER = "CompanionMessages";
    private const string MESSAGE_ARRAY_MEMBER = "MessageArray";
    private const string MESSAGE_UPDATE_METHOD = "Update";
    private const string MESSAGE_DATA_CLASS_NAME                        = "HUDMessageItemData";
    private const string MESSAGE_DATA_TEXT                              = "messageText";
    private const string MESSAGE_DATA_IS_WARNINGS                       = "isWarning";
    private const string MESSAGE_DATA_IS_RADIO                          = "isRadioStation";

    private const string AS3_VECTOR_PUSH_METHOD_NAME    = "push";
    private const string LOCAL_MAP_PLACEHOLDER_NAME     = "MapPlaceholder";
    private const string MAP_TEXTURE_INITIALIZED_METHOD = "MapInitialized";

    /// <summary>
    /// Type ids sent to AS3, looked up by eMarkerType ordinal. There are seven entries, one for
    /// each enum member in declaration order. Travel locations skip this table and send the type
    /// read from their data instead.
    /// </summary>
    private static readonly uint[] MARKER_TYPE_IDS = { 65u, 
                                                       66u,
                                                       67u,
                                                       68u,
                                                       69u,
                                                       70u,
                                                       71u};

    private const float PROJECTION_RATIO_FOR_RENDER_X = 0.1f;
    private const float PROJECTION_RATIO_FOR_RENDER_Y = 0.1f;
    /// <summary>
    /// Minimum gap between automatic GPS snapshot requests, measured by _localMapUpdateTimer.
    /// </summary>
    private const int LOCAL_MAP_UPDATE_DELAY_MS = 1000;
    /// <summary>
    /// Snapshot layout: width as a uint32 at byte 0 and height as a uint32 at byte 4. Then come six
    /// float32 corner coordinates from byte 8 to byte 31. One greyscale byte per pixel follows from
    /// byte 32. Any snapshot shorter than 32 bytes is rejected.
    /// </summary>
    private const int MAP_FORMAT_WIDTH_INDEX = 0;
    private const int MAP_FORMAT_HEIGHT_INDEX = 4;
    private const int MAP_FORMAT_CORNERS_START_INDEX = 8;
    private const int MAP_FORMAT_CORNERS_COUNT = 6;
    private const int MAP_FORMAT_CORNERS_LENGHT = 24;
    private const int MAP_FORMAT_DATA_INDEX = 32;
    /// <summary>
    /// Offsets into the six-float corner array, which holds x,y pairs. Top-left is at 0 and 1,
    /// top-right at 2 and 3, and bottom-left at 4 and 5.
    /// </summary>
    private const int MAP_CORNER_TOP_LEFT_INDEX = 0;
    private const int MAP_CORNER_TOP_RIGHT_INDEX = 2;
    private const int MAP_CORNER_BOTTOM_LEFT_INDEX = 4;
    private const int MAP_CORNER_X_INDEX = 0;
    private const int MAP_CORNER_Y_INDEX = 1;

    /// <summary>
    /// Registered AS3 map object. It stays null until RegisterMap runs and is cleared again by
    /// DisposeCachedValues.
    /// </summary>
    private Value _mapDataObj;
    /// <summary>
    /// Set at the start of each UpdateData call. While true, every marker is rebuilt from scratch,
    /// whatever its dirty flag says.
    /// </summary>
    private bool _forcedUpdate;
    /// <summary>
    /// Live AS3 marker objects, keyed by the data object's Id. These handles are owned here and
    /// disposed when a marker is deleted or the cache is cleared.
    /// </summary>
    private Dictionary<uint, Value> _scaleformMarkersById;
    /// <summary>
    /// Scratch set used within one UpdateMarkers pass. It holds handles, taken from the AS3 array,
    /// for markers that have not yet been confirmed live. It is empty between passes.
    /// </summary>
    private Dictionary<uint, Value> _markersToDeleteById;
    private Value _messages;
    private MessageThrottler _messageThrottler;
    /// <summary>
    /// Measures time since the last snapshot request. RequestLocalMapSnapshot restarts it.
    /// </summary>
    private Stopwatch _localMapUpdateTimer = new Stopwatch();
    eLocalMapMode _localMapMode = eLocalMapMode.GPS;
    bool _showingLocalMap;
    uint _questIdToShow;
    uint _locationMarkerFormIdToShow;

    Texture2D _localMapTexture;
    byte[] _localMapPixels = null;
    Value _localMapHolder;
    uint _localMapWidth;
    uint _localMapHeight;
    Vector2 _localMapExtendTopLeft;
    Vector2 _localMapExtendTopRight;
    Vector2 _localMapExtendBottomLeft;
    /// <summary>
    /// Starts signalled. A non-signalled state means a snapshot is being processed, from
    /// OnLocalMapData until UpdateTextureEnd calls Set. WaitOne(0) is used as a non-blocking test
    /// of that state.
    /// </summary>
    ManualResetEvent _localMapUpdateLock = new ManualResetEvent(true);
    /// <summary>
    /// True between sending a snapshot request and receiving its data. It keeps GPS polling from
    /// queueing another request while the game is still rendering one.
    /// </summary>
    bool _localMapWaitingOnGameToRender = false;
    /// <summary>
    /// Records that a snapshot is wanted. Update sends the request once ReRenderAllowed holds.
    /// </summary>
    bool _localMapNeedReRender = false;
    /// <summary>
    /// Start time for the duration that OnMapLeft reports.
    /// </summary>
    float _mapShownTime;

    /// <summary>
    /// Derived from the three local corners by ComputeNewLocalMapExtents.
    /// </summary>
    Vector2 _localMapExtendsUpVector;
    Vector2 _localMapExtendsRightVector;
    float _localMapExtendsUpVectorMagnitude;
    float _localMapExtendsRightVectorMagnitude;

    public PipboyMapMenu(Value DataObject, Value MenuObject, Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback) : base(DataObject, MenuObject, movie, invalidateCallback)
    {
        _mapDataObj = null;
        _scaleformMarkersById = new Dictionary<uint, Value>();
        _markersToDeleteById = new Dictionary<uint, Value>();
        _messageThrottler = new MessageThrottler(MESSAGE_THROTTLING_TIME_SECONDS);

        _showingLocalMap = false;
        _questIdToShow = INVALID_QUEST_ID;
        _locationMarkerFormIdToShow = INVALID_LOCATION_FORM_ID;

        // Local map image bytes arrive through this event. Dispose detaches the handler again.
        ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.OnMapChanged += OnLocalMapData;

        PipboyObject mapObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Map);
        PipboyObject mapMarkerObject = mapObject.GetMember<PipboyObject>(DATA_LOCAL_MAP_MARKERS);

        ((PipboyMenuMovie)_movieHandle).OnSwitchBetweenWorldLocalMapEvent += OnSwitchBetweenWorldLocalMapEvent;

        // At construction the map page is usually not yet showing a local tab. When
        // ReRenderAllowed is false this only sets _localMapNeedReRender, and Update sends the
        // request later.
        RequestLocalMapSnapshot();
        _localMapUpdateTimer.Start();
    }

    public override void Dispose()
    {
        ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.OnMapChanged -= OnLocalMapData;
        ((PipboyMenuMovie)_movieHandle).OnSwitchBetweenWorldLocalMapEvent -= OnSwitchBetweenWorldLocalMapEvent;
        // Releases the marker handles and AS3 wrappers before the texture is destroyed.
        DisposeCachedValues();
        if (_localMapTexture != null)
        {
            UnityEngine.Object.Destroy(_localMapTexture);
        }

        // Reports the time spent on the current tab when the menu goes away while the page is
        // still open.
        if (IsPageOpened)
        {
            OnMapLeft(CurrentTab);
        }

        base.Dispose();
    }

    public void RegisterMap(Value mapDataObj)
    {
        // Wraps the incoming value in a new Value for this class to own. DisposeCachedValues later
        // disposes it.
        _mapDataObj = new Value(mapDataObj, "Map::MapDataObject");
        _messages = _mapDataObj.GetMember(MESSAGE_MEMBER, "Map::MessageObject");

        _mapDataObj.Invoke("onMapTexturesLoaded");
        _mapDataObj.Invoke("SetLocalMapMode", (int)_localMapMode);
        // The local map is enabled only while the network channel is online, which matches
        // RequestLocalMapSnapshot doing nothing when offline.
        _mapDataObj.Invoke("SetLocalMapEnabled", !ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline);
    }

    public void UnregisterMap()
    {
        DisposeCachedValues();
    }

    /// <summary>
    /// Shared by Dispose and UnregisterMap. Each wrapper is disposed and nulled, so calling this
    /// twice is harmless. The local map texture and pixel buffer are left in place.
    /// </summary>
    private void DisposeCachedValues()
    {
        foreach (Value markerValue in _scaleformMarkersById.Values)
        {
            markerValue.Dispose();
        }

        _scaleformMarkersById.Clear();

        if (_mapDataObj != null)
        {
            _mapDataObj.Dispose();
            _mapDataObj = null;
        }

        if (_messages != null)
        {
            _messages.Dispose();
            _messages = null;
        }

        if (_localMapHolder != null)
        {
            _localMapHolder.Dispose();
            _localMapHolder = null;
        }
    }

    public override void Update()
    {
        base.Update();
        if (_messages != null)
        {
            // Lets the AS3 message list advance once per frame.
            _messages.Invoke(MESSAGE_UPDATE_METHOD);
        }
        // Re-rendering is considered only while the local tab is visible on an open page. A
        // pending request therefore waits here until the user comes back to the local map.
        if (ReRenderAllowed())
        {
            if (_localMapMode == eLocalMapMode.GPS)
            {
                // GPS polling fires after more than 1000 ms, only when no request is outstanding
                // and no snapshot is being processed. For example, at 1200 ms with the lock
                // signalled and no request in flight, a re-render is flagged and sent on the same
                // frame.
                if (_localMapUpdateTimer.Elapsed.TotalMilliseconds > LOCAL_MAP_UPDATE_DELAY_MS)
                {
                    bool lockState = _localMapUpdateLock.WaitOne(0);//Check the lock state to not update the map while updating
                    if (!_localMapWaitingOnGameToRender && lockState)
                    {
                        _localMapNeedReRender = true;
                    }
                }
            }
            if (_localMapNeedReRender)
            {
                // RequestLocalMapSnapshot clears _localMapNeedReRender and restarts the timer, so
                // this fires at most once per delay period in GPS mode.
                RequestLocalMapSnapshot();
            }
        }
    }

    public void OnEnteringPage()
    {
        _mapShownTime = Time.time;
    }

    public void OnLeavingPage()
    {
        OnMapLeft(CurrentTab);
    }

    /// <summary>
    /// Gate shared by Update and RequestLocalMapSnapshot.
    /// </summary>
    private bool ReRenderAllowed()
    {
        return _showingLocalMap && IsPageOpened;
    }

    public override eUpdateMask UpdateData(eUpdateMask forcedUpdate)
    {
        // Only the Map bit of the mask counts. Any other forced bits leave markers on their
        // incremental path.
        _forcedUpdate = (forcedUpdate & eUpdateMask.Map) != 0;
        bool newLocalMapShowing = CurrentTab == LOCAL_MAP_TAB;
        if (_showingLocalMap != newLocalMapShowing)
        {
            _showingLocalMap = newLocalMapShowing;
            OnMapLeft(_showingLocalMap ? WORLD_MAP_TAB : LOCAL_MAP_TAB); // OnMapLeft is an event that should be sent for the tab we're leaving, so the tab is the opposite of the current one
        }

        // This handle is owned here and disposed straight after the diff. The marker Values pushed
        // into it stay in _scaleformMarkersById.
        Value markerArrayObject;
        if (_showingLocalMap)
        {
            markerArrayObject = ScaleformDataObject.GetMember(SCALEFORM_LOCAL_MAP_MARKERS, "Map::LocalMarkerArray");
        }
        else
        {
            markerArrayObject = ScaleformDataObject.GetMember(SCALEFORM_WORLD_MAP_MARKERS, "Map::WorldMarkerArray");
        }
        UpdateMarkers(markerArrayObject, _showingLocalMap ? eMarkerScope.Local : eMarkerScope.World);
        markerArrayObject.Dispose();

        PipboyObject mapObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Map);
        PipboyObject mapMarkerObject = mapObject.GetMember<PipboyObject>(_showingLocalMap ? DATA_LOCAL_MAP_MARKERS : DATA_WORLD_MAP_MARKERS);

        // Local extents come from the last snapshot header. World extents are read from the data
        // tree on every update.
        if (_showingLocalMap)
        {
            UpdateLocalMapExtents();
        }
        else if (!_showingLocalMap)
        {
            PipboyObject extendsData = mapMarkerObject.GetMember<PipboyObject>(DATA_MAP_EXTENTS);
            UpdateExtentsCorner(extendsData, SCALEFORM_WORLD_MAP_NW_CORNER, DATA_MAP_EXTENTS_NORTH_WEST_X, DATA_MAP_EXTENTS_NORTH_WEST_Y);
            UpdateExtentsCorner(extendsData, SCALEFORM_WORLD_MAP_NE_CORNER, DATA_MAP_EXTENTS_NORTH_EAST_X, DATA_MAP_EXTENTS_NORTH_EAST_Y);
            UpdateExtentsCorner(extendsData, SCALEFORM_WORLD_MAP_SW_CORNER, DATA_MAP_EXTENTS_SOUTH_WEST_X, DATA_MAP_EXTENTS_SOUTH_WEST_Y);
        }
        return eUpdateMask.Map;
    }

    /// <summary>
    /// Runs after AS3 has consumed the data. It clears the remove-all flag that UpdateMarkers set
    /// during a forced update, so the flag reaches AS3 for a single pass only.
    /// </summary>
    public override void PostAS3Invalidate()
    {
        base.PostAS3Invalidate();

        // Setting this to false (we initialize it that way in the as3 proxy) will prevent the forced update to carry over into future
        // iterations of the update loop, as there is a backup ramechecking the validity of the data through their "IsDirty"
        ScaleformDataObject.SetMember(SCALEFORM_REMOVE_ALL_MAP_MARKERS, false);
    }

    private void UpdateLocalMapExtents()
    {
        UpdateExtentsCorner(SCALEFORM_LOCAL_MAP_NW_CORNER, _localMapExtendTopLeft.x, _localMapExtendTopLeft.y);
        UpdateExtentsCorner(SCALEFORM_LOCAL_MAP_NE_CORNER, _localMapExtendTopRight.x, _localMapExtendTopRight.y);
        UpdateExtentsCorner(SCALEFORM_LOCAL_MAP_SW_CORNER, _localMapExtendBottomLeft.x, _localMapExtendBottomLeft.y);
    }

    /// <summary>
    /// The local-map overload takes floats computed from the snapshot. The next overload reads
    /// doubles from a data extents object. Both write through UpdateExtendsValues.
    /// </summary>
    private void UpdateExtentsCorner(string scaleformMapCorner, float extendsValueX, float extendsValueY)
    {
        UpdateExtendsValues(scaleformMapCorner, extendsValueX, extendsValueY);
    }

    private void UpdateExtentsCorner(PipboyObject extentsData, string scaleformMapCorner, string dataX, string dataY)
    {
        UpdateExtendsValues(scaleformMapCorner, (double)extentsData.GetPrimitiveMember<double>(dataX), (double)extentsData.GetPrimitiveMember<double>(dataY));
    }

    /// <summary>
    /// Writes the corner only when the AS3 member resolves to an object. If the member is missing
    /// or null, the call does nothing.
    /// </summary>
    private void UpdateExtendsValues(string scaleformMapCorner, double extendsValueX, double extendsValueY)
    {
        using (Value scaleformCornerObject = ScaleformDataObject.GetMember(scaleformMapCorner, "Map::Corner"))
        {
            if (scaleformCornerObject.IsObject())
            {
                scaleformCornerObject.SetMember(SCALEFORM_EXTENTS_X, extendsValueX);
                scaleformCornerObject.SetMember(SCALEFORM_EXTENTS_Y, extendsValueY);
            }
        }
    }

    /// <summary>
    /// Marker diff for one scope. The order matters: every AS3 marker is first put into the delete
    /// set, each update routine then pulls live markers out, and whatever remains is deleted.
    /// Running the updates before the snapshot would delete every marker.
    /// </summary>
    private void UpdateMarkers(Value scaleformMarkerArray, eMarkerScope scope)
    {
        PipboyObject mapObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Map);
        PipboyObject mapMarkerContainerObject = mapObject.GetMember<PipboyObject>(scope == eMarkerScope.Local ? DATA_LOCAL_MAP_MARKERS : DATA_WORLD_MAP_MARKERS);

        // A forced update empties both the AS3 array and the cache. The snapshot loop below then
        // finds nothing, and every marker is recreated. The remove-all flag tells AS3 to drop its
        // own state as well.
        if (_forcedUpdate)
        {
            foreach (Value markerValue in _scaleformMarkersById.Values)
            {
                markerValue.Dispose();
            }

            scaleformMarkerArray.ClearElements();
            _scaleformMarkersById.Clear();
            ScaleformDataObject.SetMember(SCALEFORM_REMOVE_ALL_MAP_MARKERS, _forcedUpdate);
        }

        int markerCount = scaleformMarkerArray.GetArraySize();
        for (uint i = 0; i < markerCount; ++i)
        {
            // Markers are keyed by arrayIndex, which UpdateBaseMarkerData sets to the data
            // object's Id. This lets a marker here be matched with its entry in
            // _scaleformMarkersById.
            Value scaleformMarker = scaleformMarkerArray.GetElement(i, "Map::MarkerToDelete");
            using (Value indexValue = scaleformMarker.GetMember(SCALEFORM_MARKER_ID, "Map::MarkerId"))
            {
                _markersToDeleteById[(uint)(double)indexValue] = scaleformMarker;
            }
        }

        // Doors exist only on the local map and travel locations only on the world map.
        switch (scope)
        {
            case eMarkerScope.Local:
                UpdateDoorMarkers(scaleformMarkerArray, mapMarkerContainerObject.GetMember<PipboyArray>(DATA_DOOR_MARKERS));
                break;
            case eMarkerScope.World:
                UpdateTravelLocationMarkers(scaleformMarkerArray, mapMarkerContainerObject.GetMember<PipboyArray>(DATA_LOCATION_MARKERS));
                break;
        }

        UpdateQuestMarkers(scaleformMarkerArray, mapMarkerContainerObject.GetMember<PipboyArray>(DATA_QUEST_MARKERS));
        UpdatePlayerMarker(scaleformMarkerArray, mapMarkerContainerObject.GetMember<PipboyObject>(DATA_PLAYER_MARKER));
        UpdateCustomMarker(scaleformMarkerArray, mapMarkerContainerObject.GetMember<PipboyObject>(DATA_CUSTOM_MARKER));
        UpdatePowerArmorMarker(scaleformMarkerArray, mapMarkerContainerObject.GetMember<PipboyObject>(DATA_POWER_ARMOR_MARKER));

        // The Ids that survive the diff are sent to AS3 through RemovedMapMarkerIds. The list is
        // cleared first so that it holds only this pass's removals.
        using (Value markerIdsToDeleteValue = ScaleformDataObject.GetMember(SCALEFORM_REMOVED_MARKER_IDS, "Map::DeletedMarkerIds"))
        {
            markerIdsToDeleteValue.ClearElements();

            foreach (KeyValuePair<uint, Value> markerPair in _markersToDeleteById)
            {
                DeleteMarker(markerPair.Key, scaleformMarkerArray, markerPair.Value);
                markerIdsToDeleteValue.PushBack((int)(markerPair.Key));
            }
        }
    	// Left empty so that the next pass starts from a fresh snapshot.
    	_markersToDeleteById.Clear();
    }

    private void UpdateMarkerList(Value scaleformMarkerArray, PipboyArray markerDataArray, bool forcedUpdate, Action<Value, PipboyObject> updateAction, bool testVisibility = false)
    {
        for (int markerDataIndex = 0; markerDataIndex < markerDataArray.Size; ++markerDataIndex)
        {
            UpdateSingleMarker(scaleformMarkerArray, markerDataArray.GetElement<PipboyObject>(markerDataIndex), forcedUpdate, updateAction, testVisibility);
        }
    }

    /// <summary>
    /// A marker that is clean and not forced is kept untouched; it only leaves the delete set. A
    /// dirty marker whose visible flag is false when testVisibility is set stays in the delete set
    /// and is removed at the end of the pass. A dirty, visible marker is reused if it is cached, or
    /// created otherwise, and then rewritten by updateAction.
    /// </summary>
    private void UpdateSingleMarker(Value scaleformMarkerArray, PipboyObject markerData, bool forcedUpdate, Action<Value, PipboyObject> updateAction, bool testVisibility = false)
    {
        if (forcedUpdate || markerData.IsDirty)
        {
            Value scaleformMarker = null;
            bool scaleformMarkerExisted = _scaleformMarkersById.TryGetValue(markerData.Id, out scaleformMarker);

            bool hide = testVisibility && !(bool)markerData.GetPrimitiveMember<bool>(DATA_MARKER_VISIBLE);
            if (!hide)
            {
                if (scaleformMarkerExisted)
                {
                    RemoveFromMarkersToDelete(markerData.Id);
                }
                else
                {
                    scaleformMarker = CreateMarker(markerData.Id, scaleformMarkerArray);
                }
                updateAction(scaleformMarker, markerData);
            }
        }
        else
        {
            RemoveFromMarkersToDelete(markerData.Id);
        }
    }

    /// <summary>
    /// The handle stored here is the one taken from the array snapshot, not the cached one, so it
    /// is disposed as it leaves the set.
    /// </summary>
    private void RemoveFromMarkersToDelete(uint markerId)
    {
        Value scaleformMarker = null;
        if (_markersToDeleteById.TryGetValue(markerId, out scaleformMarker))
        {
            _markersToDeleteById.Remove(markerId);
            scaleformMarker.Dispose();
        }
    }

    /// <summary>
    /// Registers the new object in the cache before appending it. This keeps a dirty marker from
    /// being created twice later in the same pass.
    /// </summary>
    private Value CreateMarker(uint markerId, Value containerArray)
    {
        Value scaleformMarker = CreateObject("Map::Marker");
        _scaleformMarkersById[markerId] = scaleformMarker;
        containerArray.PushBack(scaleformMarker);
        return scaleformMarker;
    }

    /// <summary>
    /// Disposes the cached handle and removes the cache entry. It then scans the AS3 array for the
    /// first element equal to the snapshot handle and removes it, and finally disposes that
    /// snapshot handle.
    /// </summary>
    private void DeleteMarker(uint markerId, Value containerArray, Value scaleformMarker)
    {
        _scaleformMarkersById[markerId].Dispose();
        _scaleformMarkersById.Remove(markerId);
        int markerCount = containerArray.GetArraySize();
        for (uint i = 0; i < markerCount; ++i)
        {
            using (Value markerValue = containerArray.GetElement(i, "Map::DeleteMarkerIndex"))
            {
                if (markerValue.Equals(scaleformMarker))
                {
                    containerArray.RemoveElement(i);
                    break;
                }
            }
        }

        scaleformMarker.Dispose();
    }

    /// <summary>
    /// Travel locations hide through their visible flag. Cleared status and the workshop fields are
    /// written only when present in the data. Population and happiness are copied only when the
    /// workshopowned member exists.
    /// </summary>
    private void UpdateTravelLocationMarkers(Value scaleformMarkerArray, PipboyArray markerDataArray)
    {
        UpdateMarkerList(scaleformMarkerArray, markerDataArray, _forcedUpdate, (Value scaleformMarker, PipboyObject markerData) =>
        {
            scaleformMarker.SetMember(SCALEFORM_MARKER_UNDISCOVERED, !(bool)markerData.GetPrimitiveMember<bool>(DATA_LOCATION_MARKER_DISCOVERED));

            // Passing true makes the lookup optional: a missing member comes back null and is
            // skipped.
            PipboyPrimitiveValue<bool> dungeonClearedMember = markerData.GetPrimitiveMember<bool>(DATA_LOCATION_CLEARED_STATUS, true);
            if (dungeonClearedMember != null)
            {
                scaleformMarker.SetMember(SCALEFORM_LOCATION_CLEARED_STATUS, (bool)dungeonClearedMember);
            }

            PipboyPrimitiveValue<bool> workshopOwned = markerData.GetPrimitiveMember<bool>(DATA_LOCATION_WORKSHOP_OWNED, true);
            if (workshopOwned != null)
            {
                scaleformMarker.SetMember(SCALEFORM_LOCATION_WORKSHOP_OWNED, (bool)workshopOwned);

                CopyMemberUint( markerData, DATA_LOCATION_WORKSHOP_POPULATION, scaleformMarker, SCALEFORM_LOCATION_WORKSHOP_POPULATION);
                CopyMemberDouble(markerData, DATA_LOCATION_WORKSHOP_HAPPINESS_PCT, scaleformMarker, SCALEFORM_LOCATION_WORKSHOP_HAPPINESS_PCT);
            }

            // The marker type comes from the data itself rather than from MARKER_TYPE_IDS.
            UpdateBaseMarkerData(scaleformMarker, markerData, (string)markerData.GetPrimitiveMember<string>(DATA_MARKER_NAME), (uint)(long)markerData.GetPrimitiveMember<long>(DATA_MARKER_TYPE));
        }, true);
    }

    private void UpdateDoorMarkers(Value scaleformMarkerArray, PipboyArray markerDataArray)
    {
        UpdateMarkerList(scaleformMarkerArray, markerDataArray, _forcedUpdate, (Value scaleformMarker, PipboyObject markerData) =>
        {
            UpdateBaseMarkerData(scaleformMarker, markerData, (string)markerData.GetPrimitiveMember<string>(DATA_MARKER_NAME), MARKER_TYPE_IDS[(int)eMarkerType.Door]);
        }, true);
    }

    /// <summary>
    /// Quest markers are never hidden by a visible flag. A marker on a door takes precedence over a
    /// shared one. For example, onDoor true and shared true gives QuestOnDoor, and onDoor false
    /// with shared true gives QuestMultiple.
    /// </summary>
    private void UpdateQuestMarkers(Value markerArray, PipboyArray markerDataArray)
    {
        UpdateMarkerList(markerArray, markerDataArray, _forcedUpdate, (Value scaleformMarker, PipboyObject markerData) =>
        {
            var shared = (bool)markerData.GetPrimitiveMember<bool>(DATA_QUEST_MARKER_SHARED);
            var onDoor = (bool)markerData.GetPrimitiveMember<bool>(DATA_QUEST_MARKER_ON_DOOR);
            var markerType = onDoor ? eMarkerType.QuestOnDoor : (shared ? eMarkerType.QuestMultiple : eMarkerType.Quest);

            UpdateBaseMarkerData(scaleformMarker, markerData, (string)markerData.GetPrimitiveMember<string>(DATA_MARKER_NAME), MARKER_TYPE_IDS[(int)markerType]);
        }, false);
    }

    /// <summary>
    /// The player marker has no name and is always shown. Its rotation is also copied so that AS3
    /// can orient the icon.
    /// </summary>
    private void UpdatePlayerMarker(Value scaleformMarkerArray, PipboyObject markerData)
    {
        UpdateSingleMarker(scaleformMarkerArray, markerData, _forcedUpdate, (Value scaleformMarker, PipboyObject currentMarkerData) =>
        {
            UpdateBaseMarkerData(scaleformMarker, currentMarkerData, string.Empty, MARKER_TYPE_IDS[(int)eMarkerType.Player]);
            CopyMemberDouble(currentMarkerData, DATA_MARKER_ROTATION, scaleformMarker, SCALEFORM_MARKER_ROTATION);
        }, false);
    }

    /// <summary>
    /// Custom and power armor markers use fixed name strings and follow the data's visible flag, so
    /// clearing it removes them on the next dirty update.
    /// </summary>
    private void UpdateCustomMarker(Value scaleformMarkerArray, PipboyObject markerData)
    {
        UpdateSingleMarker(scaleformMarkerArray, markerData, _forcedUpdate, (Value scaleformMarker, PipboyObject currentMarkerData) =>
        {
            UpdateBaseMarkerData(scaleformMarker, currentMarkerData, CUSTOM_MARKER_NAME, MARKER_TYPE_IDS[(int)eMarkerType.Custom]);
        }, true);
    }
    private void UpdatePowerArmorMarker(Value scaleformMarkerArray, PipboyObject markerData)
    {
        UpdateSingleMarker(scaleformMarkerArray, markerData, _forcedUpdate, (Value scaleformMarker, PipboyObject currentMarkerData) =>
        {
            UpdateBaseMarkerData(scaleformMarker, currentMarkerData, POWER_ARMOR_MARKER_NAME, MARKER_TYPE_IDS[(int)eMarkerType.PowerArmor]);
        }, true);
    }

    /// <summary>
    /// Fields common to every marker. Setting arrayIndex to the data Id is what lets the next
    /// UpdateMarkers pass match the AS3 object back to its data.
    /// </summary>
    private void UpdateBaseMarkerData(Value marker, PipboyObject markerData, string name, uint markerTypeId)
    {
        marker.SetMember(SCALEFORM_MARKER_ID, markerData.Id);
        marker.SetMember(SCALEFORM_MARKER_NAME, name);
        marker.SetMember(SCALEFORM_MARKER_TYPE, markerTypeId);

        CopyMemberDouble(markerData, DATA_MARKER_POSITION_X, marker, SCALEFORM_MARKER_POSITION_X);
        CopyMemberDouble(markerData, DATA_MARKER_POSITION_Y, marker, SCALEFORM_MARKER_POSITION_Y);

        // Height state is optional, and AS3 receives it as uint.
        PipboyPrimitiveValue<long> heightStateMember = markerData.GetPrimitiveMember<long>(DATA_MARKER_HEIGHT_STATE, true);
        if (heightStateMember != null)
        {
            marker.SetMember(SCALEFORM_MARKER_HEIGHT_STATE, (uint)(long)heightStateMember);
        }
    }

    /// <summary>
    /// Network handler for a new local map snapshot. If a previous snapshot is still being
    /// processed, the new one is dropped rather than queued. On any rejection the lock is set
    /// again, so a bad packet cannot block later snapshots.
    /// </summary>
    private void OnLocalMapData(byte[] newMapData)
    {
        using (new ProfileScope("OnLocalMapData"))
        {
            var lockState = _localMapUpdateLock.WaitOne(0);
            if (!lockState)
            {
                return;
            }
            _localMapUpdateLock.Reset();
            // Clearing this flag here lets GPS polling resume once UpdateTextureEnd releases the
            // lock.
            _localMapWaitingOnGameToRender = false;

            if (newMapData == null || newMapData.Length < MAP_FORMAT_DATA_INDEX)
            {
                _localMapUpdateLock.Set();
                return;
            }

            uint newMapWidth = BitConverter.ToUInt32(newMapData, MAP_FORMAT_WIDTH_INDEX);
            uint newMapHeight = BitConverter.ToUInt32(newMapData, MAP_FORMAT_HEIGHT_INDEX);
            long availablePixels = newMapData.Length - MAP_FORMAT_DATA_INDEX;
            // Rejects headers whose pixel count does not fit in the bytes after the header. The
            // product is taken as ulong so that large dimensions cannot wrap. For example, a 64 by
            // 64 map needs 4096 bytes after the header, or 4128 in total.
            if (newMapWidth > availablePixels || newMapHeight > availablePixels || (ulong)newMapWidth * newMapHeight > (ulong)availablePixels)
            {
                _localMapUpdateLock.Set();
                return;
            }

            _localMapWidth = newMapWidth;
            _localMapHeight = newMapHeight;
            // The texture and pixel buffer are rebuilt only when the size changes. This is the
            // expensive path because the movie's placeholder texture is replaced.
            if (_localMapTexture == null || _localMapTexture.width != _localMapWidth || _localMapTexture.height != _localMapHeight)
            {
                if (_localMapTexture != null)
                {
                    UnityEngine.Object.Destroy(_localMapTexture);
                }
                _localMapTexture = new Texture2D((int)_localMapWidth, (int)_localMapHeight, TextureFormat.ARGB32, false);
                //This step is pretty expensive at load and can stutter if we call it too much.
                using (new ProfileScope("OnLocalMapData/ReplaceTexture"))
                {
                    _movieHandle.SFMgr.ReplaceTexture(_movieHandle.MovieID, LOCAL_MAP_PLACEHOLDER_NAME, _localMapTexture);
                }

                uint pixels = _localMapWidth * _localMapHeight;
                // ARGB32 uses four bytes per pixel with alpha first. The buffer starts as opaque
                // black: alpha 255 and RGB 0. UpdateTexture later overwrites only the RGB bytes.
                _localMapPixels = new byte[pixels * 4];
                for (uint pixelIndex = 0; pixelIndex < pixels; ++pixelIndex)
                {
                    _localMapPixels[pixelIndex * 4] = 255;
                    _localMapPixels[pixelIndex * 4 + 1] = 0;
                    _localMapPixels[pixelIndex * 4 + 2] = 0;
                    _localMapPixels[pixelIndex * 4 + 3] = 0;
                }
                _localMapTexture.LoadRawTextureData(_localMapPixels);
            }

            // Reads the six corner floats from bytes 8 to 31, four bytes apiece. For example,
            // cornerIndex 3 is read from byte 20.
            float[] newCornersValue = new float[MAP_FORMAT_CORNERS_COUNT];
            for (int cornerIndex = 0; cornerIndex < MAP_FORMAT_CORNERS_COUNT; ++cornerIndex)
            {
                newCornersValue[cornerIndex] = BitConverter.ToSingle(newMapData, cornerIndex * 4 + MAP_FORMAT_CORNERS_START_INDEX);
            }

            // The extents are stored now but are pushed to AS3 only in UpdateTextureEnd, so the
            // new image and its extents reach the movie together.
            ComputeNewLocalMapExtents(newCornersValue);

            // The per-pixel copy runs on a lowest-priority background thread. The lock stays reset
            // until the main thread finishes the upload.
            LegacySystem.Threading.Thread.DispatchedHandler ts = () =>
            {
                UpdateTexture(newMapData);
            };

            LegacySystem.Threading.Thread t = new LegacySystem.Threading.Thread(ts)
            {
                Priority = LegacySystem.Threading.ThreadPriority.Lowest
            };
            t.Start();
        }
    }

    /// <summary>
    /// Up runs from bottom-left to top-left, and right runs from top-left to top-right. For
    /// example, top-left (0,10), bottom-left (0,0) and top-right (20,10) give up (0,10) with
    /// magnitude 10 and right (20,0) with magnitude 20.
    /// </summary>
    private void ComputeNewLocalMapExtents(float[] cornersValue)
    {
        _localMapExtendTopLeft = new Vector2(cornersValue[MAP_CORNER_TOP_LEFT_INDEX], cornersValue[MAP_CORNER_TOP_LEFT_INDEX + MAP_CORNER_Y_INDEX]);
        _localMapExtendTopRight = new Vector2(cornersValue[MAP_CORNER_TOP_RIGHT_INDEX], cornersValue[MAP_CORNER_TOP_RIGHT_INDEX + MAP_CORNER_Y_INDEX]);
        _localMapExtendBottomLeft = new Vector2(cornersValue[MAP_CORNER_BOTTOM_LEFT_INDEX], cornersValue[MAP_CORNER_BOTTOM_LEFT_INDEX + MAP_CORNER_Y_INDEX]);

        _localMapExtendsUpVector = _localMapExtendTopLeft - _localMapExtendBottomLeft;
        _localMapExtendsRightVector = _localMapExtendTopRight - _localMapExtendTopLeft;

        _localMapExtendsUpVectorMagnitude = _localMapExtendsUpVector.magnitude;
        _localMapExtendsRightVectorMagnitude = _localMapExtendsRightVector.magnitude;
    }

    /// <summary>
    /// Runs off the main thread. It expands each greyscale source byte into the R, G and B bytes of
    /// the shared buffer and then hands the upload back to the main thread.
    /// </summary>
    private void UpdateTexture(byte[] newMapData)
    {
        using (new ProfileScope("UpdateTexture"))
        {
            // x walks columns across the width and y walks rows down the height. The index is
            // row * width + column. For width 4, row 2 and column 1 give index 9. That reads
            // source byte 41 and fills buffer bytes 37 to 39.
            for (int x = 0; x < (int)_localMapWidth; ++x)
            {
                for (int y = 0; y < (int)_localMapHeight; ++y)
                {
                    uint pixelIndex = ((uint)y * _localMapWidth + (uint)x);
                    byte mapPixel = newMapData[MAP_FORMAT_DATA_INDEX + pixelIndex];
                    _localMapPixels[pixelIndex * 4 + 1] = mapPixel;
                    _localMapPixels[pixelIndex * 4 + 2] = mapPixel;
                    _localMapPixels[pixelIndex * 4 + 3] = mapPixel;
                }
            }
            
            // Texture calls are left to the main thread, so the upload is dispatched there instead
            // of being done here.
            MainThreadDispatcher.BeginInvoke(UpdateTextureEnd);
        }
    }

    /// <summary>
    /// Main-thread end of a snapshot: it uploads the buffer, publishes the new extents, and
    /// invalidates the map so that UpdateData runs again. It also tells the holder the image size.
    /// The lock is released last, so no new snapshot can begin until the upload is complete.
    /// </summary>
    private void UpdateTextureEnd()
    {
        using (new ProfileScope("UpdateTextureEnd"))
        {
            using (new ProfileScope("UpdateTextureEnd/SetPixels"))
            {
                _localMapTexture.LoadRawTextureData(_localMapPixels);
            }
            // LoadRawTextureData only fills the CPU copy, and Apply sends it to the GPU.
            _localMapTexture.Apply();

            UpdateLocalMapExtents();
            
            InvalidateData(eUpdateMask.Map);

            if (_localMapHolder != null)
            {
                _localMapHolder.Invoke(MAP_TEXTURE_INITIALIZED_METHOD, (int)_localMapWidth, (int)_localMapHeight);
            }
            _localMapUpdateLock.Set();
        }
    }

    /// <summary>
    /// Centring follows a precedence order: a requested quest comes first, then a requested
    /// location (world map only), then the player. Both requests are cleared afterwards, so each
    /// one applies once. If a quest request finds no marker, uint.MaxValue stays and reaches AS3 as
    /// -1 after the int cast.
    /// </summary>
    public void GetCenterMarker(bool worldMap)
    {
        PipboyObject mapObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Map);
        PipboyObject mapMarkerObject = mapObject.GetMember<PipboyObject>(worldMap ? DATA_WORLD_MAP_MARKERS : DATA_LOCAL_MAP_MARKERS);
        uint idToCenterOn = uint.MaxValue;
        if (_questIdToShow != INVALID_QUEST_ID)
        {
            PipboyArray markersArray = mapMarkerObject.GetMember<PipboyArray>(DATA_QUEST_MARKERS);
            for (int markerIndex = 0; markerIndex < markersArray.Size; ++markerIndex)
            {
                PipboyObject markerObject = markersArray.GetElement<PipboyObject>(markerIndex);
                PipboyArray markerQuests = markerObject.GetMember<PipboyArray>(DATA_QUEST_MARKER_QUEST_ID);
                // A quest marker can list several quest ids. The inner break stops at the first
                // match, and the outer check then ends the search.
                for (int markerQuestIndex = 0; markerQuestIndex < markerQuests.Size; ++markerQuestIndex)
                {
                    uint markerQuestId = (uint)(long)markerQuests.GetElement<PipboyPrimitiveValue<long>>(markerQuestIndex);
                    if (markerQuestId == _questIdToShow)
                    {
                        idToCenterOn = markerObject.Id;
                        break;
                    }
                }
                if (idToCenterOn != uint.MaxValue)
                {
                    break;
                }
            }
        }
        else if (_locationMarkerFormIdToShow != INVALID_LOCATION_FORM_ID && worldMap)
        {
            PipboyArray markersArray = mapMarkerObject.GetMember<PipboyArray>(DATA_LOCATION_MARKERS);
            // No break here, so when several location markers share a form id, the last one wins.
            for (int markerIndex = 0; markerIndex < markersArray.Size; ++markerIndex)
            {
                PipboyObject markerObject = markersArray.GetElement<PipboyObject>(markerIndex);
                uint markerFormId = (uint)(long)markerObject.GetPrimitiveMember<long>(DATA_LOCATION_MARKER_FORM_ID);
                if (markerFormId == _locationMarkerFormIdToShow)
                {
                    idToCenterOn = markerObject.Id;
                }
            }
        }
        else
        {
            idToCenterOn = mapMarkerObject.GetMember<PipboyObject>(DATA_PLAYER_MARKER).Id;
        }
        _questIdToShow = INVALID_QUEST_ID;
        _locationMarkerFormIdToShow = INVALID_LOCATION_FORM_ID;
        _mapDataObj.Invoke("SetCenterMarker", (int)idToCenterOn);
    }

    /// <summary>
    /// The menu's fast-travel flag is updated from the response. A refusal also shows the returned
    /// message.
    /// </summary>
    public void CheckFastTravel(uint markerId)
    {
        SendNetworkRequest(eRequest.CheckFastTravel, (JsonData response) =>
        {
            var allowed = (bool)response[RESPONSE_FAST_TRAVEL_ALLOWED];
            _mapDataObj.Invoke("CanFastTravel", allowed);
            if (!allowed)
            {
                HandleFastTravelFailure(response);
            }
        }, (int)markerId);
    }

    public void SetCustomMarker(double x, double y)
    {
        // The final flag tells the game whether the point was picked on the local map. A usage
        // event with the player level is also sent.
        SendNetworkRequest(eRequest.SetCustomMapMarker, null, x, y, CurrentTab == LOCAL_MAP_TAB);
        ManagerSingleton<SwrveManager>.Instance.SendSetCustomMapMarkerEvent(PipboyPlayerInfoMenu.GetPlayerLevel());
    }

    public void RemoveCustomMarker()
    {
        SendNetworkRequest(eRequest.RemoveCustomMapMarker, null);
        ManagerSingleton<SwrveManager>.Instance.SendRemoveCustomMapMarkerEvent(PipboyPlayerInfoMenu.GetPlayerLevel());
    }

    public void FastTravel(int markerid)
    {
        // On success only a usage event is sent, dispatched to the main thread. On failure the
        // returned message is shown.
        SendNetworkRequest(eRequest.FastTravel, (JsonData response) =>
        {
            var allowed = (bool)response[RESPONSE_FAST_TRAVEL_ALLOWED];
            if (!allowed)
            {
                HandleFastTravelFailure(response);
            }
            else
            {
                MainThreadDispatcher.BeginInvoke(() =>
                {
                    ManagerSingleton<SwrveManager>.Instance.SendFastTravelEvent(PipboyPlayerInfoMenu.GetPlayerLevel());
                });
            }
        }, markerid);
    }

    /// <summary>
    /// The message is shown on the main thread because it creates AS3 objects.
    /// </summary>
    private void HandleFastTravelFailure(JsonData response)
    {
        MainThreadDispatcher.BeginInvoke(() =>
        {
            string message = (string)response[RESPONSE_FAST_TRAVEL_FAIL_MESSAGE];
            ShowMessage(message, false);
        });
    }

    /// <summary>
    /// Stores a one-shot request that GetCenterMarker reads and clears, and then switches to the
    /// map page.
    /// </summary>
    public void ShowQuest(uint questId)
    {
        _questIdToShow = questId;
        TryToSetPage(ePage.Map);
    }

    public void ShowLocationMarker(uint locationMarkerFormId)
    {
        _locationMarkerFormIdToShow = locationMarkerFormId;
        TryToSetPage(ePage.Map);
    }

    /// <summary>
    /// A message the throttler reports as throttled is dropped before any AS3 object is created.
    /// The text and flags are passed to the constructor and are also set as members before being
    /// pushed onto the AS3 vector.
    /// </summary>
    private void ShowMessage(string message, bool isWarnings)
    {
        using (Value messageArray = _messages.GetMember(MESSAGE_ARRAY_MEMBER, "Map::MessageArray"))
        {
            if (_messageThrottler.ThrottleMessage(message))
                return;
            using (Value messageData = _movieHandle.CreateObject(MESSAGE_DATA_CLASS_NAME, "Map::MessageData", message, isWarnings, false))
            {
                messageData.SetMember(MESSAGE_DATA_TEXT, message);
                messageData.SetMember(MESSAGE_DATA_IS_WARNINGS, isWarnings);
                messageData.SetMember(MESSAGE_DATA_IS_RADIO, false);
                messageArray.Invoke(AS3_VECTOR_PUSH_METHOD_NAME, messageData);
            }
        }
    }

    /// <summary>
    /// Does nothing while offline. When re-rendering is allowed, it restarts the GPS timer and
    /// sends the request. Otherwise it only records a pending render, which Update sends once the
    /// local tab is visible.
    /// </summary>
    public void RequestLocalMapSnapshot()
    {
        if (ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline)
        {
            return;
        }

        if (ReRenderAllowed())
        {
            _localMapUpdateTimer.Reset();
            _localMapUpdateTimer.Start();
            _localMapNeedReRender = false;
            _localMapWaitingOnGameToRender = true;
            SendNetworkRequest(eRequest.RequestLocalMapSnapshot, null);
        }
        else
        {
            _localMapNeedReRender = true;
        }
    }

    /// <summary>
    /// Replaces any earlier holder. If a snapshot has already been decoded, the holder is told the
    /// size at once and the map is invalidated, so it does not have to wait for the next image.
    /// </summary>
    public void InitLocalMap(Value localMapHolder)
    {
        if (_localMapHolder != null)
        {
            _localMapHolder.Dispose();
        }

        _localMapHolder = new Value(localMapHolder, "Map::LocalMapHolder");

        if (_localMapWidth > 0 && _localMapHeight > 0)
        {
            _localMapHolder.Invoke(MAP_TEXTURE_INITIALIZED_METHOD, (int)_localMapWidth, (int)_localMapHeight);
            InvalidateData(eUpdateMask.Map);
        }
    }

    private void OnSwitchBetweenWorldLocalMapEvent()
    {
        RequestLocalMapSnapshot();
    }

    /// <summary>
    /// Reports the time spent on the given tab since the last mark and restarts the clock. For
    /// example, entering at 10 s and leaving at 25 s reports 15 s.
    /// </summary>
    private void OnMapLeft(uint mapTab)
    {
        ManagerSingleton<SwrveManager>.Instance.SendMapLeftEvent(mapTab == WORLD_MAP_TAB, Time.time - _mapShownTime);
        _mapShownTime = Time.time;
    }

    /// <summary>
    /// Forwards the mode to AS3 only when it changes. It relies on RegisterMap having set
    /// _mapDataObj.
    /// </summary>
    public void SetLocalMapMode(eLocalMapMode mode)
    {
        if (mode != _localMapMode)
        {
            _localMapMode = mode;
            _mapDataObj.Invoke("SetLocalMapMode", (int)_localMapMode);
        }
    }
}
