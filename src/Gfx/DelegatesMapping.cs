/*
 * Wires the Scaleform wrapper classes to native entry points by handing each one a delegate, then
 * flags the manager as ready. SetDelegates registers camera, manager, movie-definition, movie,
 * render-texture and value delegates and starts the native render callback. Only after all of that
 * does it set the initialized flag. Many delegates point straight at SFExports; the rest go
 * through Bridge, which converts IntPtr and signed ids to the Int64 and UInt64 forms the exports
 * take. Bridge methods that pass Scaleform values or display structures borrow a flat wrapper from
 * a lock-guarded pool, copy the managed fields in, call the export, copy any out result back, and
 * return the wrapper.
 */
using System;
using System.Collections.Generic;
using Scaleform;

using GFxUnity3D;

namespace Gfx
{
    /// <summary>
    /// Holds no instance state. Every registration is passed to a static setter on a wrapper class,
    /// and the pools live in the nested Bridge class.
    /// </summary>
    public static class DelegatesMapping
    {
        /// <summary>
        /// Method is design to set native delegates after 
        /// movies has been initialized and loaded
        /// </summary>
        public static void SetDelegates()
        {
            //Camera
            SetCameraDelegates();

            //Manager
            SetManagerDelegates();

            //Movie Def
            SetMovieDefDelegates();

            //Movie
            SetMovieDelegates();

            //RTT
            SetRTTDelegates();

            //Value
            SetValueDelegates();

            //Rendering Callbacks
            SetRenderingCallbacks();

            // Runs last, so the initialized flag is raised only after every delegate group above
            // has been registered and the render callback export has been called.
            OnDelegatesComplete();
        }

        private static void OnDelegatesComplete()
        {
            // Passes true only; nothing in this class clears the flag.
            SFManager.SetSFDelegatesInitialized(true);
        }

        #region Value Delegates

        /// <summary>
        /// Every Value delegate routes through Bridge.Value, because each call that carries a
        /// Scaleform.Value must be repacked into a pooled flat wrapper before it reaches the
        /// export.
        /// </summary>
        static void SetValueDelegates()
        {
            // The three Allocate entries need no wrapper: their Bridge methods only reinterpret
            // the movie id as UInt64 and turn the returned Int64 into an IntPtr.
            Scaleform.Value.SetSF_AllocateBoolean(Bridge.Value.SF_AllocateBoolean);
            Scaleform.Value.SetSF_AllocateDouble(Bridge.Value.SF_AllocateDouble);
            Scaleform.Value.SetSF_AllocateString(Bridge.Value.SF_AllocateString);
            Scaleform.Value.SetSF_AttachMovie(Bridge.Value.SF_AttachMovie);
            Scaleform.Value.SetSF_ClearElements(Bridge.Value.SF_ClearElements);
            Scaleform.Value.SetSF_CreateEmptyMovieClip(Bridge.Value.SF_CreateEmptyMovieClip);
            Scaleform.Value.SetSF_CreateNewValue(Bridge.Value.SF_CreateNewValue);
            // The ref-count entry passes the raw value pointer widened to Int64, with no pooled
            // wrapper involved.
            Scaleform.Value.SetSF_DecrementValRefCount(Bridge.Value.SF_DecrementValRefCount);
            Scaleform.Value.SetSF_Equals(Bridge.Value.SF_Equals);
            Scaleform.Value.SetSF_GetArraySize(Bridge.Value.SF_GetArraySize);
            Scaleform.Value.SetSF_GetBool(Bridge.Value.SF_GetBool);
            Scaleform.Value.SetSF_GetColorTransform(Bridge.Value.SF_GetColorTransform);
            Scaleform.Value.SetSF_GetDisplayInfo(Bridge.Value.SF_GetDisplayInfo);
            Scaleform.Value.SetSF_GetDisplayMatrix(Bridge.Value.SF_GetDisplayMatrix);
            Scaleform.Value.SetSF_GetElement(Bridge.Value.SF_GetElement);
            Scaleform.Value.SetSF_GetInt(Bridge.Value.SF_GetInt);
            Scaleform.Value.SetSF_GetMember(Bridge.Value.SF_GetMember);
            Scaleform.Value.SetSF_GetNumber(Bridge.Value.SF_GetNumber);
            Scaleform.Value.SetSF_GetObject(Bridge.Value.SF_GetObject);
            Scaleform.Value.SetSF_GetString(Bridge.Value.SF_GetString);
            Scaleform.Value.SetSF_GetText(Bridge.Value.SF_GetText);
            Scaleform.Value.SetSF_GetUInt(Bridge.Value.SF_GetUInt);
            Scaleform.Value.SetSF_GotoAndPlay(Bridge.Value.SF_GotoAndPlay);
            Scaleform.Value.SetSF_GotoAndPlayFrame(Bridge.Value.SF_GotoAndPlayFrame);
            Scaleform.Value.SetSF_GotoAndStop(Bridge.Value.SF_GotoAndStop);
            Scaleform.Value.SetSF_GotoAndStopFrame(Bridge.Value.SF_GotoAndStopFrame);
            Scaleform.Value.SetSF_Invoke2(Bridge.Value.SF_Invoke2);
            Scaleform.Value.SetSF_PopBack(Bridge.Value.SF_PopBack);
            Scaleform.Value.SetSF_PushBack(Bridge.Value.SF_PushBack);
            Scaleform.Value.SetSF_RemoveElement(Bridge.Value.SF_RemoveElement);
            Scaleform.Value.SetSF_SetArraySize(Bridge.Value.SF_SetArraySize);
            Scaleform.Value.SetSF_SetBool(Bridge.Value.SF_SetBool);
            Scaleform.Value.SetSF_SetColorTransform(Bridge.Value.SF_SetColorTransform);
            Scaleform.Value.SetSF_SetDisplayInfo(Bridge.Value.SF_SetDisplayInfo);
            Scaleform.Value.SetSF_SetDisplayMatrix(Bridge.Value.SF_SetDisplayMatrix);
            Scaleform.Value.SetSF_SetElement(Bridge.Value.SF_SetElement);
            Scaleform.Value.SetSF_SetInt(Bridge.Value.SF_SetInt);
            Scaleform.Value.SetSF_SetMember(Bridge.Value.SF_SetMember);
            Scaleform.Value.SetSF_SetNumber(Bridge.Value.SF_SetNumber);
            Scaleform.Value.SetSF_SetText(Bridge.Value.SF_SetText);
            Scaleform.Value.SetSF_SetString(Bridge.Value.SF_SetString);
            Scaleform.Value.SetSF_SetUInt(Bridge.Value.SF_SetUInt);
        }

        #endregion

        #region RTT Delegates

        /// <summary>
        /// Both render-texture delegates bind directly to SFExports, since those export signatures
        /// already fit the SFRTT setters without conversion.
        /// </summary>
        static void SetRTTDelegates()
        {
            SFRTT.SetSF_WasDeviceReset(SFExports.SF_WasDeviceReset);
            SFRTT.SetSF_ClearDeviceReset(SFExports.SF_ClearDeviceReset);
        }

        #endregion

