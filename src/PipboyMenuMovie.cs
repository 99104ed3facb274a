/*
 * Connects a Scaleform Pipboy movie to the C# menu objects behind it. Once Initialize and then
 * PopulatePipboyInfoObj have run, the public handlers mostly pass their Value arguments to one
 * menu in _menuList through ProcessFlashInvoke. That wrapper turns a missing-data exception into a
 * flow trigger. The current page, and the last tab on every page, are kept here and copied into
 * the shared data object. Menus and handlers mark dirty areas with InvalidateData. Update sends
 * the combined mask to the movie at most once per frame and then lets each menu react. Page and
 * tab changes also move data-sink registrations and pause or resume scrolling-list nodes.
 */
using System;
using System.Collections.Generic;
using Scaleform;
using UnityEngine;

public class PipboyMenuMovie : MenuMovie, IMinigamesSelector, IPipboySettings
{
    /// <summary>
    /// Handed to every menu at construction so it can add bits to the pending mask through
    /// InvalidateData.
    /// </summary>
    public delegate void InvalidateMethod(eUpdateMask mask);
    /// <summary>
    /// Names of the members on _dataObject that UpdatePageAndTabInData writes the page index and
    /// tab into.
    /// </summary>
    private const string CURRENT_PAGE_SCALEFORM_MEMBER = "CurrentPage";
    private const string CURRENT_TAB_SCALEFORM_MEMBER = "CurrentTab";
    /// <summary>
    /// Root-clip method that Update calls with the accumulated mask as an int.
    /// </summary>
    private const string INVALIDATE_METHOD_NAME = "InvalidatePartialData";
    
    //The naming here is intended to match the name in scaleform
    //The order, however, is not. keep in mind this when changing the
    //order.
    public enum ePage
    {
        /// <summary>
        /// Start and STAT share 0, and the switches use Start. Count sizes _currentTabs. NONE lies
        /// outside that range, so it must never index _currentTabs; it is only passed as the
        /// previous page on first population.
        /// </summary>
        Start = 0,
        STAT = 0,
        INV  = 1,
        DATA = 2,
        MAP  = 3,
        RADIO= 4,
        Count = 5,
        NONE = 6
    }
    
    //This is also reused in the databinding in the warning label flash clip
    public enum eReadOnlyWarning
    {
        /// <summary>
        /// Written as an int to the ReadOnlyMode member, so the implicit values 0 to 3 are what the
        /// movie sees; reordering changes them.
        /// </summary>
        None = 0,
        Default,
        Offline,
        Demo
    }

    /// <summary>
    /// Keys of _audioEvents; PlaySound looks a sound up by one of these exact strings.
    /// </summary>
    private static readonly string SOUND_UI_MENU_PREV_NEXT = "UIMenuPrevNext";
    private static readonly string SOUND_FAV_DPAD_A = "UIPipBoyFavoriteMenuDPadA";
    private static readonly string SOUND_FAV_DPAD_B = "UIPipBoyFavoriteMenuDPadB";
    private static readonly string SOUND_FAV_DPAD_C = "UIPipBoyFavoriteMenuDPadC";
    private static readonly string SOUND_QUEST_ACTIVE = "UIPipBoyQuestActive";
    private static readonly string SOUND_QUEST_INACTIVE = "UIPipBoyQuestInactive";
    private static readonly string SOUND_UI_GENERAL_FOCUS = "UIGeneralFocus";
    private static readonly string SOUND_UI_GENERAL_OK = "UIMenuOK";
    private static readonly string SOUND_UI_GENERAL_CANCEL = "UIMenuCancel";

    #region Events
    /// <summary>
    /// Raised by direct invocation without null checks; the constructor subscribes an empty
    /// delegate to each, so raising works with no outside subscriber.
    /// </summary>
    public event Action OnNewPageEvent;
    public event Action OnNewTabEvent;
    public event Action OnSmallTransitionEvent;
    public event Action OnSwitchBetweenWorldLocalMapEvent;
    #endregion

