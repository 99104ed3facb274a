/*
 * Rebuilds the Scaleform perk list from the Perks data group each time UpdateData runs. Every
 * chain that is visible and has a rank above zero becomes one entry with its clip, SWF path, rank,
 * maximum rank, name, availability and one description per rank. Returns the Perks mask so the
 * base class invalidates that section.
 */
using LitJson;
using System;

public class PipboyPerksMenu : PipboyMenuBase
{
    #region data
    /// <summary>
    /// Field names on the Scaleform side of each perk entry.
    /// </summary>
    private const string SCALEFORM_PERK_CHAIN_OBJECT   = "PerksList";
    private const string SCALEFORM_PERK_CLIP           = "clipName";
    private const string SCALEFORM_PERK_SWF_FILE       = "SWFFile";
    private const string SCALEFORM_PERK_RANK           = "rank";
    private const string SCALEFORM_PERK_MAX_RANK       = "maxRank";
    private const string SCALEFORM_PERK_TEXT           = "text";
    private const string SCALEFORM_PERK_DESCRIPTIONS_ARRAY = "descriptions";
    private const string SCALEFORM_PERK_AVAILABLE      = "available";

    /// <summary>
    /// Member names on each perk chain in the game data.
    /// </summary>
    private const string DATA_PERK_SWF_FILE            = "swffile";
    private const string DATA_PERK_VISIBILITY          = "listvisible";
    private const string DATA_PERK_RANK                = "rank";
    private const string DATA_PERKS_ARRAY              = "perks";
    private const string DATA_PERK_MAX_RANK            = "maxrank";
    private const string DATA_PERK_CLIP                = "clip";
    private const string DATA_PERK_NAME                = "name";
    private const string DATA_PERK_DESCRIPTION         = "description";
    #endregion
    
    #region base methods
    public PipboyPerksMenu( Scaleform.Value DataObject, Scaleform.Value MenuObject, Scaleform.Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback )
        : base( DataObject, MenuObject, movie, invalidateCallback )
    {
    }
    #endregion

    #region updates
    /// <summary>
    /// Rebuilds the list from scratch, so entries from the previous pass never survive;
    /// forcedUpdate is not read.
    /// </summary>
    public override eUpdateMask UpdateData( eUpdateMask forcedUpdate )
    {
        using( Scaleform.Value scaleformPerkChains = ScaleformDataObject.GetMember( SCALEFORM_PERK_CHAIN_OBJECT, "Perks::PerkChainArray" ) )
        {
            // Cleared first because the loop only appends.
            scaleformPerkChains.ClearElements();

            // The Perks root is expected to be an array of chain objects; the cast fails if it is
            // not.
            PipboyArray perkChains = (PipboyArray)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject( PipboyDataManager.eDataGroup.Perks );

            for( int i = 0; i < perkChains.Size; ++i )
            {
                PipboyObject perkChain = perkChains.GetElement<PipboyObject>( i );

                bool isVisible = perkChain.GetPrimitiveMember<bool>( DATA_PERK_VISIBILITY ).Value;
                long rank = perkChain.GetPrimitiveMember<long>( DATA_PERK_RANK ).Value;

                // Hidden chains and chains with rank 0 are left out, so list indices do not match
                // data indices.
                if( isVisible && rank > 0 )
                {
                    using( Scaleform.Value scaleformPerk = CreateObject( "Perks::PerkEntry" ) )
                    {
                        PipboyArray perks = perkChain.GetMember<PipboyArray>( DATA_PERKS_ARRAY );
                        long maxRank = perkChain.GetPrimitiveMember<long>( DATA_PERK_MAX_RANK ).Value;

                        // The clip id is stored as a long in the data and narrowed to uint by the
                        // helper.
                        CopyMemberUint( perkChain, DATA_PERK_CLIP, scaleformPerk, SCALEFORM_PERK_CLIP );
                        // Backslashes become forward slashes, so Interface\Perks\A.swf is sent as
                        // Interface/Perks/A.swf.
                        scaleformPerk.SetMember( SCALEFORM_PERK_SWF_FILE, perkChain.GetPrimitiveMember<string>( DATA_PERK_SWF_FILE ).Value.Replace( '\\', '/' ) );
                        scaleformPerk.SetMember( SCALEFORM_PERK_RANK, (double)rank );
                        scaleformPerk.SetMember( SCALEFORM_PERK_MAX_RANK, (double)maxRank );
                        CopyMemberString( perkChain, DATA_PERK_NAME, scaleformPerk, SCALEFORM_PERK_TEXT );
                        // With rank 2 and maxRank 3 this is true; at rank 3 of 3 it is false.
                        scaleformPerk.SetMember( SCALEFORM_PERK_AVAILABLE, rank < maxRank );

                        using( Scaleform.Value scaleformDescriptionArray = CreateArray( "Perks::DescriptionArray" ) )
                        {
                            // One description per rank up to maxRank, so the chain's perks array
                            // needs at least maxRank elements; maxRank 3 reads indices 0, 1 and 2.
                            for( long iPerk = 0; iPerk < maxRank; ++iPerk )
                            {
                                PipboyObject perk = perks.GetElement<PipboyObject>( (int)iPerk );
                                scaleformDescriptionArray.PushBack( (string)perk.GetPrimitiveMember<string>( DATA_PERK_DESCRIPTION ) );
                            }

                            scaleformPerk.SetMember( SCALEFORM_PERK_DESCRIPTIONS_ARRAY, scaleformDescriptionArray );
                        }

                        // Each using block disposes its local wrapper after it has been attached
                        // to its parent.
                        scaleformPerkChains.PushBack( scaleformPerk );
                    }
                }
            }
        }
        // Returned on every call, even if no entry qualified.
        return eUpdateMask.Perks;
    }

    protected internal PipboyPerksMenu(System.UIntPtr dummy): base(dummy)
    {
    }

    /// <summary>
    /// Slot 0 is a handle to the forced mask; the result mask is returned as a GC handle.
    /// </summary>
    public static unsafe long InvokePerksUpdateData(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyPerksMenu)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
    }
    #endregion
}