        #region Movie Delegates
        /// <summary>
        /// Sets delegates for a Movie class
        /// </summary>
        static void SetMovieDelegates()
        {
            // All Movie delegates go through Bridge.Movie. There, Int64 ids are reinterpreted as
            // UInt64 and IntPtr arguments are widened to Int64 before each export call.
            Scaleform.Movie.SetSF_Advance(Gfx.DelegatesMapping.Bridge.Movie.SF_Advance);
            Scaleform.Movie.SetSF_ApplyRenderTexture(Gfx.DelegatesMapping.Bridge.Movie.SF_ApplyRenderTexture);
            Scaleform.Movie.SetSF_GetAVMVersion(Gfx.DelegatesMapping.Bridge.Movie.SF_GetAVMVersion);
            Scaleform.Movie.SetSF_CreateArray(Gfx.DelegatesMapping.Bridge.Movie.SF_CreateArray);
            Scaleform.Movie.SetSF_CreateMovie(Gfx.DelegatesMapping.Bridge.Movie.SF_CreateMovie);
            Scaleform.Movie.SetSF_CreateMovieInstance(Gfx.DelegatesMapping.Bridge.Movie.SF_CreateMovieInstance);
            Scaleform.Movie.SetSF_CreateObject(Gfx.DelegatesMapping.Bridge.Movie.SF_CreateObject);
            Scaleform.Movie.SetSF_DoHitTest(Gfx.DelegatesMapping.Bridge.Movie.SF_DoHitTest);
            Scaleform.Movie.SetSF_GetFrameRate(Gfx.DelegatesMapping.Bridge.Movie.SF_GetFrameRate);
            Scaleform.Movie.SetSF_GetVariable(Gfx.DelegatesMapping.Bridge.Movie.SF_GetVariable);
            Scaleform.Movie.SetSF_GetViewport(Gfx.DelegatesMapping.Bridge.Movie.SF_GetViewport);
            Scaleform.Movie.SetSF_HandleCharEvent(Gfx.DelegatesMapping.Bridge.Movie.SF_HandleCharEvent);
            Scaleform.Movie.SetSF_HandleKeyEvent(Gfx.DelegatesMapping.Bridge.Movie.SF_HandleKeyEvent);
            Scaleform.Movie.SetSF_HandleMouseEvent(Gfx.DelegatesMapping.Bridge.Movie.SF_HandleMouseEvent);
            Scaleform.Movie.SetSF_HandleTouchEvent(Gfx.DelegatesMapping.Bridge.Movie.SF_HandleTouchEvent);
            Scaleform.Movie.SetSF_Invoke3(Gfx.DelegatesMapping.Bridge.Movie.SF_Invoke3);
            Scaleform.Movie.SetSF_IsPaused(Gfx.DelegatesMapping.Bridge.Movie.SF_IsPaused);
            Scaleform.Movie.SetSF_NotifyNativeManager(Gfx.DelegatesMapping.Bridge.Movie.SF_NotifyNativeManager);
            Scaleform.Movie.SetSF_SetBackgroundAlpha(Gfx.DelegatesMapping.Bridge.Movie.SF_SetBackgroundAlpha);
            Scaleform.Movie.SetSF_SetDepth(Gfx.DelegatesMapping.Bridge.Movie.SF_SetDepth);
            Scaleform.Movie.SetSF_SetFocus(Gfx.DelegatesMapping.Bridge.Movie.SF_SetFocus);
            Scaleform.Movie.SetSF_SetPaused(Gfx.DelegatesMapping.Bridge.Movie.SF_SetPaused);
            Scaleform.Movie.SetSF_SetVariable(Gfx.DelegatesMapping.Bridge.Movie.SF_SetVariable);
            Scaleform.Movie.SetSF_SetViewport(Gfx.DelegatesMapping.Bridge.Movie.SF_SetViewport);
            Scaleform.Movie.SetSF_GetMovieDef(Gfx.DelegatesMapping.Bridge.Movie.SF_GetMovieDef);
        }
        #endregion

        #region MovieDef Delegates
        /// <summary>
        /// Sets delegates for a MovieDef class
        /// </summary>
        static void SetMovieDefDelegates()
        {
            // MovieDef delegates receive the definition pointer as IntPtr. Bridge.MovieDef widens
            // it to Int64 and, for GetFileURL, turns the returned Int64 back into an IntPtr.
            Scaleform.MovieDef.SetSF_GetFrameCount(Gfx.DelegatesMapping.Bridge.MovieDef.SF_GetFrameCount);
            Scaleform.MovieDef.SetSF_GetFrameRate2(Gfx.DelegatesMapping.Bridge.MovieDef.SF_GetFrameRate2);
            Scaleform.MovieDef.SetSF_GetFileURL(Gfx.DelegatesMapping.Bridge.MovieDef.SF_GetFileURL);
            Scaleform.MovieDef.SetSF_GetMovieHeight(Gfx.DelegatesMapping.Bridge.MovieDef.SF_GetMovieHeight);
            Scaleform.MovieDef.SetSF_GetMovieWidth(Gfx.DelegatesMapping.Bridge.MovieDef.SF_GetMovieWidth);
            Scaleform.MovieDef.SetSF_GetVersion(Gfx.DelegatesMapping.Bridge.MovieDef.SF_GetVersion);    
        }
        #endregion

        #region Camera Delegates
        /// <summary>
        /// Sets delegates for a Camera class
        /// </summary>
        static void SetCameraDelegates()
        {
            // Camera delegates bind directly to SFExports, so no pool or conversion sits between
            // the setter and the export.
            SFCamera.SetSF_SetKey(SFExports.SF_SetKey);
            SFCamera.SetSF_SetTextureCount(SFExports.SF_SetTextureCount);
            SFCamera.SetSF_Uninit(SFExports.SF_Uninit);
        }
        #endregion

        #region Manager Delegates
        /// <summary>
        /// Sets delegates for a Manager class
        /// </summary>
        static void SetManagerDelegates()
        {
            // Entries bound directly to SFExports already match the SFManager delegate shapes. The
            // ones routed through Bridge.Manager need a pointer widened, an id reinterpreted, or a
            // Boolean return added around an export that is called as a statement.
            SFManager.SetSF_ApplyLanguage(SFExports.SF_ApplyLanguage);
            SFManager.SetSF_ClearCommandBuffer(SFExports.SF_ClearCommandBuffer);
            SFManager.SetSF_Destroy(SFExports.SF_Destroy);
            SFManager.SetSF_DestroyManager(SFExports.SF_DestroyManager);
            SFManager.SetSF_DestroyMovie(Gfx.DelegatesMapping.Bridge.Manager.SF_DestroyMovie);
            SFManager.SetSF_Display(Gfx.DelegatesMapping.Bridge.Manager.SF_Display);
            SFManager.SetSF_Init(Gfx.DelegatesMapping.Bridge.Manager.SF_Init);
            SFManager.SetSF_LoadFontConfig(Gfx.DelegatesMapping.Bridge.Manager.SF_LoadFontConfig); 
            SFManager.SetSF_ProcessMarkedForDeleteMovies(Gfx.DelegatesMapping.Bridge.Manager.SF_ProcessMarkedForDeleteMovies);
            SFManager.SetSF_SetDefaultFontLibName(SFExports.SF_SetDefaultFontLibName);
            SFManager.SetSF_SetNewViewport(SFExports.SF_SetNewViewport);
            SFManager.SetSF_SetSharedData(Gfx.DelegatesMapping.Bridge.Manager.SF_SetSharedData);

            // The texture and graphics-device entries all pass through Bridge.Manager so that
            // IntPtr device pointers reach the exports as Int64.
            SFManager.SetSF_ReplaceTexture(Gfx.DelegatesMapping.Bridge.Manager.SF_ReplaceTexture);
            SFManager.SetSF_UnityRenderEvent(Gfx.DelegatesMapping.Bridge.Manager.SF_UnityRenderEvent);      
            SFManager.SetSF_UnitySetGraphicsDevice(Gfx.DelegatesMapping.Bridge.Manager.SF_UnitySetGraphicsDevice);
            SFManager.SetSF_UnitySetGraphicsDeviceFromTexPtr(Gfx.DelegatesMapping.Bridge.Manager.SF_UnitySetGraphicsDeviceFromTexPtr);
            SFManager.SetSF_GetDevicePtrFromTex(Gfx.DelegatesMapping.Bridge.Manager.SF_GetDevicePtrFromTex);
        }
        #endregion

        #region Rendering Callbacks
        static void SetRenderingCallbacks()
        {
            // Unlike the other groups, this stores no delegate: it calls the render-callback
            // export directly, and it runs before OnDelegatesComplete raises the flag.
            SFExports.SF_InitRenderCallback();
        }
        #endregion

        /// <summary>
        /// Adapters whose signatures match the wrapper classes' delegate types while calling
        /// SFExports with fixed-width integers and flat wrapper arguments. The static pools below
        /// are shared state used by every adapter in Movie and Value.
        /// </summary>
        public static class Bridge
        {