    #region Data members
    /// <summary>
    /// Null until PopulatePipboyInfoObj wraps the movie's data object; Update skips menu updates
    /// while it is null, and Dispose releases it.
    /// </summary>
    private Value                        _dataObject;
    /// <summary>
    /// Filled in ePipboyMenu.All order, so entry i belongs to All[i]; the typed accessors,
    /// UpdateMenuListeners and Dispose all rely on that pairing.
    /// </summary>
    private List<PipboyMenuBase>         _menuList;
    /// <summary>
    /// Bits OR-ed in by InvalidateData and cleared by Update once they have been sent to the movie.
    /// </summary>
    private eUpdateMask                  _currentUpdateMask;
    private PipboySettings               _pipboySettings;
    private MinigamesSelector            _minigameSelector;
    /// <summary>
    /// Pending reply target for HandleBackButton; onBackButtonHandled calls it once and clears it.
    /// </summary>
    private Action<bool>                    _backButtonHandledCallback;
    private PipboyMenuMovie.ePage        _currentPage;
    /// <summary>
    /// One remembered tab per page, indexed by (int)ePage, so returning to a page restores the tab
    /// it was left on.
    /// </summary>
    private uint[]                       _currentTabs = new uint[(int)ePage.Count];
    private readonly Dictionary<string, AudioEvent> _audioEvents = new Dictionary<string, AudioEvent>();
    #endregion

	#region Property Accessors
	/// <summary>
	/// Each accessor casts the _menuList slot at its ePipboyMenu index; before
	/// PopulatePipboyInfoObj the list is empty and the index throws ArgumentOutOfRangeException.
	/// </summary>
	private PipboyStatsMenu StatsMenu { get { return (PipboyStatsMenu)_menuList[ePipboyMenu.Stats.Index]; } }
    private PipboySpecialMenu SpecialMenu { get { return (PipboySpecialMenu)_menuList[ePipboyMenu.Special.Index]; } }
    private PipboyPerksMenu PerksMenu { get { return (PipboyPerksMenu)_menuList[ePipboyMenu.Perks.Index]; } }
    private PipboyInventoryMenu InventoryMenu { get { return (PipboyInventoryMenu)_menuList[ePipboyMenu.Inventory.Index]; } }
    private PipboyQuestMenu QuestMenu { get { return (PipboyQuestMenu)_menuList[ePipboyMenu.Quest.Index]; } }
    private PipboyWorkshopMenu WorkshopMenu { get { return (PipboyWorkshopMenu)_menuList[ePipboyMenu.Workshop.Index]; } }
    private PipboyLogMenu LogMenu { get { return (PipboyLogMenu)_menuList[ePipboyMenu.Log.Index]; } }
    private PipboyMapMenu MapMenu { get { return (PipboyMapMenu)_menuList[ePipboyMenu.Map.Index]; } }
    private PipboyRadioMenu RadioMenu { get { return (PipboyRadioMenu)_menuList[ePipboyMenu.Radio.Index]; } }
    private PipboyPlayerInfoMenu PlayerInfoMenu { get { return (PipboyPlayerInfoMenu)_menuList[ePipboyMenu.PlayerInfo.Index]; } }
    /// <summary>
    /// Reads and writes the slot of the current page, so the value depends on _currentPage at the
    /// moment of the call.
    /// </summary>
    public uint CurrentTab { get { return _currentTabs[(int)_currentPage]; } private set { _currentTabs[(int)_currentPage] = value; } }
    #endregion
    
    public PipboyMenuMovie(SFManager sfmgr, SFMovieCreationParams cp) : base(sfmgr, cp)
    {
        _dataObject               = null;
        _menuList                 = new List<PipboyMenuBase>();
        _currentUpdateMask        = eUpdateMask.None;
        _currentPage              = ePage.Start;

        for (ePage page = ePage.Start; page < ePage.Count; ++page)
        {
            _currentTabs[(int)page] = 0;
        }

        _pipboySettings = new PipboySettings();
        _minigameSelector = new MinigamesSelector();

        OnNewPageEvent              += delegate { };
        OnNewTabEvent               += delegate { };
        OnSmallTransitionEvent      += delegate { };
        OnSwitchBetweenWorldLocalMapEvent += delegate { };
    }

    /// <summary>
    /// Runs the action and catches only PipboyValue.ExpectedDataMissingException, firing
    /// PipboyDataError instead; the action's remaining steps are skipped and any other exception
    /// propagates to the caller.
    /// </summary>
    private void ProcessFlashInvoke(Action method)
    {
        try
        {
            method();
        }
        catch(PipboyValue.ExpectedDataMissingException)
        {
            FlowTrigger.PipboyDataError.Fire();
        }
    }

    protected override void OnMenuManagerRegistered()
    {
    }

    /// <summary>
    /// Must run before PopulatePipboyInfoObj. It announces the code object, passes the platform
    /// settings, subscribes to restriction changes and fills the sound table; Dictionary.Add throws
    /// ArgumentException on a second call because the keys already exist.
    /// </summary>
    public void Initialize()
    {
        RootMovieClip.Invoke("onCodeObjCreate");
        Value[] valArray = new Value[2];
        // The two Values are disposed when the using blocks end, which is after SetPlatform has
        // been invoked with them.
        using (var platform = RootMovieClip.CreateValue(4, "Pipboy::PlatformType"))
        {
            using (var ps3 = RootMovieClip.CreateValue(false, "Pipboy::PS3Switch"))
            {
                valArray[0] = platform;
                valArray[1] = ps3;
                RootMovieClip.Invoke("SetPlatform", valArray);
            }
        }
        
        ManagerSingleton<PipboyDataManager>.Instance.Status.OnUIRestrictionChanged += OnUIRestrictionChanged;
        RegisterAudioEvents();
    }

