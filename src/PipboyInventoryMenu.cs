/*
 * Mirrors the game's inventory data tree into Scaleform values for the Pip-Boy inventory page, and
 * sends item actions back over the network. UpdateData walks the sorted node-id list each pass: it
 * reuses a cached Scaleform item entry unless the data is dirty, a full refresh is forced or no
 * entry exists, and it rebuilds the favorites and crafting-component arrays. OnItemSelection
 * resolves a list index through the same sorted ids to fill the item card and paperdoll for the
 * chosen row. The current tab, the per-tab selected indices, the last card's node id and the entry
 * cache are shared by these methods. Static Interop methods unpack GC handles and native string
 * pointers for the native caller, and the request methods send the inventory version with stack
 * and handle ids read from the tree.
 */
using System;
using System.Collections.Generic;
using Scaleform;
using LitJson;
using System.Runtime.InteropServices;
using WinRTBridge;

public class PipboyInventoryMenu : PipboyMenuBase
{
    /// <summary>
    /// Root array in ScaleformDataObject that holds one item entry per sorted inventory row, in the
    /// same order as the sortedids array.
    /// </summary>
    private const string SCALEFORM_INVENTORY_ROOT_OBJECT_NAME = "InvItems";
    /// <summary>
    /// Member that UpdatePageFilter sets to the current tab's filter bit, which the page matches
    /// against each entry's filterFlag.
    /// </summary>
    private const string SCALEFORM_INVENTORY_FILTER_NAME = "InvFilter";
    //ItemEntry
    private const string SCALEFORM_TEXT = "text";
    /// <summary>
    /// Member names written on each Inventory::ItemEntry; they are paired with the lower-case DATA_
    /// keys that are read from the PipboyObject tree.
    /// </summary>
    private const string SCALEFORM_FORM_ID = "formID";
    private const string SCALEFORM_ITEM_NODE_ID = "nodeID";
    private const string SCALEFORM_COUNT = "count";
    private const string SCALEFORM_EQUIP_STATE = "equipState";
    private const string SCALEFORM_FAVORITE = "favorite";
    private const string SCALEFORM_ITEM_CARD_INFO = "itemCardInfoList";
    private const string SCALEFORM_DIFFERENCE = "difference";
    private const string SCALEFORM_DIFF_RATING = "diffRating";
    private const string SCALEFORM_DURATION = "duration";
    private const string SCALEFORM_VALUE = "value";
    
    private const string SCALEFORM_PRECISION = "precision";
    private const string SCALEFORM_DAMAGE_TYPE = "damageType";
    private const string SCALEFORM_FILTER_FLAG = "filterFlag";
    private const string SCALEFORM_IS_MINIGAME = "isMinigame";
    private const string SCALEFORM_COMPONENTS = "components";

    private const string SCALEFORM_ITEM_CARD_WEIGHT = "$wt";
    private const string SCALEFORM_ITEM_CARD_VALUE = "$val";
    private const string SCALEFORM_ITEM_CARD_ACCURACY = "$acc";
    private const string SCALEFORM_ITEM_CARD_RANGE = "$rng";
    private const string SCALEFORM_ITEM_CARD_RATE_OF_FIRE = "$ROF";
    private const string SCALEFORM_ITEM_CARD_DAMAGE = "$dmg";
    private const string SCALEFORM_ITEM_CARD_RATIO_FORMAT = "%u/%u";
    private const string SCALEFORM_ITEM_CARD_HEALTH = "$health";               
    private const string SCALEFORM_ITEM_CARD_HP  =  "$HP";
    private const string SCALEFORM_ITEM_CARD_DEFENSE_RATING  =  "$dr";
    private const string SCALEFORM_ITEM_CARD_CHARGE  =  "$charge";

    /// <summary>
    /// Page-level members on ScaleformDataObject. They are refreshed only when their source value
    /// is dirty or a full refresh is forced.
    /// </summary>
    private const string SCALEFORM_PAPERDOLL = "PaperdollSection";
    private const string SCALEFORM_UNDERWEAR = "UnderwearType";
    private const string SCALEFORM_INVENTORY_COMPONENT = "InvComponents";
    private const string SCALEFORM_HOLOTAPE = "HolotapePlaying";

    /// <summary>
    /// Set by OnItemSelection to the selected item's currenthpgain value, or to 0.0 when the item
    /// has none.
    /// </summary>
    private const string SCALEFORM_HP_GAIN = "SelectedItemHPGain";
    private const string SCALEFORM_SHOW_AS_PERCENT = "showAsPercent";
    private const string SCALEFORM_SCALE_WITH_DURATION = "scaleWithDuration";

    /// <summary>
    /// Array that gets one element per tab, holding StoredSelectedItemIndex for that tab.
    /// </summary>
    private const string SCALEFORM_INVENTORY_SELECTED_ITEM = "InvSelectedItems";
    private const string SCALEFORM_FAVORITE_ITEM_ARRAY = "FavoritesList";
    private const string SCALEFORM_FAVORITE_ICON_TYPE = "FavIconType";
    private const string SCALEFORM_SORT_MODE = "SortMode";

    private const string SCALEFORM_COMPONENT_OWNERS = "componentOwners";

    private const string SCALEFORM_CAN_FAVORITE = "canFavorite";
    private const string SCALEFORM_IS_LEGENDARY = "isLegendary";
    private const string SCALEFORM_TAGGED_FOR_SEARCH = "taggedForSearch";

    private const string SCALEFORM_SHOW_AS_DESCRIPTION = "showAsDescription";

    /// <summary>
    /// Set on a favorites quick-key entry for a weapon, taken from the item card line that carries
    /// the ammo damage type.
    /// </summary>
    private const string SCALEFORM_AMMO_TEXT_KEY = "ammoText";
    private const string SCALEFORM_AMMO_COUNT_KEY = "ammoCount";
    
    /// <summary>
    /// Keys read from the inventory data tree. They are lower-case versions of the Scaleform names
    /// above, so every copy pairs one DATA_ key with one SCALEFORM_ name.
    /// </summary>
    private const string DATA_TEXT = "text";
    private const string DATA_FORM_ID = "formid";
    private const string DATA_COUNT = "count";
    private const string DATA_EQUIP_STATE = "equipstate";
    private const string DATA_FAVORITE = "favorite";
    private const string DATA_TAGGED_FOR_SEARCH = "taggedforsearch";
    private const string DATA_ITEM_CARD_INFO = "itemcardinfolist";
    private const string DATA_DIFFERENCE = "difference";
    private const string DATA_DIFF_RATING = "diffrating";
    private const string DATA_DURATION = "duration";
    private const string DATA_VALUE = "value";
    private const string DATA_PRECISION = "precision";
    private const string DATA_HPGAIN = "currenthpgain";
    private const string DATA_DAMAGE_TYPE = "damagetype";
    private const string DATA_FILTER_FLAG = "filterflag";
    private const string DATA_COMPONENTS = "components";

