/*
 * Rebuilds the Pip-Boy log's general stats list in the Scaleform movie from the Log data group.
 * UpdateData clears the movie's stat type array, then turns each log entry into a type entry
 * holding its name and an array of stats. Each stat is copied only when it is flagged to show at
 * zero or its value is non-zero. InvokeUpdateData is a static bridge that takes GC handles,
 * resolves the menu and mask, calls UpdateData and returns the resulting mask as a handle.
 */
using System;
using UnityEngine;
using Scaleform;

public class PipboyLogMenu : PipboyMenuBase
{
    /// <summary>
    /// Movie-side and data-side keys are kept apart because they can differ, as with "statArray"
    /// here against "statarray" in the data.
    /// </summary>
    private const string SCALEFORM_STAT_TYPE_ARRAY = "GeneralStatsList";
    private const string SCALEFORM_STAT_TYPE_NAME = "text";
    private const string SCALEFORM_STAT_TYPE_STAT_ARRAY = "statArray";
    private const string SCALEFORM_STAT_NAME = "text";
    private const string SCALEFORM_STAT_VALUE = "value";
	
    private const string DATA_STAT_TYPE_NAME = "text";
    private const string DATA_STAT_TYPE_STAT_ARRAY = "statarray";
    private const string DATA_STAT_NAME = "text";
    private const string DATA_STAT_VALUE = "value";
    private const string DATA_STAT_SHOW_IF_ZERO = "showifzero";
	
    public PipboyLogMenu( Value DataObject, Value MenuObject, Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback )
        : base( DataObject, MenuObject, movie, invalidateCallback )
    {
    }

    protected internal PipboyLogMenu( UIntPtr dummy )
        : base( dummy )
    {
    }

    public override eUpdateMask UpdateData( eUpdateMask forcedUpdate )
    {
        // The whole list is cleared and rebuilt on every call, so entries gone from the data
        // vanish from the movie; forcedUpdate is not read.
        using ( var statTypesArray = ScaleformDataObject.GetMember( SCALEFORM_STAT_TYPE_ARRAY, "Log::StatTypeArray" ) )
        {
            statTypesArray.ClearElements();

            // The cast assumes the Log group's root object is an array of entry objects.
            var logData = (PipboyArray)ManagerSingleton<PipboyDataManager>.Instance.GetRootObject( PipboyDataManager.eDataGroup.Log, false );

            for ( int i = 0; i < logData.Size; i++ )
            {
                PipboyObject logEntry = logData.GetElement<PipboyObject>( i );

                using ( var UIStatType = CreateObject( "Log::StatTypeEntry" ) )
                {
                    PipboyArray logStatsArray = logEntry.GetMember<PipboyArray>( DATA_STAT_TYPE_STAT_ARRAY, false );

                    using ( var statArray = CreateArray( "Log::StatArray" ) )
                    {
                        //
                        // Copy stat type info
                        //
                        CopyMemberString( logEntry, DATA_STAT_TYPE_NAME, UIStatType, SCALEFORM_STAT_TYPE_NAME, false );
                        UIStatType.SetMember( SCALEFORM_STAT_TYPE_STAT_ARRAY, statArray );

                        //
                        // Fill in the individual stat entries
                        //
                        for ( int uiStatIndex = 0; uiStatIndex < logStatsArray.Size; uiStatIndex++ )
                        {
                            PipboyObject logStat = logStatsArray.GetElement<PipboyObject>( uiStatIndex );

                            long statValue = logStat.GetPrimitiveMember<long>( DATA_STAT_VALUE, false );
                            bool showIfZero = logStat.GetPrimitiveMember<bool>( DATA_STAT_SHOW_IF_ZERO, false );

                            //
                            // If flagged as need to-show-if-zero OR if its value is non-zero, we add it to the list.
                            //
                            if ( showIfZero || statValue != 0 )
                            {
                                using ( var UIStat = CreateObject( "Log::StatEntry" ) )
                                {
                                    CopyMemberString( logStat, DATA_STAT_NAME, UIStat, SCALEFORM_STAT_NAME, false );							
                                    // Scaleform numbers are doubles, so longs beyond 2^53 lose
                                    // precision here.
                                    UIStat.SetMember( SCALEFORM_STAT_VALUE, (double)statValue );
                                    statArray.PushBack( UIStat );
                                }
                            }
                        }
                    }
                    // A type entry is still pushed when every one of its stats was filtered out,
                    // leaving an empty stat array.
                    statTypesArray.PushBack( UIStatType );
                }
            }
            // The Log mask is returned on every call.
            return eUpdateMask.Log;
        }	
    }

    public static unsafe long InvokeUpdateData( long instance, long* args )
    {
        var menu = (PipboyLogMenu)WinRTBridge.GCHandledObjects.GCHandleToObject( instance );
        // args points to a single handle, which holds the boxed forced-update mask.
        var forcedUpdate = (eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject( *args );
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle( menu.UpdateData( forcedUpdate ) );
    }
}