    private void RegisterAudioEvents()
    {
        _audioEvents.Add(SOUND_UI_MENU_PREV_NEXT, ManagerSingleton<AudioManager>.Instance.AudioEvents.MenuPrevNext);
        _audioEvents.Add(SOUND_FAV_DPAD_A, ManagerSingleton<AudioManager>.Instance.AudioEvents.FavDPadA);
        _audioEvents.Add(SOUND_FAV_DPAD_B, ManagerSingleton<AudioManager>.Instance.AudioEvents.FavDPadB);
        _audioEvents.Add(SOUND_FAV_DPAD_C, ManagerSingleton<AudioManager>.Instance.AudioEvents.FavDPadC);
        _audioEvents.Add(SOUND_QUEST_ACTIVE, ManagerSingleton<AudioManager>.Instance.AudioEvents.QuestActive);
        _audioEvents.Add(SOUND_QUEST_INACTIVE, ManagerSingleton<AudioManager>.Instance.AudioEvents.QuestInactive);
        _audioEvents.Add(SOUND_UI_GENERAL_FOCUS, ManagerSingleton<AudioManager>.Instance.AudioEvents.Focus);
        _audioEvents.Add(SOUND_UI_GENERAL_OK, ManagerSingleton<AudioManager>.Instance.AudioEvents.Ok);
        _audioEvents.Add(SOUND_UI_GENERAL_CANCEL, ManagerSingleton<AudioManager>.Instance.AudioEvents.Cancel);

    }
    /// <summary>
    /// Only FullAccess and ReadOnly cause a refresh; any other restriction value is ignored here.
    /// </summary>
    private void OnUIRestrictionChanged(eUIRestriction restriction)
    {
        if(restriction == eUIRestriction.FullAccess || restriction == eUIRestriction.ReadOnly)
        {
            ProcessFlashInvoke(() =>
            {
                UpdateReadOnly();
                // The ReadOnly bit tells the movie to reread the ReadOnlyMode member just written.
                InvalidateData(eUpdateMask.ReadOnly);
            });
        }
    }

    /// <summary>
    /// Wraps the data object and writes the page, tab and read-only mode into it. It then builds
    /// one menu per ePipboyMenu.All entry and subscribes the Start page's listeners. It refreshes
    /// the stats, SPECIAL and player-info data and marks it dirty for the next Update.
    /// </summary>
    public void PopulatePipboyInfoObj(Value dataObject)
    {
        ProcessFlashInvoke(() =>
        {
            _dataObject = new Value(dataObject, "PipboyMenuMovie::DataObject");
            UpdatePageAndTabInData();
            UpdateReadOnly();

            InvalidateMethod invalidateMethod = new InvalidateMethod(InvalidateData);

            for (int i = 0; i < ePipboyMenu.All.Count; ++i)
            {
                // Reflection requires each menu type to have a constructor taking these four
                // arguments in this order; otherwise MissingMethodException is thrown and no later
                // step runs.
                _menuList.Add((PipboyMenuBase)Activator.CreateInstance(ePipboyMenu.All[i].Type, new object[] { _dataObject, RootMovieClip, this, invalidateMethod }));
            }
            
            InventoryMenu.UpdatePageFilter();
            // Previous page NONE with tab uint.MaxValue makes this an initial subscription to page
            // Start, tab 0.
            UpdateMenuListeners(ePage.NONE, ePage.Start, uint.MaxValue, 0);
            StatsMenu.UpdateData(eUpdateMask.All);
            SpecialMenu.UpdateData(eUpdateMask.All);
            PlayerInfoMenu.UpdateData(eUpdateMask.All);
            InvalidateData(eUpdateMask.Stats | eUpdateMask.PlayerInfo);
            // The player-info sink is registered here regardless of page, in addition to whatever
            // UpdateMenuListeners registers.
            ManagerSingleton<PipboyDataManager>.Instance.RegisterSink(PlayerInfoMenu.OnDataChanged, PipboyDataManager.eDataGroup.PlayerInfo);
        });
    }

