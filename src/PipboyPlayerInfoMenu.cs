/*
 * Copies the PlayerInfo data group into the Scaleform data object for the status screen, and lets
 * other code read the player's level without a menu instance. UpdateData fetches the PlayerInfo
 * root object from the data manager singleton and copies every scalar field through the base
 * class's Copy helpers. It then rebuilds the damage table and the two resistance tables, but only
 * when their source arrays are dirty or Stats is forced. The returned mask always holds PlayerInfo
 * and gains Stats when a table is rebuilt, and OnDataChanged in the base class passes that mask to
 * the invalidate callback. Every Scaleform value fetched or created on the way is held in a using
 * block, so each wrapper is released as soon as it has been pushed into its parent.
 */
using System;
using LitJson;

/// <summary>
/// Fills the player status fields (health, AP, weight, caps, level, date and time) and the damage
/// and resistance tables.
/// </summary>
public class PipboyPlayerInfoMenu : PipboyMenuBase
{
    #region data
    /// <summary>
    /// Member names written on the Scaleform data object. TYPE and VALUE are the exception: they
    /// are set on each table entry object, not on the data object.
    /// </summary>
    private const string SCALEFORM_CURRENT_HEALTH               = "CurrHP";
    private const string SCALEFORM_MAX_HEALTH                   = "MaxHP";
    private const string SCALEFORM_INVENTORY_ENCUMBRANCE        = "CurrWeight";
    private const string SCALEFORM_MAX_INVENTORY_ENCUMBRANCE    = "MaxWeight";
    private const string SCALEFORM_GOLD                         = "Caps";
    private const string SCALEFORM_ACTION_POINT                 = "CurrAP";
    private const string SCALEFORM_MAX_ACTION_POINT             = "MaxAP";
    private const string SCALEFORM_LEVEL                        = "XPLevel";
    private const string SCALEFORM_EXPERIENCE_PERCENT           = "XPProgressPct";
    private const string SCALEFORM_PLAYER_NAME                  = "PlayerName";
    private const string SCALEFORM_DATE_MONTH                   = "DateMonth";
    private const string SCALEFORM_DATE_DAY                     = "DateDay";
    private const string SCALEFORM_DATE_YEAR                    = "DateYear";
    private const string SCALEFORM_TIME_HOUR                    = "TimeHour";
    private const string SCALEFORM_TOTAL_DAMAGE                 = "TotalDamages";
    private const string SCALEFORM_TOTAL_RESIST                 = "TotalResists";
    private const string SCALEFORM_SLOT_RESIST                  = "SlotResists";
    private const string SCALEFORM_TYPE                         = "type";
    private const string SCALEFORM_VALUE                        = "value";
    private const string SCALEFORM_CURRENT_HP_GAIN              = "CurrentHPGain";
    private const string SCALEFORM_PERKS_POINT                  = "PerkPoints";

    /// <summary>
    /// Keys read from the PlayerInfo data object, each the lowercase form of the matching Scaleform
    /// name. TYPE and VALUE are keys of each table entry instead of the root object.
    /// </summary>
    private const string DATA_CURRENT_HEALTH                    = "currhp";
    private const string DATA_MAX_HEALTH                        = "maxhp";
    private const string DATA_INVENTORY_ENCUMBRANCE             = "currweight";
    private const string DATA_MAX_INVENTORY_ENCUMBRANCE         = "maxweight";
    private const string DATA_GOLD                              = "caps";
    private const string DATA_ACTION_POINT                      = "currap";
    private const string DATA_MAX_ACTION_POINT                  = "maxap";
    private const string DATA_LEVEL                             = "xplevel";
    private const string DATA_EXPERIENCE_PERCENT                = "xpprogresspct";
    private const string DATA_PLAYER_NAME                       = "playername";
    private const string DATA_DATE_MONTH                        = "datemonth";
    private const string DATA_DATE_DAY                          = "dateday";
    private const string DATA_DATE_YEAR                         = "dateyear";
    private const string DATA_TIME_HOUR                         = "timehour";
    private const string DATA_TOTAL_DAMAGE                      = "totaldamages";
    private const string DATA_TOTAL_RESIST                      = "totalresists";
    private const string DATA_SLOT_RESIST                       = "slotresists";
    private const string DATA_TYPE                              = "type";
    private const string DATA_VALUE                             = "value";
    private const string DATA_CURRENT_HP_GAIN                   = "currenthpgain";
    private const string DATA_PERK_POINT                        = "perkpoints";
    #endregion

    #region base methods
    /// <summary>
    /// The base constructor wraps both Scaleform values, so this menu owns those wrappers and has
    /// to be disposed exactly once.
    /// </summary>
    public PipboyPlayerInfoMenu( Scaleform.Value DataObject, Scaleform.Value MenuObject, Scaleform.Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback )
        : base( DataObject, MenuObject, movie, invalidateCallback )
    {
    }