           #region WP8 Dynamic Object Allocation Pools
           /// <summary>
           /// Object Pool is designed to solve problem with constant
           /// native types allocation/deallocation introduced by calls from 
           /// C# code to native SF code.
           /// According documentation Unity for WP8 doesn't support marshalling
           /// for _cdecl calls from managed to native code
           /// @link http://docs.unity3d.com/Documentation/ScriptReference/DllImportAttribute.html
           /// * WP8 - When using the _cdecl calling convention with method signatures containing struct marshaling, 
           /// it is necessary for the managed and unmanaged structures to be of the exact same size. 
           /// In certain cases this might require additional field declarations with unused variables. <- From documentation
           /// So in order to avoid memory corruption and random crashes we need to
           /// pre-allocate objects for every call to native code.
           /// </summary>
           public sealed class ObjPool<T> where T : new()
            {
                /// <summary>
                /// A single lock object guards every queue operation, so adapters called from
                /// different threads never dequeue the same entry or corrupt the queue.
                /// </summary>
                private readonly object _threadLocker  = new object();
                /// <summary>
                /// Holds idle instances in first-in, first-out order. It is never trimmed, so it
                /// keeps every item that has been Put and not yet taken.
                /// </summary>
                private readonly Queue<T> _objQueue = new Queue<T>();

                /// <summary>
                /// An empty pool is valid; the first Get then builds a fresh instance.
                /// </summary>
                public ObjPool()
                {
                }

                /// <summary>
                /// Preloads count instances. A count of zero or less leaves the queue empty,
                /// because the loop body never runs.
                /// </summary>
                public ObjPool(int count)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        // For a value type, default(T) is non-null, so the zeroed default is
                        // stored. For a reference type, default(T) is null, so new T() is called.
                        // Either way each slot gets a usable instance.
                        T obj = (default(T) != null) ? default(T) : new T();
                        Put(obj);
                    }
                }

                /// <summary>
                /// Returns a queued instance when one exists, otherwise creates one with the same
                /// default(T)/new T() rule as the constructor. Get therefore never blocks, and it
                /// returns null only if null was Put.
                /// </summary>
                public T Get()
                {
                    // The count check and the dequeue happen under one lock, so another thread
                    // cannot empty the queue between them.
                    lock(_threadLocker)
                        return (_objQueue.Count > 0) ? _objQueue.Dequeue() : ((default(T) != null) ? default(T) : new T());
                }

                /// <summary>
                /// Items are not reset here; callers overwrite the relevant fields through the
                /// Common copy helpers right after the next Get. When T is a value type, the queue
                /// stores a copy of obj, so later changes to the caller's variable do not reach the
                /// pooled entry.
                /// </summary>
                public void Put(T obj)
                {
                    lock(_threadLocker)
                        _objQueue.Enqueue(obj);
                }
            }
            /// <summary>
            /// Starts with two value wrappers because the adapters that need the most, such as
            /// SF_AttachMovie or SF_Equals, hold two at once. Concurrent or nested callers beyond
            /// that trigger fresh allocations, which are then kept by Put.
            /// </summary>
            static ObjPool<SFValueManagedWP8>       _valueWP8Pool        = new ObjPool<SFValueManagedWP8>(2);
            /// <summary>
            /// The viewport, color-transform, display-info and display-matrix pools start with one
            /// item each. That matches the single wrapper of each kind that any one adapter takes.
            /// </summary>
            static ObjPool<SFViewPortWP8>           _viewportWP8Pool     = new ObjPool<SFViewPortWP8>(1);
            static ObjPool<SFCxFormWP8>             _cxformWP8Pool       = new ObjPool<SFCxFormWP8>(1);
            static ObjPool<SFDisplayInfoWP8>        _displayInfoWP8Pool  = new ObjPool<SFDisplayInfoWP8>(1);
            static ObjPool<SFDisplayMatrixWP8>      _displayMatrixWP8Pool= new ObjPool<SFDisplayMatrixWP8>(1);
            #endregion

            #region Common
            /// <summary>
            /// Field-by-field converters between the managed wrapper objects and the flat pooled
            /// types, with pointers carried as Int64 and ids switched between signed and unsigned.
            /// The ...WP8 helpers run before an export call; the reverse helpers run after a call
            /// that fills an out wrapper.
            /// </summary>
            public static class Common
            {
                /// <summary>
                /// Copies only the data pointer, the movie id and the type tag, which are the three
                /// fields the flat form carries for a value.
                /// </summary>
                public static void CopyToValueWP8(Scaleform.Value copyFrom, ref SFValueManagedWP8 copyTo)
                {
                    // Casting IntPtr to Int64 widens in a 32-bit process and is exact in a 64-bit
                    // one.
                    copyTo.DataPtr = (Int64)copyFrom.GetInternalData();
                    // The id is cast to UInt64 here, and CopyToValue casts it back to Int64. For
                    // an Int64 id under unchecked conversion the bit pattern is kept: -1 becomes
                    // 18446744073709551615 and then -1 again.
                    copyTo.movieId = (UInt64)copyFrom.GetMovieId();
                    copyTo.type    = (Int32)copyFrom.GetValueType();
                }

                /// <summary>
                /// Writes the flat fields back onto an existing managed value, so the caller's
                /// object is updated in place rather than replaced.
                /// </summary>
                public static void CopyToValue(ref SFValueManagedWP8 copyFrom, Scaleform.Value copyTo)
                {
                    // Converting Int64 to IntPtr throws OverflowException in a 32-bit process when
                    // the value does not fit in 32 bits.
                    copyTo.SetInternalData((IntPtr)copyFrom.DataPtr);
                    copyTo.SetMovieId((Int64)copyFrom.movieId);
                    // The stored integer is cast straight to the ValueType enum. A number with no
                    // named member is kept as is, because enum casts do not validate.
                    copyTo.SetValueType((Scaleform.Value.ValueType)copyFrom.type);
                }

                /// <summary>
                /// Transfers only the origin and size fields named below, in the flat-to-managed
                /// direction.
                /// </summary>
                public static void CopyToSFViewport(ref SFViewPortWP8 copyFrom, SFViewport copyTo)
                {
                    copyTo.Height      = copyFrom.Height; 
                    copyTo.OX          = copyFrom.OX;     
                    copyTo.OY          = copyFrom.OY;     
                    copyTo.Width       = copyFrom.Width;  
                }

                public static void CopyToSFViewportWP8(SFViewport copyFrom, ref SFViewPortWP8 copyTo)
                {
                    copyTo.Height = copyFrom.Height;
                    copyTo.OX     = copyFrom.OX;
                    copyTo.OY     = copyFrom.OY;
                    copyTo.Width  = copyFrom.Width;
                }

                /// <summary>
                /// A color transform crosses as a single pointer, so only that address is
                /// converted; the values it points at are not copied.
                /// </summary>
                public static void CopyToSFColorTransform(ref SFCxFormWP8 copyFrom, SFCxForm copyTo)
                {
                    copyTo.M = (IntPtr)copyFrom.ColorTransform;
                }
                public static void CopyToSFColorTransformWP8(SFCxForm copyFrom, ref SFCxFormWP8 copyTo)
                {
                    copyTo.ColorTransform = (Int64)copyFrom.M;
                }

                /// <summary>
                /// Inverse of CopyToSFDisplayInfoWP8, except that Sentinel is not copied back, so
                /// the managed object keeps whatever sentinel it already held.
                /// </summary>
                public static void CopyToSFDisplayInfo(ref SFDisplayInfoWP8 copyFrom, SFDisplayInfo copyTo)
                {                        
                    copyTo.Alpha            = copyFrom.Alpha;
                    // The flat form stores the anti-alias mode unsigned. Going through Int32
                    // reinterprets it, and the result is then cast to the enum.
                    copyTo.EdgeAAmode       = (EdgeAAMode)(Int32)copyFrom.EdgeAAMode;
                    copyTo.FOV              = copyFrom.FOV;
                    // The 3D matrix pointers travel as Int64 and are turned back into IntPtr,
                    // under the same 32-bit overflow rule as CopyToValue.
                    copyTo.ProjectionMatrix3DPtr  = (IntPtr)copyFrom.pProjectionMatrix3D;
                    copyTo.Rotation         = copyFrom.Rotation;
                    copyTo.SizeOfStructure  = copyFrom.SizeOfStructure;
                    copyTo.ViewMatrix3DPtr        = (IntPtr)copyFrom.pViewMatrix3D;
                    copyTo.Visible          = copyFrom.Visible;
                    copyTo.X                = copyFrom.X;
                    copyTo.XRotation        = copyFrom.XRotation;
                    copyTo.XScale           = copyFrom.XScale;
                    copyTo.Y                = copyFrom.Y;
                    copyTo.YRotation        = copyFrom.YRotation;
                    copyTo.YScale           = copyFrom.YScale;
                    copyTo.Z                = copyFrom.Z;
                    copyTo.ZScale           = copyFrom.ZScale;
                }