    // this may ultimately be better placed in the pipboy menu class
    private void UpdatePageAndTabInData()
    {
        _dataObject.SetMember(CURRENT_PAGE_SCALEFORM_MEMBER, (int)_currentPage);
        _dataObject.SetMember(CURRENT_TAB_SCALEFORM_MEMBER, CurrentTab);
    }

    // this may ultimately be better placed in the pipboy menu class
    private void UpdateReadOnly()
    {
        // Demo is checked before offline. Example: ReadOnly with both a demo and an offline
        // channel writes Demo (3); any restriction other than ReadOnly writes None (0).
        var isUIinReadOnly = ManagerSingleton<PipboyDataManager>.Instance.Status.UIRestriction == eUIRestriction.ReadOnly;

        if (isUIinReadOnly)
        {
            if (ManagerSingleton<PipboyDataManager>.Instance.HasDemoChannel)
            {
                _dataObject.SetMember("ReadOnlyMode", (int)eReadOnlyWarning.Demo);
            }
            else if(ManagerSingleton<PipboyDataManager>.Instance.HasOfflineChannel)
            {
                _dataObject.SetMember("ReadOnlyMode", (int)eReadOnlyWarning.Offline);
            }
            else
            {
                _dataObject.SetMember("ReadOnlyMode", (int)eReadOnlyWarning.Default);
            }
        }
        else
        {
            _dataObject.SetMember("ReadOnlyMode", (int)eReadOnlyWarning.None);
        }
    }

    /// <summary>
    /// First leaves the old page, then enters the new one. A menu whose Tab is uint.MaxValue counts
    /// for every tab. Example: a tab change on INV from 1 to 2 unregisters tab-1 and all-tab INV
    /// menus, then registers tab-2 and all-tab menus. The all-tab menus end registered and opened
    /// because registration comes second.
    /// </summary>
    private void UpdateMenuListeners(ePage previousPage, ePage newPage, uint previousTab, uint newTab)
    {
        for (int i = 0; i < ePipboyMenu.All.Count; ++i)
        {
            if (ePipboyMenu.All[i].Page == previousPage)
            {
                if (ePipboyMenu.All[i].Tab == previousTab || ePipboyMenu.All[i].Tab == uint.MaxValue)
                {
                    ManagerSingleton<PipboyDataManager>.Instance.UnregisterSink(_menuList[i].OnDataChanged, ePipboyMenu.All[i].DataGroup);
                }
                // IsPageOpened is cleared for every menu on the old page, whatever its tab.
                _menuList[i].IsPageOpened = false;
            }
        }

        for (int i = 0; i < ePipboyMenu.All.Count; ++i)
        {
            if (ePipboyMenu.All[i].Page == newPage)
            {
                if (ePipboyMenu.All[i].Tab == newTab || ePipboyMenu.All[i].Tab == uint.MaxValue)
                {
                    ManagerSingleton<PipboyDataManager>.Instance.RegisterSink(_menuList[i].OnDataChanged, ePipboyMenu.All[i].DataGroup);
                }
                _menuList[i].IsPageOpened = true;
            }
        }
    }

    /// <summary>
    /// Does a full refresh of the menu shown on the new page and tab, then marks the page's areas
    /// dirty. On STAT and DATA the mask covers all three tabs even though only one menu was
    /// refreshed. An unknown tab refreshes nothing but still sets the mask. MAP and RADIO supply
    /// their own mask.
    /// </summary>
    private void UpdateDataForPageOrTabChange(ePage newPage, ePage previousPage, uint newTab)
    {

        eUpdateMask updateMask = eUpdateMask.None;
        switch (newPage)
        {
            case ePage.Start:       // STAT
                switch (newTab)
                {
                    case 0: // STATS
                        StatsMenu.UpdateData(eUpdateMask.All);
                        PlayerInfoMenu.UpdateData(eUpdateMask.All);
                        break;
                    case 1: // SPECIAL
                        SpecialMenu.UpdateData(eUpdateMask.All);
                        break;
                    case 2: // PERKS
                        PerksMenu.UpdateData(eUpdateMask.All);
                        break;
                }
                updateMask = eUpdateMask.Stats | eUpdateMask.Special | eUpdateMask.Perks | eUpdateMask.PlayerInfo;
                break;
            case ePage.INV:
                // The full inventory refresh happens only when arriving from another page; tab
                // changes within INV rely on InventoryMenu.OnNewTab instead.
                if(previousPage != ePage.INV)
                {
                    InventoryMenu.UpdateData(eUpdateMask.All);
                }
                updateMask = eUpdateMask.Inventory;
                break;
            case ePage.DATA:
                switch(newTab)
                {
                    case 0:
                        QuestMenu.UpdateData(eUpdateMask.All);
                        break;
                    case 1:
                        WorkshopMenu.UpdateData(eUpdateMask.All);
                        break;
                    case 2:
                        LogMenu.UpdateData(eUpdateMask.All);
                        break;
                }
                updateMask = eUpdateMask.Quest | eUpdateMask.Workshop | eUpdateMask.Log;
                break;
            case ePage.MAP:
                updateMask = MapMenu.UpdateData(eUpdateMask.All);
                break;
            case ePage.RADIO:
                updateMask = RadioMenu.UpdateData(eUpdateMask.All);
                break;
        }
        InvalidateData(updateMask);
    }