    private const string DATA_ITEM_CARD_WEIGHT = "$wt";
    private const string DATA_ITEM_CARD_VALUE = "$val";
    private const string DATA_ITEM_CARD_ACCURACY = "$acc";
    private const string DATA_ITEM_CARD_RANGE = "$rng";
    private const string DATA_ITEM_CARD_RATE_OF_FIRE = "$rof";
    private const string DATA_ITEM_CARD_DAMAGE = "$dmg";
    private const string DATA_ITEM_CARD_RATIO = "%u/%u";
    private const string DATA_ITEM_CARD_HEALTH = "$health";
    private const string DATA_ITEM_CARD_HP = "$hp";
    private const string DATA_ITEM_CARD_DEFENSE_RATING = "$dr";
    private const string DATA_ITEM_CARD_CHARGE = "$charge";

    /// <summary>
    /// An item card line whose damagetype equals this value is the one whose text and value become
    /// a weapon quick key's ammo text and ammo count.
    /// </summary>
    private const uint AMMO_DAMAGE_TYPE = 10;

    private const string DATA_PAPERDOLL = "paperdollsection";
    private const string DATA_UNDERWEAR_TYPE = "underweartype";
    private const string DATA_INVENTORY_COMPONENTS = "invcomponents";
    private const string DATA_HOLOTAPE = "holotapeplaying";

    private const string DATA_VALUE_TYPE = "valuetype";
    private const string DATA_SHOW_AS_PERCENT = "showaspercent";
    private const string DATA_SCALE_WITH_DURATION = "scalewithduration";
    /// <summary>
    /// Array of node ids in display order. Every row index coming from the page is turned into a
    /// node id through this array before any lookup.
    /// </summary>
    private const string DATA_SORTED_IDS = "sortedids";

    /// <summary>
    /// Inventory version that is sent with each use, drop, favorite and component request.
    /// </summary>
    private const string DATA_VERSION = "version";
    /// <summary>
    /// Array of stack ids for an item. Use requests send only element 0, while drop and favorite
    /// requests send the whole list.
    /// </summary>
    private const string DATA_STACKIDS = "stackid";
    private const string DATA_HANDLE_ID = "handleid";

    /// <summary>
    /// The root object holds an object id and a validity flag for each of the two quick-use items.
    /// UseSpecificItem reads the flag first and reads the id only when the flag is true.
    /// </summary>
    private const string DATA_STIMPAK_OBJECT_ID = "stimpakobjectid";
    private const string DATA_RADAWAY_OBJECT_ID = "radawayobjectid";
    private const string DATA_STIMPAK_ID_IS_VALID = "stimpakobjectidisvalid";
    private const string DATA_RADAWAY_ID_IS_VALID = "radawayobjectidisvalid";
    private const string DATA_FAVORITE_ICON_TYPE = "favicontype";
    private const string DATA_SORT_MODE = "sortmode";
    private const string DATA_COMPONENT_FORM_ID = "componentformid";
    private const string DATA_COMPONENT_OWNER = "componentowners";
    private const string DATA_CAN_FAVORITE = "canfavorite";
    private const string DATA_IS_LEGENDARY = "islegendary";
    private const string DATA_IS_POWER_ARMOR_ITEM = "ispowerarmoritem";
    private const string DATA_SHOW_AS_DESCRIPTION = "showasdescription";

    #region Definitions
    /// <summary>
    /// Bit values that are tested against an item's filterflag. TAB_FILTERS lists seven of them in
    /// tab order and leaves out Holotapes, so no tab selects by that bit.
    /// </summary>
    private enum eFilterType
    {
        Weapon = 2,
        Apparel = 4,
        Aid = 8,
        Misc = 512,
        Junk = 1024,
        Mods = 2048,
        Ammo = 4096,
        Holotapes = 8192
    }

    /// <summary>
    /// Size that the favorites array is reset to on every update. A non-negative favorite value is
    /// used directly as a slot index into that array.
    /// </summary>
    private const int FAVORITE_COUNT_VALUE = 12;
    
    /// <summary>
    /// Favorite value meaning "not a favorite". Entries with it get favorite=false, and SetQuickkey
    /// sends it to clear a slot.
    /// </summary>
    private const long FAVORITE_NONE_VALUE = -2;

    /// <summary>
    /// Sizes StoredSelectedItemIndex, one slot per tab. This matches the seven entries in
    /// TAB_FILTERS and TAB_NAMES.
    /// </summary>
    private const int NUM_TABS = 7;
    #endregion
    #region Scaleform Menu Function Calls
    /// <summary>
    /// Static entry point with no instance. It reads five argument slots: a PipboyObject handle,
    /// three native UTF-16 string pointers (type key, value key, Scaleform member name) and the
    /// target Value handle.
    /// </summary>
    public static unsafe long InteropCopyMemberCondition(long instance, long* args)
    {
        CopyMemberCondition((PipboyObject)GCHandledObjects.GCHandleToObject(args[0]), Marshal.PtrToStringUni(new IntPtr(args[1])), Marshal.PtrToStringUni(new IntPtr(args[2])), Marshal.PtrToStringUni(new IntPtr(args[3])), (Value)GCHandledObjects.GCHandleToObject(args[4]));

        // Every void entry point returns -1 to the native caller; only InteropUpdateData returns a
        // real value.
        return -1;
    }

    /// <summary>
    /// Each instance entry point turns the instance handle back into this menu object and then
    /// forwards the unpacked arguments.
    /// </summary>
    public static unsafe long InteropDispose(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).Dispose();