                /// <summary>
                /// Runs before each display-info export call and fills every field the flat form
                /// carries, including the sentinel from GetSentinel.
                /// </summary>
                public static void CopyToSFDisplayInfoWP8(SFDisplayInfo copyFrom, ref SFDisplayInfoWP8 copyTo)
                {
                    copyTo.Alpha            = copyFrom.Alpha;
                    copyTo.EdgeAAMode       = (UInt32)(Int32)copyFrom.EdgeAAmode;
                    copyTo.FOV              = copyFrom.FOV;
                    copyTo.pProjectionMatrix3D = (Int64)copyFrom.ProjectionMatrix3DPtr;
                    copyTo.Rotation         = copyFrom.Rotation;
                    copyTo.SizeOfStructure  = copyFrom.SizeOfStructure;
                    copyTo.pViewMatrix3D    = (Int64)copyFrom.ViewMatrix3DPtr;
                    copyTo.Visible          = copyFrom.Visible;
                    copyTo.X                = copyFrom.X;
                    copyTo.XRotation        = copyFrom.XRotation;
                    copyTo.XScale           = copyFrom.XScale;
                    copyTo.Y                = copyFrom.Y;
                    copyTo.YRotation        = copyFrom.YRotation;
                    copyTo.YScale           = copyFrom.YScale;
                    copyTo.Z                = copyFrom.Z;
                    copyTo.ZScale           = copyFrom.ZScale;
                    copyTo.Sentinel         = copyFrom.GetSentinel();
                }
                /// <summary>
                /// Like the color transform, a display matrix crosses as one pointer, so only the
                /// address moves between the two forms.
                /// </summary>
                public static void CopyToSFDisplayMatrix(ref SFDisplayMatrixWP8 copyFrom, SFDisplayMatrix copyTo)
                {
                    copyTo.Matrix = (IntPtr)copyFrom.Matrix;
                }

                public static void CopyToSFDisplayMatrixWP8(SFDisplayMatrix copyFrom, ref SFDisplayMatrixWP8 copyTo)
                {
                    copyTo.Matrix = (Int64)copyFrom.Matrix;
                }
            }
            #endregion

            #region Manager
            /// <summary>
            /// Adapters for SFManager. They convert IntPtr and Int64 arguments to the export types
            /// and, where the export is used as a statement, supply the Boolean the delegate
            /// signature needs.
            /// </summary>
            public static class Manager
            {
                /// <summary>
                /// Reinterprets the signed id as UInt64 and returns true once the export returns.
                /// </summary>
                public static Boolean SF_DestroyMovie(Int64 movieID)
                {
                    SFExports.SF_DestroyMovie((UInt64)movieID);
                    return true;
                }

                /// <summary>
                /// Always returns true after the export call.
                /// </summary>
                public static Boolean SF_Display()
                {
                    SFExports.SF_Display();
                    return true;
                }

                /// <summary>
                /// Forwards the data pointer widened to Int64 together with the version string, and
                /// returns the export's Int32 result directly.
                /// </summary>
                public static Int32 SF_Init(IntPtr pdata, Int32 size, String version)
                {
                    return SFExports.SF_Init((Int64)pdata, version);
                }

                public static void SF_LoadFontConfig(String fontConfigPath)
                {
                    SFExports.SF_LoadFontConfig(fontConfigPath);
                }

                public static Boolean SF_ProcessMarkedForDeleteMovies()
                {
                    SFExports.SF_ProcessMarkedForDeleteMovies();
                    return true;
                }

                /// <summary>
                /// Both shared pointers are widened to Int64 and the id is reinterpreted as UInt32,
                /// so an id of -1 reaches the export as 4294967295.
                /// </summary>
                public static void SF_SetSharedData(IntPtr pCommandOffset, IntPtr pCommandQueue, Int32 id)
                {
                    SFExports.SF_SetSharedData((Int64)pCommandOffset, (Int64)pCommandQueue, (UInt32)id);
                }

                /// <summary>
                /// The movie id and texture id both become UInt64. A negative Int32 texture id is
                /// sign-extended first, so -1 arrives as 18446744073709551615. Width and height
                /// pass through unchanged.
                /// </summary>
                public static Boolean SF_ReplaceTexture(Int64 movieId, String textureName, Int32 textureId, Int32 RTWidth, Int32 RTHeight)
                {
                    return SFExports.SF_ReplaceTexture((UInt64)movieId, textureName, (UInt64)textureId, RTWidth, RTHeight);
                }

                public static void SF_UnityRenderEvent(Int32 id)
                {
                    SFExports.UnityRenderEvent(id);
                }

                /// <summary>
                /// The device pointer is widened to Int64, while the device and event type values
                /// pass through as given; the FromTexPtr variant below follows the same rule.
                /// </summary>
                public static void SF_UnitySetGraphicsDevice(IntPtr pdevice, Int32 deviceType, Int32 eventType)
                {
                    SFExports.UnitySetGraphicsDevice((Int64)pdevice, deviceType, eventType);
                }

                public static void SF_UnitySetGraphicsDeviceFromTexPtr(IntPtr pdevice, Int32 deviceType, Int32 eventType)
                {
                    SFExports.UnitySetGraphicsDeviceFromTexPtr((Int64)pdevice, deviceType, eventType);
                }

                /// <summary>
                /// Returns the export's Int64 as is, so the caller gets a pointer-sized number
                /// rather than an IntPtr.
                /// </summary>
                public static Int64 SF_GetDevicePtrFromTex(IntPtr pdevice)
                {
                    return SFExports.GetDevicePtrFromTex((Int64)pdevice);
                }
            }
            #endregion

            #region MovieDef
            /// <summary>
            /// Each adapter widens the definition pointer to Int64 and returns the export's value.
            /// Only GetFileURL converts its result to IntPtr.
            /// </summary>
            public static class MovieDef
            {
                public static Int32 SF_GetFrameCount(IntPtr pMovieDef)
                {
                    return SFExports.SF_GetFrameCount((Int64)pMovieDef);
                }

                public static float SF_GetFrameRate2(IntPtr pMovieDef)
                {
                    return SFExports.SF_GetFrameRate2((Int64)pMovieDef);
                }

                /// <summary>
                /// The size pointer is widened like the definition pointer. The returned address
                /// becomes an IntPtr, which throws OverflowException in a 32-bit process if it
                /// needs more than 32 bits.
                /// </summary>
                public static IntPtr SF_GetFileURL(IntPtr pMovieDef, IntPtr size)
                {
                    return (IntPtr)SFExports.SF_GetFileURL((Int64)pMovieDef, (Int64)size);
                }

                public static float SF_GetMovieHeight(IntPtr pMovieDef)
                {
                    return SFExports.SF_GetMovieHeight((Int64)pMovieDef);
                }

                public static float SF_GetMovieWidth(IntPtr pMovieDef)
                {
                    return SFExports.SF_GetMovieWidth((Int64)pMovieDef);
                }

                public static Int32 SF_GetVersion(IntPtr pMovieDef)
                {
                    return SFExports.SF_GetVersion((Int64)pMovieDef);
                }
            }
            #endregion