    /// <summary>
    /// Nothing is sent here. Example: Stats marked by one menu and Inventory by another in the same
    /// frame reach the movie as one InvalidatePartialData call carrying both bits.
    /// </summary>
    private void InvalidateData(eUpdateMask updateMask)
    {
        _currentUpdateMask |= updateMask;
    }

    /// <summary>
    /// Unsubscribes from restriction changes and releases each menu. Each menu is unregistered from
    /// the data group of its matching ePipboyMenu.All entry before it is disposed. The wrapped data
    /// object is released last.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        ManagerSingleton<PipboyDataManager>.Instance.Status.OnUIRestrictionChanged -= OnUIRestrictionChanged;

        for (int i = 0; i < _menuList.Count; ++i)
        {
            PipboyMenuBase menu = _menuList[i];
            ManagerSingleton<PipboyDataManager>.Instance.UnregisterSink(menu.OnDataChanged, ePipboyMenu.All[i].DataGroup);
            menu.Dispose();
        }

        if (_dataObject != null)
        {
            _dataObject.Dispose();
            _dataObject = null;
        }
    }

    /// <summary>
    /// Menus update only once the data object exists. Pending invalidations are then flushed if the
    /// root clip is still present.
    /// </summary>
    public override void Update()
    {
        base.Update();
        
        ProcessFlashInvoke(() =>
        {
            if (_dataObject != null)
            {
                for (int i = 0; i < _menuList.Count; ++i)
                {
                    _menuList[i].Update();
                }
            }
        }
        );

        // The double cast keeps the mask's bit pattern when it is passed to the movie as a signed
        // int.
        if ((int)(uint)_currentUpdateMask != (int)(uint)eUpdateMask.None && RootMovieClip != null)
        {
            RootMovieClip.Invoke(INVALIDATE_METHOD_NAME, new object[1] { (int)(uint)_currentUpdateMask });
            // The mask is cleared before PostAS3Invalidate runs, so any bits set during those
            // calls wait for the next Update.
            _currentUpdateMask = eUpdateMask.None;
            for(int i = 0; i < _menuList.Count; ++i)
            {
                _menuList[i].PostAS3Invalidate();
            }
        }
    }

    /// <summary>
    /// Stores the reply target before asking the movie; a second call before onBackButtonHandled
    /// replaces the earlier callback, which is then never called.
    /// </summary>
    public void HandleBackButton(Action<bool> backButtonHandledCallback)
    {
        this.ProcessFlashInvoke(() => {
            this._backButtonHandledCallback = backButtonHandledCallback;
            this.RootMovieClip.Invoke("onMobileBackButtonPressed");
        });
    }
    private const string GET_ASSET_PATH_RESULT_METHOD_NAME = "OnGetAssetPathResult";
    /// <summary>
    /// Resolves the relative path against the connected game's version and returns it by invoking
    /// OnGetAssetPathResult on the given loader instead of by return value.
    /// </summary>
    public void GetAssetPath(string relativePath, Value loader)
    {
        var networkChannel = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel;
        var gameVersion = networkChannel.GameVersion;
        var assetPath = ManagerSingleton<FlashMenuManager>.Instance.VersionedAssetsDictionary.GetCompatibleVersionPath(relativePath, gameVersion);
        loader.Invoke(GET_ASSET_PATH_RESULT_METHOD_NAME, assetPath);
    }

    public void onInvItemSelection(int selectedItemIndex, Value itemInfoObject, Value paperdollInfoObject, Value inventoryPage)
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.OnItemSelection(selectedItemIndex, itemInfoObject, paperdollInfoObject, inventoryPage);
        });
    }

    public void SelectItem(int selectedItemIndex)
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.SelectItem(selectedItemIndex);
        });
    }

    public void InitLocalMap(Value localMapHolder)
    {
        ManagerSingleton<AudioManager>.Instance.AudioEvents.MapRollover.PlayOneShot();
        ProcessFlashInvoke(() =>
        {
            MapMenu.InitLocalMap(localMapHolder);
        });
    }

    /// <summary>
    /// The sound follows the direction of the favorites menu; both directions raise the
    /// small-transition event.
    /// </summary>
    public void onShowHotKeys(bool show)
    {
        if(show)
        {
            ManagerSingleton<AudioManager>.Instance.AudioEvents.FavoriteMenuUp.PlayOneShot();
        }
        else
        {
            ManagerSingleton<AudioManager>.Instance.AudioEvents.FavoriteMenuDown.PlayOneShot();
        }
        OnSmallTransitionEvent();
    }

    public void ShowHotkeys(int selectedItemIndex, Value favoriteMenu)
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.InitHotkeys(selectedItemIndex, favoriteMenu);
        });
    }

    public void ToggleComponentFavorite(double componentID)
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.ToggleComponentFavorite((uint)componentID);
        });
    }
    
    /// <summary>
    /// The old page and tab are captured before _currentPage changes, because CurrentTab reads
    /// through it. The old list's scrolling pause is lifted, and the sound follows direction.
    /// Example: STAT tab 2 to INV plays RotaryVerticalDown, unpauses the perks node and restores
    /// INV's remembered tab. newPage is cast to ePage without a range check.
    /// </summary>
    public void onNewPage(uint newPage)
    {
        ProcessFlashInvoke(() =>
        {
            ePage previousPage = _currentPage;
            uint previousTab = CurrentTab;
            PauseScrollingListUpdates(previousPage, previousTab, false);

            if ((int)_currentPage < newPage)
            {
                ManagerSingleton<AudioManager>.Instance.AudioEvents.RotaryVerticalDown.PlayOneShot();
            }
            else
            {
                ManagerSingleton<AudioManager>.Instance.AudioEvents.RotaryVerticalUp.PlayOneShot();
            }
            OnNewPageEvent();

            _currentPage            = (ePage)newPage;

            // Leave and enter hooks run before the listener swap and the data refresh.
            onLeavingPage(previousPage);
            onEnteringPage(_currentPage);

            UpdatePageAndTabInData();
            UpdateMenuListeners(previousPage, _currentPage, previousTab, CurrentTab);
            UpdateDataForPageOrTabChange(_currentPage, previousPage, CurrentTab);
        });
    }

    /// <summary>
    /// Same order as onNewPage but within the current page. An equal newTab plays the left sound.
    /// On INV the inventory menu hears about the tab before listeners move and data refreshes.
    /// </summary>
    public void onNewTab(uint newTab)
    {
        ProcessFlashInvoke(() =>
        {
            uint previousTab = CurrentTab;
            PauseScrollingListUpdates(_currentPage, previousTab, false);

            if (CurrentTab < newTab)
            {
                ManagerSingleton<AudioManager>.Instance.AudioEvents.RotaryHorizontalRight.PlayOneShot();
            }
            else
            {
                ManagerSingleton<AudioManager>.Instance.AudioEvents.RotaryHorizontalLeft.PlayOneShot();
            }
            OnNewTabEvent();

            CurrentTab              = newTab;

            UpdatePageAndTabInData();

            switch(_currentPage)
            {
                case ePage.INV:
                    InventoryMenu.OnNewTab(CurrentTab);
                    break;
            }

            UpdateMenuListeners(_currentPage, _currentPage, previousTab, CurrentTab);
            UpdateDataForPageOrTabChange(_currentPage, _currentPage, CurrentTab);
        });
    }

    public void onQuestSelection(Value objectiveArray, Value selectedQuest, Value questMenu)
    {
        ProcessFlashInvoke(()=>
        {
            QuestMenu.OnQuestSelection(objectiveArray, selectedQuest, questMenu);
        });
    }

    public void SetQuestActive(Value selectedQuest)
    {
        ProcessFlashInvoke(() =>
        {
            QuestMenu.ToggleQuestActive(selectedQuest);
        });
    }

    /// <summary>
    /// Resets MAP's remembered tab to 0 without changing the current page, so the next visit to the
    /// map opens on tab 0.
    /// </summary>
    public void ShowQuestOnMap(double questId)
    {
        ProcessFlashInvoke(() =>
        {
            _currentTabs[(int)ePage.MAP] = 0;
            MapMenu.ShowQuest((uint)questId);
        });
    }

    /// <summary>
    /// Same as ShowQuestOnMap, but for a location marker.
    /// </summary>
    public void ShowWorkshopOnMap(double locationMarkerFormId)
    {
        ProcessFlashInvoke(() =>
        {
            _currentTabs[(int)ePage.MAP] = 0;
            MapMenu.ShowLocationMarker((uint)locationMarkerFormId);
        });
    }

    public void RegisterMap(Value mapDataObj)
    {
        ProcessFlashInvoke(() =>
        {
            MapMenu.RegisterMap(mapDataObj);
        });
    }

    public void UnregisterMap()
    { 
        ProcessFlashInvoke(() =>
        {
            MapMenu.UnregisterMap();
        });
    }

    public void CenterMarkerRequest(bool worldMap)
    {
        ProcessFlashInvoke(() =>
        {
            MapMenu.GetCenterMarker(worldMap);
        });
    }

    public void canFastTravelRequest(double markerId)
    {
        ProcessFlashInvoke(() =>
        {
            MapMenu.CheckFastTravel((uint)markerId);
        });
    }

    /// <summary>
    /// The marker id is truncated to int here, while the neighbouring map handlers cast to uint.
    /// </summary>
    public void FastTravel(double markerID)
    {
        ProcessFlashInvoke(() =>
        {
            MapMenu.FastTravel((int) markerID);
        });
    }

    public void SetPlayerMarker(double x, double y)
    {
        ProcessFlashInvoke(() =>
        {
            MapMenu.SetCustomMarker(x, y);
        });
    }
    public void ClearPlayerMarker()
    {
        ProcessFlashInvoke(() =>
        {
            MapMenu.RemoveCustomMarker();
        });
    }

    /// <summary>
    /// Ids not registered by RegisterAudioEvents are ignored without error.
    /// </summary>
    public void PlaySound(string soundId)
    {
        AudioEvent sound;

        if (_audioEvents.TryGetValue(soundId, out sound))
        {
            sound.PlayOneShot();
        }
    }

    public void onModalOpen(bool open)
    {
        OnSmallTransitionEvent();
    }

    public void ToggleRadioStationActiveStatus(double frequency)
    {
        ProcessFlashInvoke(() =>
        {
            RadioMenu.ToggleRadioStation(frequency);
        });
    }

    public void PlaySmallTransition()
    {
        OnSmallTransitionEvent();
    }

    /// <summary>
    /// The perks source is also stopped when the perks tab closes and when leaving the STAT page.
    /// </summary>
    public void StopPerkSound()
    {
        ManagerSingleton<AudioManager>.Instance.GetPerksSource().Stop();
    }

    public void PlayPerkSound(uint perkid)
    {
        ManagerSingleton<AudioManager>.Instance.AudioEvents.Perks.Play(perkid);
    }

    public void onPerksTabOpen()
    {
    }

    public void onPerksTabClose()
    {
        ManagerSingleton<AudioManager>.Instance.GetPerksSource().Stop();
    }

    public void SortItemList(Value invPageValue)
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.SortItemList(invPageValue);
        });
    }

    public void onComponentViewToggle(bool showed)
    {
        OnSmallTransitionEvent();
    }

    public void UseStimpak()
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.UseStimpak();
        });
    }

    public void UseRadaway()
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.UseRadaway();
        });
    }


    public void ItemDrop(int selectedItem, uint count)
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.DropItem(selectedItem, count);
        });
    }

    public void SetQuickkey(int selectedItemIndex, uint quickkeySlot)
    {
        ProcessFlashInvoke(() =>
        {
            InventoryMenu.SetQuickkey(selectedItemIndex, quickkeySlot);
        });
    }


    /// <summary>
    /// Mutes the perks source while settings are open; OnSettingsCloseClicked unmutes it. Reports
    /// the selection through SwrveManager with the channel's offline and demo flags.
    /// </summary>
    public void OnSettingsSelected(Value settingsPageValue)
    {
        ManagerSingleton<AudioManager>.Instance.AudioEvents.MenuSelectionChanged.PlayOneShot();   // menu click // pc menu open
        _pipboySettings.OnMobileSettingsLoaded(settingsPageValue);
        ManagerSingleton<AudioManager>.Instance.GetPerksSource().mute = true;
        ManagerSingleton<SwrveManager>.Instance.SendOptionsButtonSelectedEvent(ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline, ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsDemo);
    }

    public void OnSettingsCloseClicked()
    {
        ManagerSingleton<AudioManager>.Instance.AudioEvents.MenuSelectionChanged.PlayOneShot();   // menu click // pc menu close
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

    /// <summary>
    /// Like OnSettingsSelected: click sound, forward to the selector, mute the perks source, report
    /// with offline and demo flags.
    /// </summary>
    public void OnHolotapeGamesSelected(Value holotapeGamesPageValue)
    {
        ManagerSingleton<AudioManager>.Instance.AudioEvents.MenuSelectionChanged.PlayOneShot();   // menu click
        _minigameSelector.OnHolotapeGamesSelected(holotapeGamesPageValue);
        ManagerSingleton<AudioManager>.Instance.GetPerksSource().mute = true;
        ManagerSingleton<SwrveManager>.Instance.SendMinigamesButtonSelectedEvent(ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline, ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsDemo);
    }

    public void OnHolotapeGameSelected(string holotapeGameId)
    {
        _minigameSelector.OnHolotapeGameSelected(holotapeGameId);
    }

    /// <summary>
    /// Flips the map tab between 0 and 1 through (CurrentTab + 1) % 2. Example: 1 gives 0 and 0
    /// gives 1. The data object and map data are refreshed for the new tab.
    /// </summary>
    public void onSwitchBetweenWorldLocalMap()
    {
        ManagerSingleton<AudioManager>.Instance.AudioEvents.MapRollover.PlayOneShot();   // menu click
        ProcessFlashInvoke(() =>
        {
            OnSwitchBetweenWorldLocalMapEvent();
            CurrentTab = (CurrentTab + 1) % 2;
            UpdatePageAndTabInData();
            UpdateDataForPageOrTabChange(_currentPage, _currentPage, CurrentTab);
        });
    }

    public void updateItem3D(int val) { }

    /// <summary>
    /// A reply with no pending callback does nothing; otherwise the callback runs exactly once.
    /// </summary>
    public void onBackButtonHandled(bool consumed)
    {
        if (this._backButtonHandledCallback != null)
        {
            this._backButtonHandledCallback(consumed);
            this._backButtonHandledCallback = null;
        }
    }
    
    /// <summary>
    /// Requests a fresh local-map snapshot and raises the same event as a world/local map switch.
    /// </summary>
    public void onScanButtonClicked()
    {
        MapMenu.RequestLocalMapSnapshot();
        OnSwitchBetweenWorldLocalMapEvent();
    }

    public void onManualModeButtonClicked()
    {
        MapMenu.SetLocalMapMode(PipboyMapMenu.eLocalMapMode.Manual);
    }

    public void onGPSModeButtonClicked()
    {
        MapMenu.SetLocalMapMode(PipboyMapMenu.eLocalMapMode.GPS);
    }

    /// <summary>
    /// Leaving STAT stops any perk sound; leaving MAP lets the map menu react. Other pages need
    /// nothing.
    /// </summary>
    private void onLeavingPage(ePage page)
    {
        switch(page)
        {
            case ePage.Start:
                ManagerSingleton<AudioManager>.Instance.GetPerksSource().Stop();
                break;
            case ePage.MAP:
                MapMenu.OnLeavingPage();
                break;
        }
    }

    /// <summary>
    /// Only the map menu has an entering hook.
    /// </summary>
    private void onEnteringPage(ePage page)
    {
        switch(page)
        {
            case ePage.MAP:
                MapMenu.OnEnteringPage();
                break;
        }
    }

    public void toggleMovementToDirectional(bool arg)
    {

    }

    /// <summary>
    /// Pauses the data node behind the visible list while the user scrolls; onNewPage and onNewTab
    /// unpause the old node before switching so it is not left paused.
    /// </summary>
    public void OnScrollingStarted()
    {
        PauseScrollingListUpdates(_currentPage, CurrentTab, true);
    }

    public void OnScrollingStopped()
    {
        PauseScrollingListUpdates(_currentPage, CurrentTab, false);
    }

    /// <summary>
    /// Pages or tabs with no lockable node are skipped silently.
    /// </summary>
    private static void PauseScrollingListUpdates(ePage page, uint tab, bool pause)
    {
        PipboyValue scrollingListNode = GetNodeToLockOnScrolling(page, tab);
        if (scrollingListNode != null)
        {
            scrollingListNode.UpdatePaused = pause;
        }
    }

    /// <summary>
    /// Maps page and tab to the data group whose root node backs a scrolling list. On STAT only tab
    /// 2 (perks) qualifies. MAP has none, and unknown pages or DATA tabs return null.
    /// </summary>
    private static PipboyValue GetNodeToLockOnScrolling(ePage page, uint tab)
    {
        switch(page)
        {
            case ePage.Start:
                if (tab == 2)
                {
                    return ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Perks, false);
                }
                break;
            case ePage.INV:
                return ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory, false);
            case ePage.DATA:
                switch(tab)
                {
                    case 0:
                        return ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Quest, false);
                    case 1:
                        return ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Workshop, false);
                    case 2:
                        return ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Log, false);
                }
                break;
            case ePage.MAP:
                //This scrolling only exists in one place on any page for the map menu
                //that is the location menu on the map page (on the world map)
                break;
            case ePage.RADIO:
                return ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Radio, false);
        }
        return null;
    }
    
    /// <summary>
    /// The ad and link selections below are forwarded unchanged to the settings handler.
    /// </summary>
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