    /// <summary>
    /// Returns 0 when the level member is absent or when no level has been received yet.
    /// </summary>
    public static long GetPlayerLevel()
    {
        // The PlayerInfo group root is read as a single object. The Perks group, by contrast, is
        // read as an array.
        PipboyObject playerInfoObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject( PipboyDataManager.eDataGroup.PlayerInfo );
        // Passing true for allowMissingMember is what lets a missing level come back as null, so
        // the check below can return 0.
        PipboyPrimitiveValue<long> playerLevel = playerInfoObject.GetPrimitiveMember<long>( DATA_LEVEL, true );

        return playerLevel != null ? playerLevel.Value : 0;      
    }
    #endregion
    
    #region updates
    /// <summary>
    /// PlayerInfo is always reported, because the scalar fields below are copied on every call.
    /// Stats is added only when a table is rebuilt.
    /// </summary>
    public override eUpdateMask UpdateData( eUpdateMask forcedUpdate )
    {
        // Example: if nothing is dirty and nothing is forced, the mask stays PlayerInfo alone. If
        // only the slot resistances changed, the mask becomes PlayerInfo plus Stats.
        eUpdateMask dirtifiedFlags = eUpdateMask.PlayerInfo;
        PipboyObject playerInfoObject = (PipboyObject)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject( PipboyDataManager.eDataGroup.PlayerInfo );

        // These copies use the default allowMissingMember of false, unlike GetPlayerLevel, which
        // tolerates a missing level.
        CopyMemberDouble( playerInfoObject, DATA_CURRENT_HEALTH, ScaleformDataObject, SCALEFORM_CURRENT_HEALTH );
        CopyMemberDouble( playerInfoObject, DATA_MAX_HEALTH, ScaleformDataObject, SCALEFORM_MAX_HEALTH );

        CopyMemberDouble( playerInfoObject, DATA_ACTION_POINT, ScaleformDataObject, SCALEFORM_ACTION_POINT );
        CopyMemberDouble( playerInfoObject, DATA_MAX_ACTION_POINT, ScaleformDataObject, SCALEFORM_MAX_ACTION_POINT );

        CopyMemberDouble( playerInfoObject, DATA_INVENTORY_ENCUMBRANCE, ScaleformDataObject, SCALEFORM_INVENTORY_ENCUMBRANCE );
        CopyMemberDouble( playerInfoObject, DATA_MAX_INVENTORY_ENCUMBRANCE, ScaleformDataObject, SCALEFORM_MAX_INVENTORY_ENCUMBRANCE );

        // Caps go through the int copy, while perk points and date parts go through the uint copy.
        CopyMemberInt( playerInfoObject, DATA_GOLD, ScaleformDataObject, SCALEFORM_GOLD ); 

        CopyMemberUint( playerInfoObject, DATA_PERK_POINT, ScaleformDataObject, SCALEFORM_PERKS_POINT );
        // This is the same key GetPlayerLevel reads as a long. Here it is narrowed to int for the
        // Scaleform side.
        CopyMemberInt( playerInfoObject, DATA_LEVEL, ScaleformDataObject, SCALEFORM_LEVEL );
        CopyMemberDouble( playerInfoObject, DATA_EXPERIENCE_PERCENT, ScaleformDataObject, SCALEFORM_EXPERIENCE_PERCENT );

        CopyMemberUint( playerInfoObject, DATA_DATE_MONTH, ScaleformDataObject, SCALEFORM_DATE_MONTH );
        CopyMemberUint( playerInfoObject, DATA_DATE_DAY, ScaleformDataObject, SCALEFORM_DATE_DAY );
        CopyMemberUint( playerInfoObject, DATA_DATE_YEAR, ScaleformDataObject, SCALEFORM_DATE_YEAR );
        // The hour goes through the double copy, so a fractional value such as 13.5 keeps its
        // fraction.
        CopyMemberDouble( playerInfoObject, DATA_TIME_HOUR, ScaleformDataObject, SCALEFORM_TIME_HOUR );
        CopyMemberDouble( playerInfoObject, DATA_CURRENT_HP_GAIN, ScaleformDataObject, SCALEFORM_CURRENT_HP_GAIN );

        // The array is looked up on every call only so that its dirty flag can be tested. It is
        // not copied unless the check below passes.
        PipboyArray totalDamage = playerInfoObject.GetMember<PipboyArray>( DATA_TOTAL_DAMAGE );
        // The damage table is rebuilt only when its source array is dirty or when Stats is forced.
        // Otherwise the existing Scaleform array is left as it is.
        if( totalDamage.IsDirty || ( forcedUpdate & eUpdateMask.Stats ) != 0 )
        {
            // The wrapper fetched here is released at the end of the block. The entries pushed
            // through it stay in the data object's array.
            using( Scaleform.Value scaleformTotalDamage = ScaleformDataObject.GetMember( SCALEFORM_TOTAL_DAMAGE, "PlayerInfo::DamageArray" ) )
            {
                // The array is cleared first so that entries from a previous, longer list do not
                // remain.
                scaleformTotalDamage.ClearElements();

                for( int i = 0; i < totalDamage.Size; ++i )
                {
                    // Each entry wrapper is disposed right after PushBack, once its content has
                    // been added to the array.
                    using( Scaleform.Value scaleformDamage = CreateObject( "PlayerInfo::DamageEntry" ) )
                    {
                        PipboyObject damageEntry = totalDamage.GetElement<PipboyObject>( i );
                        // Example: a source array of two entries becomes a Scaleform array of two
                        // objects, each with a uint type and a double value.
                        CopyMemberUint( damageEntry, DATA_TYPE, scaleformDamage, SCALEFORM_TYPE );
                        CopyMemberDouble( damageEntry, DATA_VALUE, scaleformDamage, SCALEFORM_VALUE );
                        scaleformTotalDamage.PushBack( scaleformDamage );
                    }
                }
            }

            // Setting Stats here lets the caller know the tables changed, on top of the scalar
            // fields.
            dirtifiedFlags |= eUpdateMask.Stats;
        }

        PipboyArray totalResist = playerInfoObject.GetMember<PipboyArray>( DATA_TOTAL_RESIST );
        PipboyArray slotResist = playerInfoObject.GetMember<PipboyArray>( DATA_SLOT_RESIST );
        // Both resistance tables are cleared and refilled together. Because of this, a change in
        // either source rebuilds both.
        if( totalResist.IsDirty || slotResist.IsDirty || ( forcedUpdate & eUpdateMask.Stats ) != 0 )
        {
            // Both arrays are fetched before either is cleared, so they are emptied and refilled
            // within the same call.
            using( Scaleform.Value scaleformTotalResist = ScaleformDataObject.GetMember( SCALEFORM_TOTAL_RESIST, "PlayerInfo::ResistArray" ) )
            {
                using( Scaleform.Value scaleformSlotResist = ScaleformDataObject.GetMember( SCALEFORM_SLOT_RESIST, "PlayerInfo::SlotArray" ) )
                {
                    scaleformTotalResist.ClearElements();
                    scaleformSlotResist.ClearElements();

                    // Total resistances are copied entry by entry, in the same order as the source
                    // array.
                    for( int i = 0; i < totalResist.Size; ++i )
                    {
                        PipboyObject resistEntry = totalResist.GetElement<PipboyObject>( i );
                        using( Scaleform.Value scaleformResist = CreateObject( "PlayerInfo::ResistEntry" ) )
                        {
                            CopyMemberUint( resistEntry, DATA_TYPE, scaleformResist, SCALEFORM_TYPE );
                            CopyMemberDouble( resistEntry, DATA_VALUE, scaleformResist, SCALEFORM_VALUE );
                            scaleformTotalResist.PushBack( scaleformResist );
                        }                       
                    }

                    // Each slot entry is itself an array of type/value objects. The result is an
                    // array of arrays, in the same order as the source slots.
                    for( int i = 0; i < slotResist.Size; ++i )
                    {
                        // Each element of slotResist is read as an array, not an object, so the
                        // inner loop walks its own entries.
                        PipboyArray resistSlot = slotResist.GetElement<PipboyArray>( i );
                        using( Scaleform.Value scaleformResistSlotArray = CreateArray( "PlayerInfo::ResistSlotArray" ) )
                        {
                            for( int j = 0; j < resistSlot.Size; ++j )
                            {
                                PipboyObject slotEntry = resistSlot.GetElement<PipboyObject>( j );
                                using( Scaleform.Value scaleformResist = CreateObject( "PlayerInfo::ResistSlotEntry" ) )
                                {
                                    CopyMemberUint( slotEntry, DATA_TYPE, scaleformResist, SCALEFORM_TYPE );
                                    CopyMemberDouble( slotEntry, DATA_VALUE, scaleformResist, SCALEFORM_VALUE );
                                    scaleformResistSlotArray.PushBack( scaleformResist );
                                }
                            }
                                
                            // The inner array is pushed even when it is empty. This keeps each
                            // Scaleform position aligned with its source slot; for example, slots
                            // holding 3 and 0 entries become [[e, e, e], []].
                            scaleformSlotResist.PushBack( scaleformResistSlotArray );
                        }
                    }
                }
            }

            // OR-ing the same flag again is harmless, so the result is the same whether one table
            // or both were rebuilt.
            dirtifiedFlags |= eUpdateMask.Stats;
        }

        return dirtifiedFlags;
    }

    /// <summary>
    /// Bridge-only constructor. The base dummy constructor sets nothing, so both Scaleform
    /// properties and the movie handle stay null.
    /// </summary>
    protected internal PipboyPlayerInfoMenu(System.UIntPtr dummy): base(dummy)
    {
    }

    /// <summary>
    /// The instance slot is not read, because GetPlayerLevel is static. The long result is returned
    /// as a new GC handle.
    /// </summary>
    public static unsafe long InvokeGetPlayerLevel(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(PipboyPlayerInfoMenu.GetPlayerLevel());
    }

    /// <summary>
    /// The first args slot is a GC handle to a boxed eUpdateMask. The mask that UpdateData returns
    /// goes back as a new GC handle.
    /// </summary>
    public static unsafe long InvokePlayerInfoUpdateData(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyPlayerInfoMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
    }
    #endregion
}