            #region Movie
            /// <summary>
            /// Movie adapters reinterpret the id for plain calls. For calls that take a Scaleform
            /// value or a viewport, they also fill a pooled flat wrapper before the export and, for
            /// out results, copy it back afterward.
            /// </summary>
            public static class Movie
            {
                /// <summary>
                /// Used to advance the movie to its next frame. It also invokes action scripts on AS2 or 
                /// executes DisplayCallback() Advance() is generally called once for every Display() call. 
                /// Calling Advance more frequently does not improve rendering quality because the visual portion of a movie 
                /// only advances at the designated frame rate. 
                /// Parameter movie - A pointer to the movie.
                /// Parameter deltaTime - Time elapsed from the previous frame, in seconds.
                /// Parameter advanceWhilePaused - specifies whether the movie is allowed to advance while the movie is paused. 
                /// This is needed to allow TextInput fields, which must run unpaused even if the menu is paused.
                /// Returns boolean
                /// </summary>
                public static Int32 SF_Advance(Int64 movieID, float deltaTime, bool advanceWhilePaused = false)
                {
                    // The default of false applies only to direct C# calls that omit the argument.
                    return SFExports.SF_Advance((UInt64)movieID, deltaTime, advanceWhilePaused);
                }
                /// <summary>
                /// SF_ApplyRenderTexture() - Method tells to replace current render texture with force update.<br/>
                /// Parameter movie - Pointer to a movie.<br/>
                /// Parameter NativeId - Scaleform Texture ptr cast to int<br/>
                /// Return - VOID
                /// </summary>
                public static void SF_ApplyRenderTexture(Int64 MovieID, Int64 NativeID)
                {
                    // Both ids are reinterpreted as UInt64, and the two trailing export arguments
                    // are fixed at zero here.
                    SFExports.SF_ApplyRenderTexture((UInt64)MovieID, (UInt64)NativeID, 0, 0);
                }

                public static Int32 SF_GetAVMVersion(Int64 movieID)
                {
                    return SFExports.SF_GetAVMVersion((UInt64)movieID);                    
                }

                /// <summary>
                /// This is the sequence shared by the value adapters: borrow a wrapper, copy the
                /// managed value into it, pass it as out so the export fills it, copy the result
                /// back onto pvalManaged, then return the wrapper. Without the copy back,
                /// pvalManaged would keep its old pointer, id and type.
                /// </summary>
                public static Boolean SF_CreateArray(Int64 movieId, Scaleform.Value pvalManaged)
                {
                    SFValueManagedWP8 wp8Val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(pvalManaged, ref wp8Val);
                    bool result = SFExports.SF_CreateArray((UInt64)movieId, out wp8Val);
                    Common.CopyToValue(ref wp8Val, pvalManaged);
                    // The wrapper goes back to the pool only after the copy back, because once it
                    // is queued another thread may take it and overwrite it.
                    _valueWP8Pool.Put(wp8Val);
                    return result;
                }

                /// <summary>
                /// The cast narrows the export result to the Int32 the delegate returns. If the
                /// export yields a wider integer, unchecked conversion keeps only its low 32 bits.
                /// </summary>
                public static Int32 SF_CreateMovie(IntPtr param)
                {
                    return (Int32)(SFExports.SF_CreateMovie((Int64)param));
                }

                public static Int32 SF_CreateMovieInstance(IntPtr movieDefID, IntPtr param)
                {
                    return (Int32)SFExports.SF_CreateMovieInstance((Int64)movieDefID, (Int64)param);
                }

                /// <summary>
                /// Works like SF_CreateArray, and also forwards the class name, the argument count
                /// and the argument array pointer widened to Int64.
                /// </summary>
                public static Boolean SF_CreateObject(Int64 movieId, Scaleform.Value pvalManaged, String className, Int32 numValues, IntPtr mvalArray)
                {
                    SFValueManagedWP8 wp8Val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(pvalManaged, ref wp8Val);
                    bool result = SFExports.SF_CreateObject((UInt64)movieId, out wp8Val, className, numValues, (Int64)mvalArray);
                    Common.CopyToValue(ref wp8Val, pvalManaged);
                    _valueWP8Pool.Put(wp8Val);
                    return result;
                }
                /// <summary>
                /// Performs a hit test at the specified x and y coordinates. The hit test results are based on whether the 
                /// pixel at the specified location has an alpha that is equal to or greater than the current threshold. <br/>
                /// The default threshold is 128, meaning that an alpha of 127 or less will not hit test, while an alpha of 128 
                /// or greater will hit test. <br/> Change the alpha threshold by using SetViewAlphaThreshold(). <br/>
                /// Calling HitTest with the method Movie.HitTest_Shapes checks for a hit on any visible portion of an object, 
                /// including a transparent fill area. A hit test of type Movie.HitTest_ButtonEvents only checks for hits 
                /// on Scaleform Buttons.
                /// Parameter movieID - A pointer to the movie.
                /// Parameter x - Specifies the horizontal mouse position.
                /// Parameter y - Specifies the Vertical mouse position.
                /// Parameter hitTestType Specifies the type of hit test to be performed. Valid options include HitTest_Shapes and HitTest_Buttons.
                /// Returns boolean
                /// </summary>
                public static Boolean SF_DoHitTest(Int64 movieID, float x, float y, Int32 hitTestType)
                {
                    return SFExports.SF_DoHitTest((UInt64)movieID, x, y, hitTestType);                                   
                }
                /// <summary>
                /// Returns the current frame rate of the movie.
                /// Parameter MovieID - A pointer to the movie.
                /// Returns float
                /// </summary>
                public static float SF_GetFrameRate(Int32 MovieID)
                {
                    // Unlike the other adapters, this one takes an Int32 id. It is sign-extended
                    // on its way to UInt64, so a negative id becomes a very large unsigned value.
                    return SFExports.SF_GetFrameRate((UInt64)MovieID);                       
                }

                public static Boolean SF_GetVariable(Int64 MovieID, Scaleform.Value v, String varPath)
                {
                    // Reads a variable into v using the same pooled out-wrapper sequence as
                    // SF_CreateArray.
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(v, ref wp8val);
                    bool result = SFExports.SF_GetVariable((UInt64)MovieID, out wp8val, varPath);
                    Common.CopyToValue(ref wp8val, v);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                /// <summary>
                /// Uses the viewport pool: the wrapper is filled from vp, passed as out, and its
                /// four fields are copied back, so vp receives the viewport the export reports.
                /// </summary>
                public static Boolean SF_GetViewport(Int64 MovieID, SFViewport vp)
                {
                    SFViewPortWP8 wp8Val = _viewportWP8Pool.Get();
                    Common.CopyToSFViewportWP8(vp, ref wp8Val);
                    bool result = SFExports.SF_GetViewport((UInt64)MovieID, out wp8Val);
                    Common.CopyToSFViewport(ref wp8Val, vp);
                     _viewportWP8Pool.Put(wp8Val);
                     return result;
                }
                /// <summary>
                /// Handles character events generated from the user. Returns Virtual machine state which is a true when last AS function was succeded 
                /// Parameter movieID - A pointer to the movie.
                /// Parameter wchar - UTF wide character
                /// Returns boolean
                /// </summary>
                public static Boolean SF_HandleCharEvent(Int64 movieID, UInt32 wchar)
                {
                    return SFExports.SF_HandleCharEvent((UInt64)movieID, wchar);
                }
                /// <summary>
                /// Handles key events generated from the user. Returns Virtual machine state which is a true when last AS function was succeded
                /// Parameter movieID - A pointer to the movie.
                /// Parameter cd - The current key code based on SFKey.Code.
                /// Parameter mod - Key modifiers triggered from the keyboard. Based on flags from SFKeyModifiers.Modifiers.
                /// Parameter down - Specifies the up or down event. A 1 denotes that the key is in the down position, while 0 disables the key.
                /// Returns boolean
                /// </summary>
                public static Boolean SF_HandleKeyEvent(Int64 movieID, SFKey.Code cd, SFKeyModifiers.Modifiers mod, UInt32 down, Int32 keyboardIndex)
                {
                    // The key code and modifier enums are sent as their Int32 values. down is cast
                    // from UInt32 to Int32, so under unchecked conversion values above
                    // Int32.MaxValue wrap to negative.
                    return SFExports.SF_HandleKeyEvent((UInt64)movieID, (Int32)cd, (Int32)mod, (Int32)down, keyboardIndex); 
                }

                public static Boolean SF_HandleMouseEvent(Int64 movieID, float x, float y, Int32 icase, Int32 buttonType, float scrollDelta)
                {
                    // Apart from the id, the position, event case, button and scroll delta are
                    // forwarded unchanged.
                    return SFExports.SF_HandleMouseEvent((UInt64)movieID, x, y, icase, buttonType, scrollDelta);
                }

                public static Boolean SF_HandleTouchEvent(Int64 movieID, Int32 fid, float x, float y, Int32 icase)
                {
                    return SFExports.SF_HandleTouchEvent((UInt64)movieID, fid, x, y, icase);
                }

                public static Boolean SF_Invoke3(Int64 movieID, String methodName, Int32 numVal, IntPtr iptr, Scaleform.Value retVal)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(retVal, ref wp8val);
                    // The return-value wrapper is the out argument. The argument array stays a raw
                    // pointer widened to Int64 and is not pooled.
                    bool result = SFExports.SF_Invoke3((UInt64)movieID, methodName, numVal, (Int64)iptr, out wp8val);
                    Common.CopyToValue(ref wp8val, retVal);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                public static Boolean SF_IsPaused(Int64 MovieID)
                {
                    return SFExports.SF_IsPaused((UInt64)MovieID);
                }

                public static void SF_NotifyNativeManager(Int64 movieID, Scaleform.Movie.MovieLifeCycleEvents ev)
                {
                    SFExports.SF_NotifyNativeManager((UInt64)movieID, ev);
                }

                /// <summary>
                /// Always returns true after the export call; SF_SetDepth below does the same.
                /// </summary>
                public static Boolean SF_SetBackgroundAlpha(Int64 movieID, float bgAlpha)
                {
                    SFExports.SF_SetBackgroundAlpha((UInt64)movieID, bgAlpha);
                    return true;
                }

                public static Boolean SF_SetDepth(Int64 MovieID, Int32 depth)
                {
                    SFExports.SF_SetDepth((UInt64)MovieID, depth);
                    return true;
                }

                public static void SF_SetFocus(Int64 movieID, Boolean focus)
                {
                    SFExports.SF_SetFocus((UInt64)movieID, focus);
                }

                public static void SF_SetPaused(Int64 MovieID, Boolean pause)
                {
                    SFExports.SF_SetPaused((UInt64)MovieID, pause);
                }

                /// <summary>
                /// Copies v into a pooled wrapper and passes it by value, so nothing is copied
                /// back. The method returns the constant 0.
                /// </summary>
                public static float SF_SetVariable(Int64 MovieID, String varPath, Scaleform.Value v, Scaleform.Movie.SetVarType type)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(v, ref wp8val);
                    // The SetVarType enum is sent as its Int32 value.
                    SFExports.SF_SetVariable((UInt64)MovieID, varPath, wp8val, (Int32)type);
                    _valueWP8Pool.Put(wp8val);
                    return 0;
                }