        return -1;
    }

    public static unsafe long InteropHideHotkeys(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).HideHotkeys();

        return -1;
    }

    /// <summary>
    /// The first argument slot is read as an int row index, and the second slot is a handle to the
    /// hotkey Value.
    /// </summary>
    public static unsafe long InteropInitHotkeys(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).InitHotkeys(*(int*)args, (Value)GCHandledObjects.GCHandleToObject(args[1]));

        return -1;
    }

    /// <summary>
    /// The row index comes from the first slot, followed by handles for the item card, the
    /// paperdoll array and the inventory page.
    /// </summary>
    public static unsafe long InteropOnItemSelection(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).OnItemSelection(*(int*)args, (Value)GCHandledObjects.GCHandleToObject(args[1]), (Value)GCHandledObjects.GCHandleToObject(args[2]), (Value)GCHandledObjects.GCHandleToObject(args[3]));

        return -1;
    }

    public static unsafe long InteropPopulateItemcard(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).PopulateItemcard((PipboyObject)GCHandledObjects.GCHandleToObject(args[0]), (Value)GCHandledObjects.GCHandleToObject(args[1]));

        return -1;
    }

    public static unsafe long InteropPopulatePaperdollInfo(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).PopulatePaperdollInfo((PipboyObject)GCHandledObjects.GCHandleToObject(args[0]), (Value)GCHandledObjects.GCHandleToObject(args[1]));

        return -1;
    }

    public static unsafe long InteropSelectItem(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).SelectItem(*(int*)args);

        return -1;
    }

    public static unsafe long InteropSortItemList(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).SortItemList((Value)GCHandledObjects.GCHandleToObject(args[0]));

        return -1;
    }

    public static unsafe long InteropUpdateData(long instance, long* args)
    {
        // The returned update mask is wrapped in a new GC handle so that the native side receives
        // an object handle instead of a raw enum.
        return GCHandledObjects.ObjectToGCHandle(((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)GCHandledObjects.GCHandleToObject(args[0])));
    }

    public static unsafe long InteropUpdatePageFilter(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).UpdatePageFilter();

        return -1;
    }

    public static unsafe long InteropUseRadaway(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).UseRadaway();

        return -1;
    }

    /// <summary>
    /// Both strings are data-tree keys: the first names the object-id member and the second names
    /// its validity flag.
    /// </summary>
    public static unsafe long InteropUseSpecificItem(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).UseSpecificItem(Marshal.PtrToStringUni(new IntPtr(args[0])), Marshal.PtrToStringUni(new IntPtr(args[1])));

        return -1;
    }

    public static unsafe long InteropUseStimpak(long instance, long* args)
    {
        ((PipboyInventoryMenu)GCHandledObjects.GCHandleToObject(instance)).UseStimpak();

        return -1;
    }
    #endregion
    #region Fields
    /// <summary>
    /// Index of the current tab into TAB_FILTERS, TAB_NAMES and StoredSelectedItemIndex. It is
    /// changed only by OnNewTab.
    /// </summary>
    private uint _currFilterIndex = 0;
    /// <summary>
    /// Last selected row per tab, with -1 meaning no selection. It is pushed to the page by
    /// UpdatePageFilter and read by SortItemList to keep the selection across a sort.
    /// </summary>
    private int[] StoredSelectedItemIndex = new int[NUM_TABS];
    /// <summary>
    /// Node id of the item whose card and paperdoll were last filled. OnItemSelection skips
    /// refilling while the same node stays selected, and UpdateData resets this field when it
    /// rebuilds that node's entry so the next selection refills the card.
    /// </summary>
    private uint _lastSelectedItemNodeID;
    #endregion
    
    /// <summary>
    /// TAB_FILTERS and TAB_NAMES are parallel by tab index: index 2 gives filter 8 and the name
    /// "aid".
    /// </summary>
    private int[] TAB_FILTERS = new int[] {(int)eFilterType.Weapon, (int)eFilterType.Apparel, (int)eFilterType.Aid, (int)eFilterType.Misc, (int)eFilterType.Junk, (int)eFilterType.Mods, (int)eFilterType.Ammo};
    private string[] TAB_NAMES = new string[] { "weapon", "apparel", "aid", "misc", "junk", "mods", "ammo" };
    
    /// <summary>
    /// Reset value for _lastSelectedItemNodeID. No selection check matches it unless a node id is
    /// itself 0.
    /// </summary>
    private const uint DEFAULT_LAST_SELECTED_NODE_ID = 0;

    /// <summary>
    /// Cache from node id to its Scaleform ItemEntry, owned by this menu. A replaced entry is
    /// disposed before its slot is overwritten, and all entries are disposed in Dispose.
    /// </summary>
    private Dictionary<uint, Value> ScaleformItemEntryByID = new Dictionary<uint, Value>();

    public PipboyInventoryMenu(Value DataObject, Value MenuObject, Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback)
        : base(DataObject, MenuObject, movie, invalidateCallback)
    {
        // Starts every tab with no stored selection, so the first UpdatePageFilter sends -1 for
        // each tab.
        for (int i = 0; i < TAB_FILTERS.Length; i++)
        {
            StoredSelectedItemIndex[i] = -1;
        }
    }

    protected internal PipboyInventoryMenu(UIntPtr dummy)
        : base(dummy)
    {
    }

    public override void Dispose()
    {
        // The cached entries are released before the base class tears down the movie objects they
        // belong to.
        foreach (var value in ScaleformItemEntryByID.Values)
        {
            value.Dispose();
        }

        ScaleformItemEntryByID.Clear();

        base.Dispose();
    }

    /// <summary>
    /// Rebuilds the per-tab selection array from StoredSelectedItemIndex and then sets the filter
    /// to the current tab's bit. For example, with _currFilterIndex 4 the filter becomes 1024
    /// (Junk).
    /// </summary>
    public void UpdatePageFilter()
    {
        using (Value selectedItemArray = ScaleformDataObject.GetMember(SCALEFORM_INVENTORY_SELECTED_ITEM, "Inventory::SelectedItem"))
        {
	        // Clearing before resizing makes sure no element from an earlier pass survives.
	        selectedItemArray.ClearElements();
	        selectedItemArray.SetArraySize((uint) TAB_FILTERS.Length);
	        for (uint i = 0; i < TAB_FILTERS.Length; ++i)
	        {
	            selectedItemArray.SetElement(i, StoredSelectedItemIndex[i]);
	        }
        }
        ScaleformDataObject.SetMember(SCALEFORM_INVENTORY_FILTER_NAME, TAB_FILTERS[_currFilterIndex]);
    }

    /// <summary>
    /// A forced Inventory bit marks the whole page for refresh; otherwise only dirty items and
    /// dirty page members are rewritten. It always returns the Inventory mask.
    /// </summary>
    public override eUpdateMask UpdateData(eUpdateMask forcedUpdate)
    {
        bool updateWholePage = ((forcedUpdate & eUpdateMask.Inventory) != 0);
        
        using (Value inventoryRoot = ScaleformDataObject.GetMember(SCALEFORM_INVENTORY_ROOT_OBJECT_NAME, "Inventory::InventoryRoot"))
        {
            using (Value favoriteArray = ScaleformDataObject.GetMember(SCALEFORM_FAVORITE_ITEM_ARRAY, "Inventory::FavoriteArray"))
            {
                using (Value inventoryComponentArray = ScaleformDataObject.GetMember(SCALEFORM_INVENTORY_COMPONENT, "Inventory::ComponentArray"))
                {

                    //NOTE: This is a destructive operation and we need to make sure we repopulate it
                    favoriteArray.ClearElements();
                    // The favorites array is rebuilt from scratch on each pass, so slots with no
                    // favorite stay empty and every favorite's quick-key entry is recreated even
                    // when its item is not dirty.
                    favoriteArray.SetArraySize(FAVORITE_COUNT_VALUE);

                    var inventory = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory);

                    PipboyArray sortedIdsArray = inventory.GetMember<PipboyArray>(DATA_SORTED_IDS);

                    // The root array is resized only when the item count changed. Rows are then
                    // overwritten in place by the loop below.
                    if (inventoryRoot.GetArraySize() != sortedIdsArray.Size)
                    {
                        inventoryRoot.SetArraySize((uint)sortedIdsArray.Size);
                    }

                    for (int i = 0; i < sortedIdsArray.Size; i++)
                    {
                        // The sortedids element is stored as Int64 and narrowed to the uint node
                        // id that is used as the cache key.
                        uint valueID = (uint)sortedIdsArray.GetElement<PipboyPrimitiveValue<Int64>>(i).Value;
                        var pipboyEntry = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetPipboyValueByID(valueID);
                        Value scaleformEntry = null;
                        ScaleformItemEntryByID.TryGetValue(valueID, out scaleformEntry);
                        // A new Scaleform entry is built when the item is dirty, when a full
                        // refresh is forced or when no cached entry exists yet.
                        bool createEntry = pipboyEntry.IsDirty || updateWholePage || scaleformEntry == null;

                        if (createEntry)
                        {
                            // Read before the entry is built because the form id drives the
                            // minigame lookup below.
                            var formID = pipboyEntry.GetPrimitiveMember<Int64>(DATA_FORM_ID, true);

                            // The selected item's entry is being replaced, so the skip marker is
                            // cleared; the next OnItemSelection then refills the card from the new
                            // data.
                            if (_lastSelectedItemNodeID == valueID)
                            {
                                _lastSelectedItemNodeID = DEFAULT_LAST_SELECTED_NODE_ID;
                            }
                            // The previous Scaleform entry for this node is released before the
                            // cache slot is overwritten with the new one.
                            if (scaleformEntry != null)
                            {
                                scaleformEntry.Dispose();
                            }

                            scaleformEntry = CreateObject("Inventory::ItemEntry");
                            CopyMemberInt(pipboyEntry, DATA_FORM_ID, scaleformEntry, SCALEFORM_FORM_ID);
                            CopyMemberUint(pipboyEntry, DATA_COUNT, scaleformEntry, SCALEFORM_COUNT);
                            CopyMemberUint(pipboyEntry, DATA_EQUIP_STATE, scaleformEntry, SCALEFORM_EQUIP_STATE);
                            CopyMemberUint(pipboyEntry, DATA_FILTER_FLAG, scaleformEntry, SCALEFORM_FILTER_FLAG);
                            CopyMemberBool(pipboyEntry, DATA_CAN_FAVORITE, scaleformEntry, SCALEFORM_CAN_FAVORITE);
                            CopyMemberBool(pipboyEntry, DATA_IS_LEGENDARY, scaleformEntry, SCALEFORM_IS_LEGENDARY);
                            CopyMemberBool(pipboyEntry, DATA_TAGGED_FOR_SEARCH, scaleformEntry, SCALEFORM_TAGGED_FOR_SEARCH);
                            CopyMemberString(pipboyEntry, DATA_TEXT, scaleformEntry, SCALEFORM_TEXT);

                            // The page reads nodeID to tie a row back to its data node.
                            scaleformEntry.SetMember(SCALEFORM_ITEM_NODE_ID, pipboyEntry.Id);
                            // isMinigame is true exactly when the status data yields a minigame id
                            // for this item's form id.
                            scaleformEntry.SetMember(SCALEFORM_IS_MINIGAME, (ManagerSingleton<PipboyDataManager>.Instance.Status.GetMinigameIdFromFormId(formID.Value) != null));

                            ScaleformItemEntryByID[valueID] = scaleformEntry;
                        }

                        // The favorite member may be absent, and then no favorite flag or quick
                        // key is written for this row.
                        var favoriteKey = pipboyEntry.GetPrimitiveMember<Int64>(DATA_FAVORITE, true);

                        if (favoriteKey != null)
                        {
                            Int64 favoriteKeyValue = (Int64)favoriteKey;

                            // The flag on a reused entry is rewritten only when the favorite value
                            // itself changed; a new entry always gets it.
                            if (favoriteKey.IsDirty || createEntry)
                            {
                                // Only -2 clears the flag. Any other value, slot 0 included, marks
                                // the item as a favorite.
                                scaleformEntry.SetMember(SCALEFORM_FAVORITE, favoriteKeyValue != FAVORITE_NONE_VALUE);
                            }

                            // A non-negative value names the quick-key slot. For example, favorite
                            // 3 puts this item's quick-key entry at element 3 of the 12-element
                            // array.
                            if (favoriteKeyValue >= 0)
                            {
                                using (Value favoriteItem = CreateObject("Inventory::QuickKeyEntry"))
                                {
                                    CopyMemberString(pipboyEntry, DATA_TEXT, favoriteItem, SCALEFORM_TEXT);
                                    CopyMemberUint(pipboyEntry, DATA_COUNT, favoriteItem, SCALEFORM_COUNT);
                                    CopyMemberUint(pipboyEntry, DATA_FAVORITE_ICON_TYPE, favoriteItem, SCALEFORM_FAVORITE_ICON_TYPE);

                                    // The filter flag is read without the optional argument, so
                                    // every item is expected to have one here.
                                    int filterFlag = (int)pipboyEntry.GetPrimitiveMember<Int64>(DATA_FILTER_FLAG);
                                    // Only items with the Weapon bit (2) search their item card
                                    // for an ammo line.
                                    if ((filterFlag & (int)eFilterType.Weapon) != 0)
                                    {
                                        var cardEntries = pipboyEntry.GetMember<PipboyArray>(DATA_ITEM_CARD_INFO);

                                        for (int j = 0; j < cardEntries.Size; j++)
                                        {
                                            var cardEntry = cardEntries.GetElement<PipboyObject>(j);
                                            var damageTypePrimitive = cardEntry.GetPrimitiveMember<Int64>(DATA_DAMAGE_TYPE, true);
                                            // The first card line with damage type 10 supplies the
                                            // ammo text and count, and the loop stops there.
                                            if (damageTypePrimitive != null && (uint)(Int64)damageTypePrimitive == AMMO_DAMAGE_TYPE)
                                            {
                                                CopyMemberString(cardEntry, DATA_TEXT, favoriteItem, SCALEFORM_AMMO_TEXT_KEY);
                                                CopyMemberCondition(cardEntry, DATA_VALUE_TYPE, DATA_VALUE, SCALEFORM_AMMO_COUNT_KEY, favoriteItem);
                                                break;
                                            }
                                        }
                                    }

                                    favoriteArray.SetElement((uint)favoriteKeyValue, favoriteItem);
                                }
                            }
                        }

                        // Every row is reassigned on each pass, including reused cache entries, so
                        // rows follow the current sortedids order.
                        inventoryRoot.SetElement((uint)i, scaleformEntry);
                    }

                    // The underwear type is copied only when it changed or a full refresh is
                    // forced.
                    if (inventory.GetPrimitiveMember<Int64>(DATA_UNDERWEAR_TYPE).IsDirty || updateWholePage)
                    {
                        CopyMemberUint(inventory, DATA_UNDERWEAR_TYPE, ScaleformDataObject, SCALEFORM_UNDERWEAR);
                    }

                    // The holotape-playing flag follows the same dirty-or-forced rule as the
                    // underwear type.
                    if (inventory.GetPrimitiveMember<Boolean>(DATA_HOLOTAPE).IsDirty || updateWholePage)
                    {
                        CopyMemberBool(inventory, DATA_HOLOTAPE, ScaleformDataObject, SCALEFORM_HOLOTAPE);
                    }

                    // The component list may be absent, and then the Scaleform component array is
                    // left as it was.
                    var inventoryComponentsArray = inventory.GetMember<PipboyArray>(DATA_INVENTORY_COMPONENTS, true);

                    if (inventoryComponentsArray != null)
                    {
                        if (inventoryComponentsArray.IsDirty || updateWholePage)
                        {
                            //NOTE: This is a destructive operation and we need to make sure we repopulate it each time
                            inventoryComponentArray.ClearElements();

                            // Each crafting component becomes a ComponentEntry with its text,
                            // search tag, form id, count and a list of the items that contain it.
                            for (int i = 0; i < inventoryComponentsArray.Size; ++i)
                            {
                                var pipboyComponentObject = inventoryComponentsArray.GetElement<PipboyObject>(i);
                                using (Value scaleformComponentEntry = CreateObject("Inventory::ComponentEntry"))
                                {
                                    CopyMemberString(pipboyComponentObject, DATA_TEXT, scaleformComponentEntry, SCALEFORM_TEXT);
                                    CopyMemberBool(pipboyComponentObject, DATA_TAGGED_FOR_SEARCH, scaleformComponentEntry, SCALEFORM_TAGGED_FOR_SEARCH);
                                    CopyMemberUint(pipboyComponentObject, DATA_COMPONENT_FORM_ID, scaleformComponentEntry, SCALEFORM_FORM_ID);
                                    CopyMemberUint(pipboyComponentObject, DATA_COUNT, scaleformComponentEntry, SCALEFORM_COUNT);

                                    using (Value scaleformComponentOwnerArray = CreateArray("Inventory::ComponentOwnerArray"))
                                    {
                                        // Each owner contributes only its text, pushed in source
                                        // order into a new owner array.
                                        var pipboyComOwnerSourceArray = pipboyComponentObject.GetMember<PipboyArray>(DATA_COMPONENT_OWNER);
                                        for (int j = 0; j < pipboyComOwnerSourceArray.Size; ++j)
                                        {
                                            var pipboyComponentOwner = pipboyComOwnerSourceArray.GetElement<PipboyObject>(j);
                                            using (Value scaleformOwnerEntry = CreateObject("Inventory::ComponentOwnerEntry"))
                                            {
                                                CopyMemberString(pipboyComponentOwner, DATA_TEXT, scaleformOwnerEntry, SCALEFORM_TEXT);
                                                scaleformComponentOwnerArray.PushBack(scaleformOwnerEntry);
                                            }
                                        }
                                        scaleformComponentEntry.SetMember(SCALEFORM_COMPONENT_OWNERS, scaleformComponentOwnerArray);
                                    }
                                    inventoryComponentArray.PushBack(scaleformComponentEntry);
                                }
                            }
                        }
                    }

                    // The sort mode is copied only when it changed or a full refresh is forced.
                    if (inventory.GetPrimitiveMember<Int64>(DATA_SORT_MODE).IsDirty || updateWholePage)
                    {
                        CopyMemberInt(inventory, DATA_SORT_MODE, ScaleformDataObject, SCALEFORM_SORT_MODE);
                    }
                }
            }
        }

        return eUpdateMask.Inventory;
    }

    /// <summary>
    /// Stores the new tab index and immediately pushes the selection array and the filter for that
    /// tab to the page.
    /// </summary>
    public void OnNewTab(uint currentTab)
    {
        _currFilterIndex = currentTab;
        UpdatePageFilter();
    }

    /// <summary>
    /// Fills the card for the row at selectedItemIndex in sortedids order. An index outside that
    /// range clears the card and paperdoll instead.
    /// </summary>
    public void OnItemSelection(int selectedItemIndex, Value itemInfoObject, Value paperdollInfoObject, Value inventoryPage)
    {
        var rootDataObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory);

        PipboyArray sortedIdsArray = rootDataObject.GetMember<PipboyArray>(DATA_SORTED_IDS);

        bool skipUpdate = false;
        if (selectedItemIndex >= 0 && selectedItemIndex < sortedIdsArray.Size)
        {
            uint id = (uint)sortedIdsArray.GetElement<PipboyPrimitiveValue<Int64>>(selectedItemIndex).Value;

            var stackObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetPipboyValueByID(id);

            // True when the same node is still selected, for example after a redraw that reports
            // the same row again; the second condition is already guaranteed by the enclosing
            // range check.
            skipUpdate = (id == _lastSelectedItemNodeID && selectedItemIndex >= 0);

            if (stackObject != null)
            {
                // The row index is stored and pushed even when the card refill is skipped, so the
                // tab still remembers its current selection.
                StoredSelectedItemIndex[_currFilterIndex] = selectedItemIndex;
                UpdatePageFilter();

                if (!skipUpdate)
                {
                    PopulateItemcard(stackObject, itemInfoObject);
                    PopulatePaperdollInfo(stackObject, paperdollInfoObject);
                    var hpGainPrimitive = stackObject.GetPrimitiveMember<Double>(DATA_HPGAIN, true);
                    // Falls back to 0.0 when the item has no currenthpgain member.
                    ScaleformDataObject.SetMember(SCALEFORM_HP_GAIN, hpGainPrimitive != null ? (Double)hpGainPrimitive : 0.0);
                    // Recorded only after a successful fill, so a later call for the same node is
                    // skipped.
                    _lastSelectedItemNodeID = id;
                }
            }
        }
        else
        {
            // An out-of-range index, -1 included, clears whichever of the two targets were
            // supplied.
            if(itemInfoObject != null)
            {
                itemInfoObject.ClearElements();
            }
            if (paperdollInfoObject != null)
            {
                paperdollInfoObject.ClearElements();
            }
        }

        // The page callback fires on every call except a skipped repeat selection, including the
        // cleared, out-of-range case.
        if (!skipUpdate)
        {
            inventoryPage.Invoke("onListSelectionChangeCallback");
        }
    }

    /// <summary>
    /// Clears the card and then, when the item has crafting components, fills a component array.
    /// Each item card info line becomes one ItemCardEntry pushed after that.
    /// </summary>
    private void PopulateItemcard(PipboyObject selectedItemDataEntry, Value itemInfoObject)
    {
        itemInfoObject.ClearElements();

        PipboyArray itemComponents = selectedItemDataEntry.GetMember<PipboyArray>(DATA_COMPONENTS, true);
        if (itemComponents != null)
        {
            // If the card already carries a components member, that array is fetched, cleared and
            // refilled. Otherwise a fresh array goes onto a placeholder ItemCardTemp entry at the
            // head of the card.
            Value scaleformComponentArray = CreateArray("Inventory::ItemCardComponentArray");
            bool addComponents = false;
            if(itemInfoObject.GetMember(SCALEFORM_COMPONENTS, ref scaleformComponentArray))
            {
                scaleformComponentArray.ClearElements();
                addComponents = true;
            }
            else
            {
                scaleformComponentArray.Dispose();
                scaleformComponentArray = CreateArray("Inventory::ItemCardComponentArray");
                addComponents = false;
            }

            for (int j = 0; j < itemComponents.Size; j++)
            {
                var compDataEntry = itemComponents.GetElement<PipboyObject>(j);
                using (Value compItem = CreateObject("Inventory::ItemCardComponentEntry"))
                {
                    CopyMemberString(compDataEntry, DATA_TEXT, compItem, SCALEFORM_TEXT);
                    CopyMemberUint(compDataEntry, DATA_COUNT, compItem, SCALEFORM_COUNT, true);
                    // The component's search tag is written into the entry's favorite member.
                    CopyMemberBool(compDataEntry, DATA_TAGGED_FOR_SEARCH, compItem, SCALEFORM_FAVORITE, true);

                    scaleformComponentArray.PushBack(compItem);
                }
            }
            if(addComponents)
            {
                itemInfoObject.SetMember(SCALEFORM_COMPONENTS, scaleformComponentArray); 
            }
            else
            {
                using (Value itemcardTemp = CreateObject("Inventory::ItemCardTemp"))
                {
                    // The placeholder carries a zero difference and empty text and value, and it
                    // is pushed before any real card line.
                    itemcardTemp.SetMember(SCALEFORM_DIFFERENCE, 0.0);
                    itemcardTemp.SetMember(SCALEFORM_TEXT, "");
                    itemcardTemp.SetMember(SCALEFORM_VALUE, "");
                    itemInfoObject.PushBack(itemcardTemp);
                    // The component array is attached to the placeholder after the placeholder has
                    // been pushed onto the card.
                    itemcardTemp.SetMember(SCALEFORM_COMPONENTS, scaleformComponentArray);
                }
            }
            // The local handle to the component array is released once it has been attached.
            scaleformComponentArray.Dispose();
        }

        // Item card info is read as required, so every selectable item is expected to have this
        // array.
        var cardInfo = selectedItemDataEntry.GetMember<PipboyArray>(DATA_ITEM_CARD_INFO);
        for (int j = 0; j < cardInfo.Size; j++)
        {
            var infoEntry = cardInfo.GetElement<PipboyObject>(j);
            using (Value infoItem = CreateObject("Inventory::ItemCardEntry"))
            {
                CopyMemberUint(infoEntry, DATA_DAMAGE_TYPE, infoItem, SCALEFORM_DAMAGE_TYPE, true);
                CopyMemberUint(infoEntry, DATA_PRECISION, infoItem, SCALEFORM_PRECISION, true);
                CopyMemberDouble(infoEntry, DATA_DURATION, infoItem, SCALEFORM_DURATION, true);
                CopyMemberBool(infoEntry, DATA_SHOW_AS_PERCENT, infoItem, SCALEFORM_SHOW_AS_PERCENT, true);
                CopyMemberBool(infoEntry, DATA_SCALE_WITH_DURATION, infoItem, SCALEFORM_SCALE_WITH_DURATION, true);
                CopyMemberBool(infoEntry, DATA_SHOW_AS_DESCRIPTION, infoItem, SCALEFORM_SHOW_AS_DESCRIPTION, true);

                // Difference, rating, the typed value and the text are read without the optional
                // flag, so each card line is expected to carry them.
                CopyMemberDouble(infoEntry, DATA_DIFFERENCE, infoItem, SCALEFORM_DIFFERENCE);
                CopyMemberInt(infoEntry, DATA_DIFF_RATING, infoItem, SCALEFORM_DIFF_RATING);
                CopyMemberCondition(infoEntry, DATA_VALUE_TYPE, DATA_VALUE, SCALEFORM_VALUE, infoItem);
                CopyMemberString(infoEntry, DATA_TEXT, infoItem, SCALEFORM_TEXT);

                itemInfoObject.PushBack(infoItem);
            }
        }
    }

    /// <summary>
    /// Pushes one boolean per paperdoll section. Each is forced to false for power armor items, so
    /// [true, false] for a power armor piece becomes [false, false].
    /// </summary>
    private void PopulatePaperdollInfo(PipboyObject selectedItemDataEntry, Value paperdollInfoObject)
    {
        paperdollInfoObject.ClearElements();

        // An item without paperdoll data leaves the cleared array empty.
        var cardInfo = selectedItemDataEntry.GetMember<PipboyArray>(DATA_PAPERDOLL, true);

        bool isPowerArmorItem = (bool)(selectedItemDataEntry.GetPrimitiveMember<Boolean>(DATA_IS_POWER_ARMOR_ITEM));
        
        if (cardInfo != null)
        {
            for (int j = 0; j < cardInfo.Size; j++)
            {
                PipboyPrimitiveValue<Boolean> infoEntry = cardInfo.GetElement<PipboyPrimitiveValue<Boolean>>(j);
                paperdollInfoObject.PushBack(infoEntry.Value && !isPowerArmorItem);
            }
        }
    }

    /// <summary>
    /// Uses the type member to choose how the value member is copied: 0 as an int, 1 as a string, 2
    /// as a double. Any other type writes nothing, so a valuetype of 2 with value 12.5 sets a
    /// double 12.5.
    /// </summary>
    protected static void CopyMemberCondition(PipboyObject source, string typeName, string sourceMemberName, string scaleformMemberName, Value scaleformValueToModify)
    {
        Int64 valueType = source.GetPrimitiveMember<Int64>(typeName).Value;
        if (valueType >= 0 && valueType <= 2)
        {
            switch (valueType)
            {
                case 0:
                    CopyMemberInt(source, sourceMemberName, scaleformValueToModify, scaleformMemberName);
                    break;
                case 1:
                    CopyMemberString(source, sourceMemberName, scaleformValueToModify, scaleformMemberName);
                    break;
                case 2:
                    CopyMemberDouble(source, sourceMemberName, scaleformValueToModify, scaleformMemberName);
                    break;
            }
        }
    }

    /// <summary>
    /// Resolves the row to its node. Offline, a minigame item fires its selection trigger and stops
    /// there; otherwise a use-item request is sent and an event is logged with the player level and
    /// tab name.
    /// </summary>
    public void SelectItem(int selectedItemIndex)
    {
        var rootDataObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory);
        var version = rootDataObject.GetPrimitiveMember<Int64>(DATA_VERSION);
        PipboyArray sortedIdsArray = rootDataObject.GetMember<PipboyArray>(DATA_SORTED_IDS);

        if (selectedItemIndex >= 0 && selectedItemIndex < sortedIdsArray.Size)
        {
            uint id = (uint)sortedIdsArray.GetElement<PipboyPrimitiveValue<Int64>>(selectedItemIndex).Value;

            var stackObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetPipboyValueByID(id);
            var formID = stackObject.GetPrimitiveMember<Int64>(DATA_FORM_ID, true);

            // In offline mode a minigame item never reaches the network path, and the method
            // returns even when no trigger exists for it.
            if (ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.IsOffline)
            {
                var minigameId = ManagerSingleton<PipboyDataManager>.Instance.Status.GetMinigameIdFromFormId((Int64)formID);
                if (minigameId != null)
                {
                    FlowTrigger trigger = FlowTrigger.GetMinigameSelectionTrigger(minigameId.Value);
                    if(trigger != null)
                    {
                        trigger.Fire();
                    }
                    return;
                }
            }

            // No request or event is sent while the base class reports that requests cannot be
            // sent.
            if(!CanSendNetworkRequest)
            {
                return;
            }

            var stackIDsArray = stackObject.GetMember<PipboyArray>(DATA_STACKIDS);
            var handleID = stackObject.GetPrimitiveMember<Int64>(DATA_HANDLE_ID);
            // Argument order is handle id, first stack id, then version. Only stack id 0 is sent,
            // so the item must have at least one.
            SendNetworkRequest(eRequest.UseItem, null, new object[] { (Int64)handleID, (Int64)(stackIDsArray.GetElement<PipboyPrimitiveValue<Int64>>(0)), (Int64)version });
            ManagerSingleton<SwrveManager>.Instance.SendUseItemEvent(PipboyPlayerInfoMenu.GetPlayerLevel(), TAB_NAMES[_currFilterIndex]);
        }
    }

    /// <summary>
    /// Sends a drop request for the given count with all of the item's stack ids, then logs a drop
    /// event tagged with the current tab name.
    /// </summary>
    public void DropItem(int selectedItemIndex, uint count)
    {
        var rootDataObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory);
        var version = rootDataObject.GetPrimitiveMember<Int64>(DATA_VERSION);
        PipboyArray sortedIdsArray = rootDataObject.GetMember<PipboyArray>(DATA_SORTED_IDS);

        if (selectedItemIndex >= 0 && selectedItemIndex < sortedIdsArray.Size)
        {
            uint id = (uint)sortedIdsArray.GetElement<PipboyPrimitiveValue<Int64>>(selectedItemIndex).Value;

            var stackObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetPipboyValueByID(id);
            var stackIDsArray = stackObject.GetMember<PipboyArray>(DATA_STACKIDS);
            var handleID = stackObject.GetPrimitiveMember<Int64>(DATA_HANDLE_ID);

            // Each stack id is narrowed from Int64 to int for the request list.
            List<int> stackIDList = new List<int> { };
            for (int i = 0; i < stackIDsArray.Size; i++)
            {
                stackIDList.Add((int)stackIDsArray.GetElement<PipboyPrimitiveValue<Int64>>(i).Value);
            }

            // Argument order is handle id, count, version, then the stack id list.
            SendNetworkRequest(eRequest.DropItem, null, new object[] { (Int64)handleID, (int)count, (Int64)version, stackIDList });
            ManagerSingleton<SwrveManager>.Instance.SendDropItemEvent(PipboyPlayerInfoMenu.GetPlayerLevel(), TAB_NAMES[_currFilterIndex]);

        }
    }

    /// <summary>
    /// Looks up a quick-use item through a pair of root keys. Nothing is sent when the flag is
    /// false or the id does not resolve to a node.
    /// </summary>
    private void UseSpecificItem(string itemDataKey, string itemIsValidKey)
    {
        var rootDataObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory);
        bool itemObjectIsValid = (bool)(rootDataObject.GetPrimitiveMember<Boolean>(itemIsValidKey));
        if (itemObjectIsValid)
        {
            // The stored object id is a node id that is resolved the same way as sortedids
            // entries.
            var itemObjectID = (Int64)(rootDataObject.GetPrimitiveMember<Int64>(itemDataKey));
            var pipboyObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetPipboyValueByID((UInt32)itemObjectID);
            var version = rootDataObject.GetPrimitiveMember<Int64>(DATA_VERSION);

            if (pipboyObject != null)
            {
                var stackIDsArray = pipboyObject.GetMember<PipboyArray>(DATA_STACKIDS);
                var handleID = pipboyObject.GetPrimitiveMember<Int64>(DATA_HANDLE_ID);
                // Same argument order as SelectItem: handle id, first stack id, then version.
                SendNetworkRequest(eRequest.UseItem, null, new object[] { (Int64)handleID, (Int64)(stackIDsArray.GetElement<PipboyPrimitiveValue<Int64>>(0)), (Int64)version });
            }
        }
    }

    /// <summary>
    /// Uses the stimpak id and validity keys from the inventory root.
    /// </summary>
    public void UseStimpak()
    {
        UseSpecificItem(DATA_STIMPAK_OBJECT_ID, DATA_STIMPAK_ID_IS_VALID);
    }

    /// <summary>
    /// Uses the radaway id and validity keys from the inventory root.
    /// </summary>
    public void UseRadaway()
    {
        UseSpecificItem(DATA_RADAWAY_OBJECT_ID, DATA_RADAWAY_ID_IS_VALID);
    }

    public void InitHotkeys(int selectedItemIndex, Value hotkeyObject)
    {
    }

    public void HideHotkeys()
    {
    }

    /// <summary>
    /// Toggles a quick-key slot. If the item already occupies quickkeySlot, -2 is sent to clear it;
    /// otherwise the slot number is sent. For example, an item at favorite 4 with slot 4 sends -2,
    /// while slot 5 sends 5.
    /// </summary>
    public void SetQuickkey(int selectedItemIndex, uint quickkeySlot)
    {
        var rootDataObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory);
        var version = rootDataObject.GetPrimitiveMember<Int64>(DATA_VERSION);
        PipboyArray sortedIdsArray = rootDataObject.GetMember<PipboyArray>(DATA_SORTED_IDS);

        if (selectedItemIndex >= 0 && selectedItemIndex < sortedIdsArray.Size)
        {
            uint id = (uint)sortedIdsArray.GetElement<PipboyPrimitiveValue<Int64>>(selectedItemIndex).Value;

            var stackObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetPipboyValueByID(id);
            if (stackObject != null)
            {
                var stackIDsArray = stackObject.GetMember<PipboyArray>(DATA_STACKIDS);
                var handleID = stackObject.GetPrimitiveMember<Int64>(DATA_HANDLE_ID);
                var stackFavoriteValue = stackObject.GetPrimitiveMember<Int64>(DATA_FAVORITE);

                Int32 slotValue = (Int32)quickkeySlot;
                if (stackFavoriteValue != null)
                {
                    // The stored favorite is compared as Int64 against the unsigned slot, so -2 or
                    // any other negative never matches.
                    if ((Int64)stackFavoriteValue == quickkeySlot)
                    {
                        slotValue = (Int32)FAVORITE_NONE_VALUE;
                    }
                }

                List<int> stackIDList = new List<int> { };
                for (int i = 0; i < stackIDsArray.Size; i++)
                {
                    stackIDList.Add((int)stackIDsArray.GetElement<PipboyPrimitiveValue<Int64>>(i).Value);
                }
                
                // Argument order here is handle id, stack id list, slot value, then version.
                SendNetworkRequest(eRequest.SetFavorite, null, new object[] { (Int64)handleID, stackIDList, slotValue, (Int64)version });
                ManagerSingleton<SwrveManager>.Instance.SendSetFavoriteEvent(PipboyPlayerInfoMenu.GetPlayerLevel(), TAB_NAMES[_currFilterIndex]);
            }
        }
    }

    public void SortItemList(Value invPageValue)
    {
        var rootDataObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory);
        PipboyArray sortedIds = rootDataObject.GetMember<PipboyArray>(DATA_SORTED_IDS);
        // 0xFFFFFFFF marks that no selection was captured. In that case the reply only releases
        // the page copy.
        long selectedEntryValueID = 0xFFFFFFFF;
        // The stored row for the current tab is used only when it still lies inside sortedids.
        if (StoredSelectedItemIndex[_currFilterIndex] >= 0 && StoredSelectedItemIndex[_currFilterIndex] < sortedIds.Size)
        {
            uint id = (uint)sortedIds.GetElement<PipboyPrimitiveValue<Int64>>(StoredSelectedItemIndex[_currFilterIndex]).Value;
            var stackObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetPipboyValueByID(id);
            if (stackObject != null)
            {
                // The node id is kept because the row index of that item can change after the
                // sort.
                selectedEntryValueID = stackObject.Id;
            }
        }

        // The selection is captured by node ID before sorting; once the game replies, the callback
        // reads the same sortedids array after reordering and tells the page the new index of that
        // item, stopping at the first match. The page value is lent only for this call, so the
        // reply keeps a copy of its own.
        invPageValue = new Value(invPageValue, "Inventory::SortPage");
        SendNetworkRequest(eRequest.SortInventory, (JsonData _) =>
        {
            // Skips the search when nothing was selected before the sort.
            if (selectedEntryValueID != 0xFFFFFFFF)
            {
                for (int i = 0; i < sortedIds.Size; i++)
                {
                    Int64 entryID = (Int64)sortedIds.GetElement<PipboyPrimitiveValue<Int64>>(i);
                    if (entryID == selectedEntryValueID)
                    {
                        invPageValue.Invoke("onSortcomplete", i);
                        break;
                    }
                }
            }
            // The page copy is released on every reply, after any onSortcomplete call.
            invPageValue.Dispose();
        }, (int)_currFilterIndex);
        // The sort event is logged when the request is sent, not when the reply arrives.
        ManagerSingleton<SwrveManager>.Instance.SendSortInventoryEvent(PipboyPlayerInfoMenu.GetPlayerLevel(), TAB_NAMES[_currFilterIndex]);
    }

    /// <summary>
    /// Sends the component id with the inventory version. No local state changes here; the new tag
    /// reaches the page through UpdateData once the component list is marked dirty.
    /// </summary>
    public void ToggleComponentFavorite(uint componentID)
    {
        var rootDataObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject(PipboyDataManager.eDataGroup.Inventory);
        var version = rootDataObject.GetPrimitiveMember<Int64>(DATA_VERSION);

        SendNetworkRequest(eRequest.ToggleComponentFavorite, null, new object[] {(Int64)componentID, (Int64)version});
        ManagerSingleton<SwrveManager>.Instance.SendTagComponentForSearchEvent(PipboyPlayerInfoMenu.GetPlayerLevel());
    }
}
