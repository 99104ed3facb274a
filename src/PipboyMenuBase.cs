/*
 * Base for menu pages that copy game data into a Scaleform movie and send user actions back over
 * the network. A subclass implements UpdateData to fill ScaleformDataObject, and OnDataChanged
 * runs it and hands the returned update mask to the invalidate callback given at construction.
 * Static helpers copy typed members from Pipboy objects into Scaleform values and build JSON
 * requests queued on the current network channel. The static methods that take an instance handle
 * and an argument pointer turn GC handles and raw argument slots into typed calls on these
 * members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LitJson;

public abstract class PipboyMenuBase : IDisposable
{
    #region data
    /// <summary>
    /// Member of ScaleformDataObject that the CurrentTab property reads and writes.
    /// </summary>
    private const string SCALEFORM_CURRENT_TAB   = "CurrentTab";

    /// <summary>
    /// Keys of the JSON request object that SendNetworkRequest builds.
    /// </summary>
    private const string REQUEST_TYPE_KEY   = "type";
    private const string ARGS_KEY           = "args";
    private const string ID_KEY             = "id";
    
    /// <summary>
    /// ActionScript method on ScaleformMenuObject that TryToSetPage invokes.
    /// </summary>
    private const string TRY_TO_SET_PAGE    = "TryToSetPage";

    /// <summary>
    /// Used by CreateObject and CreateArray; set to null by Dispose, so neither helper can be used
    /// after disposal.
    /// </summary>
    protected Scaleform.Movie _movieHandle;
    /// <summary>
    /// Receives the update mask through InvalidateData, which runs after UpdateData in
    /// OnDataChanged.
    /// </summary>
    private PipboyMenuMovie.InvalidateMethod _invalidateCallback;
    #endregion

    #region base methods
    /// <summary>
    /// Wraps both passed values in new Scaleform.Value instances that this object owns and releases
    /// in Dispose; the label strings only name each wrapper.
    /// </summary>
    public PipboyMenuBase( Scaleform.Value dataObject, Scaleform.Value menuObject, Scaleform.Movie movie, PipboyMenuMovie.InvalidateMethod invalidateCallback )
    {
        ScaleformDataObject = new Scaleform.Value( dataObject, "PipboyMenuBase::ScaleformDataObject" );
        ScaleformMenuObject = new Scaleform.Value( menuObject, "PipboyMenuBase::ScaleformMenuObject" );
        _movieHandle = movie;
        _invalidateCallback = invalidateCallback;
    }

    public Scaleform.Value ScaleformDataObject
    {
        get;
        protected set;
    }

    public Scaleform.Value ScaleformMenuObject
    {
        get;
        protected set;
    }

    /// <summary>
    /// Backed by the Scaleform data object rather than a field, so the tab set from script and from
    /// C# is the same value.
    /// </summary>
    public uint CurrentTab
    {
        get
        {
            // The temporary member wrapper is disposed as soon as the uint has been read.
            using( Scaleform.Value scaleformCurrentTab = ScaleformDataObject.GetMember( SCALEFORM_CURRENT_TAB, "PipboyMenuBase::CurrentTabGet" ) )
            {
                return (uint)scaleformCurrentTab;
            }
        }

        set
        {
            ScaleformDataObject.SetMember( SCALEFORM_CURRENT_TAB, value );
        }
    }

    public bool IsPageOpened
    {
        get;set;
    }

    /// <summary>
    /// True only when a channel exists and it is not offline; SendNetworkRequest does not check
    /// this itself, so callers test it first.
    /// </summary>
    protected bool CanSendNetworkRequest
    {
        get
        {
            NetworkChannelBase currentNetworkChannel = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel;
            return ( currentNetworkChannel != null && !currentNetworkChannel.IsOffline );
        }
    }

    /// <summary>
    /// Disposes both wrappers and clears the references; after this any member that touches
    /// ScaleformDataObject, ScaleformMenuObject or the movie dereferences null.
    /// </summary>
    public virtual void Dispose()
    {
        ScaleformDataObject.Dispose();
        ScaleformDataObject = null;
        ScaleformMenuObject.Dispose();
        ScaleformMenuObject = null;
        _movieHandle = null;
    }

    /// <summary>
    /// Refreshes the whole page with no forced sections, then passes whatever sections UpdateData
    /// reports to the invalidate callback.
    /// </summary>
    public void OnDataChanged( PipboyValue valueChanged )
    {
        eUpdateMask dataUpdatedFlags = UpdateData( eUpdateMask.None );
        InvalidateData( dataUpdatedFlags );
    }
    #endregion
    
    #region data updates

    /// <summary>
    /// Subclasses write their data into ScaleformDataObject and return the sections they touched;
    /// OnDataChanged passes None, and the perks page returns Perks without reading the argument.
    /// </summary>
    public abstract eUpdateMask UpdateData( eUpdateMask forcedUpdate );
  
    /// <summary>
    /// Forwards the mask unchanged to the callback stored by the constructor.
    /// </summary>
    protected void InvalidateData( eUpdateMask updatedData )
    {
        _invalidateCallback( updatedData );
    }

    #endregion

    #region state
    /// <summary>
    /// Default does nothing; subclasses override it for per-frame work.
    /// </summary>
    public virtual void Update()
    {
        return;
    }

    /// <summary>
    /// Default does nothing; subclasses override it for work after the script side has been
    /// invalidated.
    /// </summary>
    public virtual void PostAS3Invalidate()
    {
        return;
    }
    #endregion

    #region data transfer helpers
    /// <summary>
    /// Each CopyMember helper reads one primitive member of the source and writes it to the target
    /// under a possibly different name; when the lookup yields null the target member is left
    /// unchanged.
    /// </summary>
    protected static void CopyMemberBool( PipboyObject source, string sourceMemberName, Scaleform.Value target, string targetMemberName, bool allowMissingMember = false )
    {
        PipboyPrimitiveValue<bool> pipboyValueToCast = source.GetPrimitiveMember<bool>( sourceMemberName, allowMissingMember );
        if( pipboyValueToCast != null )
        {
            target.SetMember( targetMemberName, (bool)pipboyValueToCast );
        }
    }

    /// <summary>
    /// The source holds integers as long, so this narrows to uint before writing.
    /// </summary>
    protected static void CopyMemberUint( PipboyObject source, string sourceMemberName, Scaleform.Value target, string targetMemberName, bool allowMissingMember = false )
    {
        PipboyPrimitiveValue<long> pipboyValueToCast = source.GetPrimitiveMember<long>( sourceMemberName, allowMissingMember );
        if( pipboyValueToCast != null )
        {
            target.SetMember( targetMemberName, (uint)pipboyValueToCast );
        }
    }

    /// <summary>
    /// Same long source as CopyMemberUint, narrowed to int instead.
    /// </summary>
    protected static void CopyMemberInt( PipboyObject source, string sourceMemberName, Scaleform.Value target, string targetMemberName, bool allowMissingMember = false )
    {
        PipboyPrimitiveValue<long> pipboyValueToCast = source.GetPrimitiveMember<long>( sourceMemberName, allowMissingMember );
        if( pipboyValueToCast != null )
        {
            target.SetMember( targetMemberName, (int)pipboyValueToCast );
        }
    }

    protected static void CopyMemberDouble( PipboyObject source, string sourceMemberName, Scaleform.Value target, string targetMemberName, bool allowMissingMember = false )
    {
        PipboyPrimitiveValue<double> pipboyValueToCast = source.GetPrimitiveMember<double>( sourceMemberName, allowMissingMember );
        if( pipboyValueToCast != null )
        {
            target.SetMember( targetMemberName, (double)pipboyValueToCast );
        }
    }

    protected static void CopyMemberString( PipboyObject source, string sourceMemberName, Scaleform.Value target, string targetMemberName, bool allowMissingMember = false )
    {
        PipboyPrimitiveValue<string> pipboyValueToCast = source.GetPrimitiveMember<string>( sourceMemberName, allowMissingMember );
        if( pipboyValueToCast != null )
        {
            target.SetMember( targetMemberName, (string)pipboyValueToCast );
        }
    }

    /// <summary>
    /// Creates a plain ActionScript Object with no constructor arguments; name only labels the
    /// returned wrapper, which the caller must dispose.
    /// </summary>
    protected Scaleform.Value CreateObject( string name )
    {
        return _movieHandle.CreateObject( "Object", name, new object[] {} );
    }

    protected Scaleform.Value CreateArray( string name )
    {
        return _movieHandle.CreateArray( name );
    }

    /// <summary>
    /// Requests go out only if the type is read-only or the UI restriction is FullAccess; otherwise
    /// nothing is queued and the callback is never called. For example UseItem with args 5 and an
    /// int array {1,2} gives type 0, args [5,[1,2]] and the new message id.
    /// </summary>
    protected static void SendNetworkRequest( eRequest requestType, Action<JsonData> onResponseCallback, params object[] args )
    {
        if( requestType.IsReadOnly || ManagerSingleton<PipboyDataManager>.Instance.Status.UIRestriction == eUIRestriction.FullAccess )
        {
            // The same id is written into the JSON and passed to QueueMessage with the callback.
            long messageId = ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.RequestMessageID();

            JsonData requestJsonObject = new JsonData();                
            requestJsonObject[ REQUEST_TYPE_KEY ] = new JsonData( requestType.Id );
            requestJsonObject[ ARGS_KEY ] = new JsonData();
            // Forces the args member to be an array even when no arguments are added.
            requestJsonObject[ ARGS_KEY ].SetJsonType( JsonType.Array );
            requestJsonObject[ ID_KEY ] = new JsonData( messageId );

            for( int i = 0; i < args.Length; ++i )
            {
                // An enumerable argument becomes one nested JSON array of its elements; nesting
                // goes only one level, as the elements are added as they are.
                if( args[ i ] is IEnumerable )
                {
                    JsonData subJsonArray = new JsonData();
                    subJsonArray.SetJsonType( JsonType.Array );
                    requestJsonObject[ ARGS_KEY ].Add( subJsonArray );
                    IEnumerable enumerableArg = args[ i ] as IEnumerable;
                    IEnumerator enumerator = enumerableArg.GetEnumerator();

                    while( enumerator.MoveNext() )
                    {
                        subJsonArray.Add( enumerator.Current );
                    }

                }
                else
                {
                    requestJsonObject[ ARGS_KEY ].Add( args[ i ] );
                }
            }

            // The callback may be null, as in SendClearIdleRequest.
            ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.QueueMessage( requestJsonObject.ToJson(), messageId , onResponseCallback );
        }
    }

    /// <summary>
    /// Passes the page as its ordinal, so Stats is 0 and Radio is 4; the script side decides
    /// whether the switch happens.
    /// </summary>
    protected void TryToSetPage( ePage page )
    {
        ScaleformMenuObject.Invoke( TRY_TO_SET_PAGE, new object[] { (int)page } );
    }
    #endregion

    #region enums
    /// <summary>
    /// Class-based enumeration so each request carries both its wire id and whether it only reads
    /// state; only RequestLocalMapSnapshot and ClearIdle are read-only, which lets them pass the
    /// UIRestriction check in SendNetworkRequest.
    /// </summary>
    protected sealed class eRequest
    {
        private eRequest( int id, bool isReadOnly )
        {
            Id = id;
            IsReadOnly = isReadOnly;
        }
        
        public int Id { get; private set; }

        public bool IsReadOnly { get; private set; }

        public static eRequest UseItem                   = new eRequest( 0, false );
        public static eRequest DropItem                  = new eRequest( 1, false );
        public static eRequest SetFavorite               = new eRequest( 2, false );
        public static eRequest ToggleComponentFavorite   = new eRequest( 3, false );
        public static eRequest SortInventory             = new eRequest( 4, false );
        public static eRequest ToggleQuestActive         = new eRequest( 5, false );
        public static eRequest SetCustomMapMarker        = new eRequest( 6, false );
        public static eRequest RemoveCustomMapMarker     = new eRequest( 7, false );
        public static eRequest CheckFastTravel           = new eRequest( 8, false );
        public static eRequest FastTravel                = new eRequest( 9, false );
        public static eRequest MoveLocapMap              = new eRequest( 10, false );
        public static eRequest ZoomLocalMap              = new eRequest( 11, false );
        public static eRequest ToggleRadioStation        = new eRequest( 12, false );
        public static eRequest RequestLocalMapSnapshot   = new eRequest( 13, true );
        public static eRequest ClearIdle                 = new eRequest( 14, true );

        /// <summary>
        /// The bridge methods here take a GC handle to an eRequest in instance; getters return a
        /// handle to the boxed value, setters read the new value from args and return -1.
        /// </summary>
        public static unsafe long GetRequestId(long instance, long* args)
        {
            return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase.eRequest)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Id);
        }

        public static unsafe long GetRequestIsReadOnly(long instance, long* args)
        {
            return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase.eRequest)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).IsReadOnly);
        }

        public static unsafe long SetRequestId(long instance, long* args)
        {
            ((PipboyMenuBase.eRequest)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Id = *(int*)args;
            return -1;
        }

        public static unsafe long SetRequestIsReadOnly(long instance, long* args)
        {
            ((PipboyMenuBase.eRequest)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).IsReadOnly = *(sbyte*)args != 0;
            return -1;
        }
    }

    /// <summary>
    /// Order matters: TryToSetPage sends the ordinal, so inserting a member shifts every later page
    /// number.
    /// </summary>
    protected enum ePage
    {
        Stats,
        Inventory,
        Data,
        Map,
        Radio
    }
    #endregion

    /// <summary>
    /// ClearIdle is read-only, so this is sent whatever the UI restriction, with no response
    /// callback.
    /// </summary>
    public static void SendClearIdleRequest()
    {
        PipboyMenuBase.SendNetworkRequest( eRequest.ClearIdle, null );
    }

//Marshaling wrappers
    protected internal PipboyMenuBase(System.UIntPtr dummy)
    {
    }

    /// <summary>
    /// Argument slots are 8 bytes apart: slot 0 is a handle to the PipboyObject, slots 1 and 3
    /// point to UTF-16 member names, slot 2 is a handle to the target value, slot 4 holds the flag
    /// byte, where nonzero means true. instance is not read.
    /// </summary>
    public static unsafe long InvokeCopyMemberBool(long instance, long* args)
    {
        CopyMemberBool((PipboyObject)WinRTBridge.GCHandledObjects.GCHandleToObject(*args), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 1)), (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*(long*)((long)args + sizeof(long) * 2)), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 3)), *(sbyte*)((long)args + sizeof(long) * 4) != 0);
        return -1;
    }

    /// <summary>
    /// Same slot layout as InvokeCopyMemberBool.
    /// </summary>
    public static unsafe long InvokeCopyMemberDouble(long instance, long* args)
    {
        CopyMemberDouble((PipboyObject)WinRTBridge.GCHandledObjects.GCHandleToObject(*args), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 1)), (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*(long*)((long)args + sizeof(long) * 2)), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 3)), *(sbyte*)((long)args + sizeof(long) * 4) != 0);
        return -1;
    }

    /// <summary>
    /// Same slot layout as InvokeCopyMemberBool.
    /// </summary>
    public static unsafe long InvokeCopyMemberInt(long instance, long* args)
    {
        CopyMemberInt((PipboyObject)WinRTBridge.GCHandledObjects.GCHandleToObject(*args), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 1)), (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*(long*)((long)args + sizeof(long) * 2)), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 3)), *(sbyte*)((long)args + sizeof(long) * 4) != 0);
        return -1;
    }

    /// <summary>
    /// Same slot layout as InvokeCopyMemberBool.
    /// </summary>
    public static unsafe long InvokeCopyMemberString(long instance, long* args)
    {
        CopyMemberString((PipboyObject)WinRTBridge.GCHandledObjects.GCHandleToObject(*args), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 1)), (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*(long*)((long)args + sizeof(long) * 2)), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 3)), *(sbyte*)((long)args + sizeof(long) * 4) != 0);
        return -1;
    }

    /// <summary>
    /// Same slot layout as InvokeCopyMemberBool.
    /// </summary>
    public static unsafe long InvokeCopyMemberUint(long instance, long* args)
    {
        CopyMemberUint((PipboyObject)WinRTBridge.GCHandledObjects.GCHandleToObject(*args), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 1)), (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*(long*)((long)args + sizeof(long) * 2)), System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)((long)args + sizeof(long) * 3)), *(sbyte*)((long)args + sizeof(long) * 4) != 0);
        return -1;
    }

    /// <summary>
    /// Slot 0 points to the UTF-16 name; the new array is returned as a GC handle.
    /// </summary>
    public static unsafe long InvokeCreateArray(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CreateArray(System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)args)));
    }

    /// <summary>
    /// Slot 0 points to the UTF-16 name; the new object is returned as a GC handle.
    /// </summary>
    public static unsafe long InvokeCreateObject(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CreateObject(System.Runtime.InteropServices.Marshal.PtrToStringUni(*(System.IntPtr*)args)));
    }

    public static unsafe long InvokeDispose(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Dispose();
        return -1;
    }

    /// <summary>
    /// Value-returning bridge methods return a GC handle to the boxed result; methods with no
    /// result return -1.
    /// </summary>
    public static unsafe long GetCanSendNetworkRequest(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CanSendNetworkRequest);
    }

    public static unsafe long GetIsPageOpened(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).IsPageOpened);
    }

    public static unsafe long GetScaleformDataObject(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ScaleformDataObject);
    }

    public static unsafe long GetScaleformMenuObject(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ScaleformMenuObject);
    }

    /// <summary>
    /// Slot 0 is a handle to the boxed eUpdateMask.
    /// </summary>
    public static unsafe long InvokeInvalidateData(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).InvalidateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
        return -1;
    }

    public static unsafe long InvokeOnDataChanged(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnDataChanged((PipboyValue)WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
        return -1;
    }

    public static unsafe long InvokePostAS3Invalidate(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).PostAS3Invalidate();
        return -1;
    }

    public static unsafe long InvokeSendClearIdleRequest(long instance, long* args)
    {
        PipboyMenuBase.SendClearIdleRequest();
        return -1;
    }

    /// <summary>
    /// Slot 0 is a handle to the eRequest, slot 1 a handle to the callback, and slot 2 a
    /// pinned-array handle holding the argument objects.
    /// </summary>
    public static unsafe long InvokeSendNetworkRequest(long instance, long* args)
    {
        PipboyMenuBase.SendNetworkRequest((eRequest)WinRTBridge.GCHandledObjects.GCHandleToObject(*args), (System.Action<LitJson.JsonData>)WinRTBridge.GCHandledObjects.GCHandleToObject(*(long*)((long)args + sizeof(long) * 1)), (object[])WinRTBridge.GCHandledObjects.GCHandleToPinnedArrayObject(*(long*)((long)args + sizeof(long) * 2)));
        return -1;
    }

    /// <summary>
    /// Slot 0 holds one byte; nonzero means true.
    /// </summary>
    public static unsafe long SetIsPageOpened(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).IsPageOpened = *(sbyte*)args != 0;
        return -1;
    }

    public static unsafe long SetScaleformDataObject(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ScaleformDataObject = (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*args);
        return -1;
    }

    public static unsafe long SetScaleformMenuObject(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ScaleformMenuObject = (Scaleform.Value)WinRTBridge.GCHandledObjects.GCHandleToObject(*args);
        return -1;
    }

    /// <summary>
    /// Slot 0 holds the page ordinal as a 32-bit int.
    /// </summary>
    public static unsafe long InvokeTryToSetPage(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).TryToSetPage((PipboyMenuBase.ePage)(*(int*)args));
        return -1;
    }

    public static unsafe long InvokeUpdate(long instance, long* args)
    {
        ((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Update();
        return -1;
    }

    /// <summary>
    /// Slot 0 is a handle to the forced mask; the result mask is returned as a GC handle.
    /// </summary>
    public static unsafe long InvokeUpdateData(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((PipboyMenuBase)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).UpdateData((eUpdateMask)WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
    }
}