                /// <summary>
                /// Sends a viewport built from vp. Unlike SF_GetViewport, nothing is written back
                /// to vp.
                /// </summary>
                public static Boolean SF_SetViewport(Int64 MovieID, SFViewport vp)
                {
                    SFViewPortWP8 wp8val = _viewportWP8Pool.Get();
                    Common.CopyToSFViewportWP8(vp, ref wp8val);
                    bool result = SFExports.SF_SetViewport((UInt64)MovieID, wp8val);
                    _viewportWP8Pool.Put(wp8val);
                    return result;
                }
                public static IntPtr SF_GetMovieDef(Int64 MovieID)
                {
                    // Turns the export's result into an IntPtr, subject to the 32-bit overflow
                    // rule of the Int64-to-IntPtr conversion.
                    return (IntPtr)SFExports.SF_GetMovieDef((UInt64)MovieID);
                }
             }
            #endregion

            #region Value
            /// <summary>
            /// Value adapters turn each Scaleform.Value argument into a pooled flat wrapper. Inputs
            /// are passed by value; outputs such as dest or retVal are passed as out and copied
            /// back. Adapters that handle two values take two wrappers from the same pool and
            /// return both.
            /// </summary>
            public static class Value
            {
                /// <summary>
                /// The allocation calls need no wrapper: the flag, number or string goes through
                /// directly with the movie id as UInt64, and the returned Int64 becomes an IntPtr.
                /// </summary>
                public static IntPtr SF_AllocateBoolean(bool bval, Int64 movieID)
                {
                    return (IntPtr)SFExports.SF_AllocateBoolean(bval, (UInt64)movieID);
                }
                public static IntPtr SF_AllocateDouble(double nval, Int64 movieID)
                {
                    return (IntPtr)SFExports.SF_AllocateDouble(nval, (UInt64)movieID);
                }

                public static IntPtr SF_AllocateString(String sval, Int64 movieID)
                {
                    return (IntPtr)SFExports.SF_AllocateString(sval, (UInt64)movieID);
                }

                /// <summary>
                /// target is sent by value and never copied back. dest is also prefilled, but
                /// afterward it is overwritten from the out wrapper, so the managed dest receives
                /// whatever the export wrote.
                /// </summary>
                public static Boolean SF_AttachMovie(Scaleform.Value target, Scaleform.Value dest, String symbolName, String instanceName, Int32 depth)
                {
                    SFValueManagedWP8 wp8val_target  = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val_dest    = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(dest, ref wp8val_dest);

                    bool result = SFExports.SF_AttachMovie(wp8val_target, out wp8val_dest, symbolName, instanceName, depth);
                    Common.CopyToValue(ref wp8val_dest, dest);
                    
                    // Both wrappers return to the pool whatever the result, so the preloaded pair
                    // is available for the next two-value call.
                    _valueWP8Pool.Put(wp8val_target);
                    _valueWP8Pool.Put(wp8val_dest);
                    
                    return result;
                }

                /// <summary>
                /// Single-wrapper adapters like this one only send target, so the managed target
                /// object itself is never changed.
                /// </summary>
                public static Boolean SF_ClearElements(Scaleform.Value target)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(target, ref wp8val);
                    bool result = SFExports.SF_ClearElements(wp8val);
                    _valueWP8Pool.Put(wp8val); 
                    return result;
                }

                /// <summary>
                /// Uses the same two-wrapper sequence as SF_AttachMovie, without the symbol name.
                /// </summary>
                public static Boolean SF_CreateEmptyMovieClip(Scaleform.Value target, Scaleform.Value dest, String instanceName, Int32 depth)
                {
                    SFValueManagedWP8 wp8val_target = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val_dest   = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(dest, ref wp8val_dest);

                    bool result = SFExports.SF_CreateEmptyMovieClip(wp8val_target, out wp8val_dest, instanceName, depth); 
                    Common.CopyToValue(ref wp8val_dest, dest);

                    _valueWP8Pool.Put(wp8val_target);                    
                    _valueWP8Pool.Put(wp8val_dest);
                    
                    return result;
                }

                /// <summary>
                /// Works on raw pointers only: the source pointer widened to Int64, the id as
                /// UInt64, and the result turned back into an IntPtr.
                /// </summary>
                public static IntPtr SF_CreateNewValue(IntPtr src, Int64 movieID)
                {
                    return(IntPtr)SFExports.SF_CreateNewValue((Int64)src, (UInt64)movieID);
                }

                public static void SF_DecrementValRefCount(IntPtr val)
                {
                    SFExports.SF_DecrementValRefCount((Int64)val);
                }

                /// <summary>
                /// Both values are sent by value and neither is copied back, so a comparison leaves
                /// val1 and val2 untouched.
                /// </summary>
                public static Boolean SF_Equals(Scaleform.Value val1, Scaleform.Value val2)
                {
                    SFValueManagedWP8 wp8val1 = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val2 = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(val1, ref wp8val1);
                    Common.CopyToValueWP8(val2, ref wp8val2);
                   
                    bool result = SFExports.SF_Equals(wp8val1, wp8val2);

                    _valueWP8Pool.Put(wp8val1);
                    _valueWP8Pool.Put(wp8val2);

                    return result;

                }

                /// <summary>
                /// Returns the export's Int32 count directly; the wrapper is only borrowed for the
                /// duration of the call.
                /// </summary>
                public static Int32 SF_GetArraySize(Scaleform.Value target)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(target, ref wp8val);
                    Int32 res = SFExports.SF_GetArraySize(wp8val);
                    _valueWP8Pool.Put(wp8val);
                    return res;
                }

                public static Boolean SF_GetBool(Scaleform.Value val)
                {
                    SFValueManagedWP8 wp6val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(val, ref wp6val);
                    bool result = SFExports.SF_GetBool(wp6val);
                    _valueWP8Pool.Put(wp6val);
                    return result;
                }

                /// <summary>
                /// The transform pointer M is sent twice, once inside the flat wrapper and once as
                /// a separate Int64. After the call, the wrapper's pointer is copied back into
                /// ColorTransform.M.
                /// </summary>
                public static Boolean SF_GetColorTransform(Scaleform.Value target, SFCxForm ColorTransform)
                {
                    SFValueManagedWP8 wp8val          = _valueWP8Pool.Get();
                    SFCxFormWP8 wp8val_ColorTransform = _cxformWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val);
                    Common.CopyToSFColorTransformWP8(ColorTransform, ref wp8val_ColorTransform);
                    
                    bool result = SFExports.SF_GetColorTransform(wp8val, out wp8val_ColorTransform, (Int64)ColorTransform.M);
                    Common.CopyToSFColorTransform(ref wp8val_ColorTransform, ColorTransform);
                    
                    _valueWP8Pool.Put(wp8val);
                    _cxformWP8Pool.Put(wp8val_ColorTransform);
                    return result;
                }

                /// <summary>
                /// The view and projection matrix pointers are sent as separate Int64 arguments
                /// besides the wrapper. Afterward, CopyToSFDisplayInfo overwrites every mapped
                /// field of DisplayInfo, those pointers included, from the out wrapper.
                /// </summary>
                public static Boolean SF_GetDisplayInfo(Scaleform.Value target, SFDisplayInfo DisplayInfo, Int32 size)
                {
                    SFValueManagedWP8 wp8val_target     = _valueWP8Pool.Get();
                    SFDisplayInfoWP8 wp8val_DisplayInfo = _displayInfoWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToSFDisplayInfoWP8(DisplayInfo, ref wp8val_DisplayInfo);

                    bool result = SFExports.SF_GetDisplayInfo(wp8val_target, out wp8val_DisplayInfo,
                          (Int64)DisplayInfo.ViewMatrix3DPtr, (Int64)DisplayInfo.ProjectionMatrix3DPtr);

                    Common.CopyToSFDisplayInfo(ref wp8val_DisplayInfo, DisplayInfo);
                    
                    _valueWP8Pool.Put(wp8val_target);
                    _displayInfoWP8Pool.Put(wp8val_DisplayInfo);
                    
                    return result;
                }

                /// <summary>
                /// Follows the same pattern as SF_GetColorTransform: the matrix pointer goes both
                /// inside the wrapper and as an Int64, and is then copied back into
                /// DisplayMatrix.Matrix.
                /// </summary>
                public static Boolean SF_GetDisplayMatrix(Scaleform.Value target, SFDisplayMatrix DisplayMatrix, Int32 size)
                {
                    SFValueManagedWP8 wp8val_target       = _valueWP8Pool.Get();
                    SFDisplayMatrixWP8 wp8val_DisplayMatrix = _displayMatrixWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToSFDisplayMatrixWP8(DisplayMatrix, ref wp8val_DisplayMatrix);

                    bool result = SFExports.SF_GetDisplayMatrix(wp8val_target, out wp8val_DisplayMatrix, (Int64)DisplayMatrix.Matrix);
                    
                    Common.CopyToSFDisplayMatrix(ref wp8val_DisplayMatrix, DisplayMatrix);
                    _valueWP8Pool.Put(wp8val_target);
                    _displayMatrixWP8Pool.Put(wp8val_DisplayMatrix);
                    return result;
                }

                /// <summary>
                /// Reads element idx of target into dest through an out wrapper; idx is forwarded
                /// unchanged.
                /// </summary>
                public static Boolean SF_GetElement(Scaleform.Value target, UInt32 idx, Scaleform.Value dest)    
                {
                    SFValueManagedWP8 wp8val_target = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val_dest = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(dest, ref wp8val_dest);

                    bool result = SFExports.SF_GetElement(wp8val_target, idx, out wp8val_dest);
                    Common.CopyToValue(ref wp8val_dest, dest);
                    
                    _valueWP8Pool.Put(wp8val_target);
                    _valueWP8Pool.Put(wp8val_dest);
                    
                    return result;
                }

                public static Int32 SF_GetInt(Scaleform.Value val)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(val, ref wp8val);
                    Int32 res = SFExports.SF_GetInt(wp8val);
                    _valueWP8Pool.Put(wp8val);
                    return res;
                }

                /// <summary>
                /// Performs the same two-wrapper read as SF_GetElement, keyed by member name
                /// instead of by index.
                /// </summary>
                public static Boolean SF_GetMember(Scaleform.Value target, String elemName, Scaleform.Value dest)
                {
                    SFValueManagedWP8 wp8val_target = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val_dest = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(dest, ref wp8val_dest);

                    bool result = SFExports.SF_GetMember(wp8val_target, elemName, out wp8val_dest);
                    Common.CopyToValue(ref wp8val_dest, dest);
                    
                    _valueWP8Pool.Put(wp8val_target);
                    _valueWP8Pool.Put(wp8val_dest);

                    return result;
                }

                public static Double SF_GetNumber(Scaleform.Value val)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(val, ref wp8val);
                    Double res = SFExports.SF_GetNumber(wp8val);
                    _valueWP8Pool.Put(wp8val);
                    return res;
                }

                /// <summary>
                /// newval is a raw destination pointer widened to Int64, and no managed value is
                /// updated here.
                /// </summary>
                public static void SF_GetObject(Scaleform.Value val, IntPtr newval)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(val, ref wp8val);
                    SFExports.SF_GetObject(wp8val, (Int64)newval);
                    _valueWP8Pool.Put(wp8val);
                }

                /// <summary>
                /// Returns the export's Int64 turned into an IntPtr; the adapter does not read the
                /// characters at that address.
                /// </summary>
                public static IntPtr SF_GetString(Scaleform.Value val)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(val, ref wp8val);
                    IntPtr res = (IntPtr)SFExports.SF_GetString(wp8val);
                    _valueWP8Pool.Put(wp8val);
                    return res;
                }

                /// <summary>
                /// Performs the same out-wrapper read as SF_GetMember, without a name argument.
                /// </summary>
                public static Boolean SF_GetText(Scaleform.Value target, Scaleform.Value dst)
                {
                    SFValueManagedWP8 wp8val_target = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val_dest = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(dst, ref wp8val_dest);

                    bool result = SFExports.SF_GetText(wp8val_target, out wp8val_dest);
                    Common.CopyToValue(ref wp8val_dest, dst);
                    
                    _valueWP8Pool.Put(wp8val_target);
                    _valueWP8Pool.Put(wp8val_dest);
                    
                    return result;
                }

                public static UInt32 SF_GetUInt(Scaleform.Value val)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(val, ref wp8val);
                    UInt32 res = SFExports.SF_GetUInt(wp8val);
                    _valueWP8Pool.Put(wp8val);
                    return res;
                }

                /// <summary>
                /// frameNum is cast to UInt32 unchecked, so a frame of -1 reaches the export as
                /// 4294967295. SF_GotoAndStop below does the same.
                /// </summary>
                public static Boolean SF_GotoAndPlay(Scaleform.Value target, Int32 frameNum)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(target, ref wp8val);
                    bool result = SFExports.SF_GotoAndPlay(wp8val, (UInt32)frameNum);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                /// <summary>
                /// The frame-label variants send the name string instead of a number.
                /// </summary>
                public static Boolean SF_GotoAndPlayFrame(Scaleform.Value target, String frameName)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(target, ref wp8val);
                    bool result = SFExports.SF_GotoAndPlayFrame(wp8val, frameName);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                public static Boolean SF_GotoAndStop(Scaleform.Value target, Int32 frameNum)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(target, ref wp8val);
                    bool result = SFExports.SF_GotoAndStop(wp8val, (UInt32)frameNum);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                public static Boolean SF_GotoAndStopFrame(Scaleform.Value target, String frameName)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(target, ref wp8val);
                    bool result = SFExports.SF_GotoAndStopFrame(wp8val, frameName);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                /// <summary>
                /// Takes two wrappers: val is sent by value, and retVal is passed as out and copied
                /// back. The argument array stays a raw pointer widened to Int64.
                /// </summary>
                public static Boolean SF_Invoke2(Scaleform.Value val, String methodName, Int32 numVal, IntPtr iptr, Scaleform.Value retVal)
                {
                    SFValueManagedWP8 wp8val_val = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val_ret = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(val, ref wp8val_val);
                    Common.CopyToValueWP8(retVal, ref wp8val_ret);

                    bool result = SFExports.SF_Invoke2(wp8val_val, methodName, numVal, (Int64)iptr, out wp8val_ret);
                    Common.CopyToValue(ref wp8val_ret, retVal);
                    
                    _valueWP8Pool.Put(wp8val_val);
                    _valueWP8Pool.Put(wp8val_ret);

                    return result;
                }

                /// <summary>
                /// Passes dest as the out wrapper, so dest receives what the export writes while
                /// target is left as it was.
                /// </summary>
                public static Boolean SF_PopBack(Scaleform.Value target, Scaleform.Value dest)
                {
                    SFValueManagedWP8 wp8val_target = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val_dest = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(dest, ref wp8val_dest);

                    bool result = SFExports.SF_PopBack(wp8val_target, out wp8val_dest);
                    Common.CopyToValue(ref wp8val_dest, dest);
                    
                    _valueWP8Pool.Put(wp8val_target);
                    _valueWP8Pool.Put(wp8val_dest);

                    return result;
                }

                /// <summary>
                /// Here dest is sent by value and nothing is copied back, so neither managed value
                /// changes.
                /// </summary>
                public static Boolean SF_PushBack(Scaleform.Value target, Scaleform.Value dest)
                {
                    SFValueManagedWP8 wp8val_target = _valueWP8Pool.Get();
                    SFValueManagedWP8 wp8val_dest   = _valueWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(dest, ref wp8val_dest);

                    bool result = SFExports.SF_PushBack(wp8val_target, wp8val_dest);
                    
                    _valueWP8Pool.Put(wp8val_target);
                    _valueWP8Pool.Put(wp8val_dest);
                    
                    return result;
                }

                /// <summary>
                /// Only target is wrapped; idx is forwarded unchanged.
                /// </summary>
                public static Boolean SF_RemoveElement(Scaleform.Value target, UInt32 idx)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    Common.CopyToValueWP8(target, ref wp8val);
                    bool result = SFExports.SF_RemoveElement(wp8val, idx);
                    _valueWP8Pool.Put(wp8val); 
                    return result;
                }

                public static Boolean SF_SetArraySize(Scaleform.Value target, UInt32 sz)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get(); 
                    Common.CopyToValueWP8(target, ref wp8val);
                    bool result = SFExports.SF_SetArraySize(wp8val, sz);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                /// <summary>
                /// Setter adapters send the target by value and return nothing, so the managed
                /// value object itself stays as it was.
                /// </summary>
                public static void SF_SetBool(Scaleform.Value val, Boolean bval)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get(); 
                    Common.CopyToValueWP8(val, ref wp8val);
                    SFExports.SF_SetBool(wp8val, bval);
                    _valueWP8Pool.Put(wp8val);
                }

                /// <summary>
                /// Only the transform's pointer crosses, inside the cxform wrapper, which is sent
                /// by value and not read back.
                /// </summary>
                public static Boolean SF_SetColorTransform(Scaleform.Value target, SFCxForm cxform)
                {
                    SFValueManagedWP8 wp8val             = _valueWP8Pool.Get(); 
                    SFCxFormWP8 wp8val_cxform            = _cxformWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val);
                    Common.CopyToSFColorTransformWP8(cxform, ref wp8val_cxform);

                    bool result = SFExports.SF_SetColorTransform(wp8val, wp8val_cxform);
                    _valueWP8Pool.Put(wp8val);
                    _cxformWP8Pool.Put(wp8val_cxform);
                    return result;
                }

                /// <summary>
                /// Every mapped field, the sentinel included, is copied into the flat form before
                /// the call, and nothing is copied back.
                /// </summary>
                public static Boolean SF_SetDisplayInfo(Scaleform.Value target, SFDisplayInfo DisplayInfo, Int32 size)
                {
                    SFValueManagedWP8 wp8val          = _valueWP8Pool.Get();
                    SFDisplayInfoWP8 wp8val_DisplayInfo = _displayInfoWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val);
                    Common.CopyToSFDisplayInfoWP8(DisplayInfo, ref wp8val_DisplayInfo);

                    bool result = SFExports.SF_SetDisplayInfo(wp8val, wp8val_DisplayInfo);

                    _valueWP8Pool.Put(wp8val);
                    _displayInfoWP8Pool.Put(wp8val_DisplayInfo);

                    return result;
                }

                public static Boolean SF_SetDisplayMatrix(Scaleform.Value target, SFDisplayMatrix dmat, Int32 size)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get();
                    SFDisplayMatrixWP8 wp8val_dmat = _displayMatrixWP8Pool.Get();

                    Common.CopyToValueWP8(target, ref wp8val);
                    Common.CopyToSFDisplayMatrixWP8(dmat, ref wp8val_dmat);
                    bool result = SFExports.SF_SetDisplayMatrix(wp8val, wp8val_dmat);

                    _valueWP8Pool.Put(wp8val);
                    _displayMatrixWP8Pool.Put(wp8val_dmat);

                    return result;
                }

                /// <summary>
                /// Both target and val are sent by value, and both wrappers return to the pool
                /// after the call.
                /// </summary>
                public static Boolean SF_SetElement(Scaleform.Value target, UInt32 idx, Scaleform.Value val)
                {
                    SFValueManagedWP8 wp8val_target = _valueWP8Pool.Get(); 
                    SFValueManagedWP8 wp8val        = _valueWP8Pool.Get(); 

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(val, ref wp8val);

                    bool result = SFExports.SF_SetElement(wp8val_target, idx, wp8val);
                    _valueWP8Pool.Put(wp8val_target);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                public static void SF_SetInt(Scaleform.Value val, Int32 ival)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get(); 
                    Common.CopyToValueWP8(val, ref wp8val);
                    SFExports.SF_SetInt(wp8val, ival);
                    _valueWP8Pool.Put(wp8val);
                }
             
                /// <summary>
                /// Returns true in every case once the export returns.
                /// </summary>
                public static Boolean SF_SetMember(Scaleform.Value target, String elemName, Scaleform.Value val)
                {
                    SFValueManagedWP8 wp8val_target = _valueWP8Pool.Get(); 
                    SFValueManagedWP8 wp8val        = _valueWP8Pool.Get(); 

                    Common.CopyToValueWP8(target, ref wp8val_target);
                    Common.CopyToValueWP8(val, ref wp8val);

                    SFExports.SF_SetMember(wp8val_target, elemName, wp8val);
                    _valueWP8Pool.Put(wp8val_target);
                    _valueWP8Pool.Put(wp8val);

                    return true;
                }

                public static void SF_SetNumber(Scaleform.Value val, Double num)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get(); 
                    Common.CopyToValueWP8(val, ref wp8val);
                    SFExports.SF_SetNumber(wp8val, num);
                    _valueWP8Pool.Put(wp8val);
                }

                /// <summary>
                /// Passes the text as a managed string, whereas SF_SetString below takes a raw
                /// pointer.
                /// </summary>
                public static Boolean SF_SetText(Scaleform.Value target, String str)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get(); 
                    Common.CopyToValueWP8(target, ref wp8val); 
                    bool result = SFExports.SF_SetText(wp8val, str);
                    _valueWP8Pool.Put(wp8val);
                    return result;
                }

                /// <summary>
                /// str is a raw pointer widened to Int64; the adapter neither copies nor frees the
                /// memory it points at.
                /// </summary>
                public static void SF_SetString(Scaleform.Value val, IntPtr str)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get(); 
                    Common.CopyToValueWP8(val, ref wp8val);
                    SFExports.SF_SetString(wp8val, (Int64)str);
                    _valueWP8Pool.Put(wp8val);
                }

                /// <summary>
                /// The unsigned value passes through unchanged, with the same borrow, copy, call
                /// and return sequence as the other setters.
                /// </summary>
                public static void SF_SetUInt(Scaleform.Value val, UInt32 uival)
                {
                    SFValueManagedWP8 wp8val = _valueWP8Pool.Get(); 
                    Common.CopyToValueWP8(val, ref wp8val);
                    SFExports.SF_SetUInt(wp8val, uival);
                    _valueWP8Pool.Put(wp8val);
                }
            }
            #endregion
        }
    }
}
