// Stand-in for the Scaleform managed API (Scaleform.Movie, Scaleform.MovieDef), not the real
// library. Every operation goes through the sf_* delegates that the host registers
// (Gfx.DelegatesMapping.SetDelegates), as in the plugin.
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Scaleform
{
    public class Movie
    {
        public enum MovieLifeCycleEvents
        {
            Movie_Created,
            Movie_Destroyed
        }

        public enum SetVarType
        {
            SV_Normal,
            SV_Sticky,
            SV_Permanent
        }

        #region Delegates registered by the host

        public static Func<long, float, bool, int> sf_advance;
        public static Action<long, long> sf_applyRenderTexture;
        public static Func<long, int> sf_getAVMVersion;
        public static Func<long, Value, bool> sf_createArray;
        public static Func<IntPtr, int> sf_createMovie;
        public static Func<IntPtr, IntPtr, int> sf_createMovieInstance;
        public static Func<long, Value, string, int, IntPtr, bool> sf_createObject;
        public static Func<long, float, float, int, bool> sf_doHitTest;
        public static Func<int, float> sf_getFrameRate;
        public static Func<long, Value, string, bool> sf_getVariable;
        public static Func<long, SFViewport, bool> sf_getViewport;
        public static Func<long, uint, bool> sf_handleCharEvent;
        public static Func<long, SFKey.Code, SFKeyModifiers.Modifiers, uint, int, bool> sf_handleKeyEvent;
        public static Func<long, float, float, int, int, float, bool> sf_handleMouseEvent;
        public static Func<long, int, float, float, int, bool> sf_handleTouchEvent;
        public static Func<long, string, int, IntPtr, Value, bool> sf_invoke3;
        public static Func<long, bool> sf_isPaused;
        public static Action<long, MovieLifeCycleEvents> sf_notifyNativeManager;
        public static Func<long, float, bool> sf_setBackgroundAlpha;
        public static Func<long, int, bool> sf_setDepth;
        public static Action<long, bool> sf_setFocus;
        public static Action<long, bool> sf_setPaused;
        public static Func<long, string, Value, SetVarType, float> sf_setVariable;
        public static Func<long, SFViewport, bool> sf_setViewport;
        public static Func<long, IntPtr> sf_getMovieDef;

        public static void SetSF_Advance(Func<long, float, bool, int> f) => sf_advance = f;
        public static void SetSF_ApplyRenderTexture(Action<long, long> f) => sf_applyRenderTexture = f;
        public static void SetSF_GetAVMVersion(Func<long, int> f) => sf_getAVMVersion = f;
        public static void SetSF_CreateArray(Func<long, Value, bool> f) => sf_createArray = f;
        public static void SetSF_CreateMovie(Func<IntPtr, int> f) => sf_createMovie = f;
        public static void SetSF_CreateMovieInstance(Func<IntPtr, IntPtr, int> f) => sf_createMovieInstance = f;
        public static void SetSF_CreateObject(Func<long, Value, string, int, IntPtr, bool> f) => sf_createObject = f;
        public static void SetSF_DoHitTest(Func<long, float, float, int, bool> f) => sf_doHitTest = f;
        public static void SetSF_GetFrameRate(Func<int, float> f) => sf_getFrameRate = f;
        public static void SetSF_GetVariable(Func<long, Value, string, bool> f) => sf_getVariable = f;
        public static void SetSF_GetViewport(Func<long, SFViewport, bool> f) => sf_getViewport = f;
        public static void SetSF_HandleCharEvent(Func<long, uint, bool> f) => sf_handleCharEvent = f;
        public static void SetSF_HandleKeyEvent(Func<long, SFKey.Code, SFKeyModifiers.Modifiers, uint, int, bool> f) => sf_handleKeyEvent = f;
        public static void SetSF_HandleMouseEvent(Func<long, float, float, int, int, float, bool> f) => sf_handleMouseEvent = f;
        public static void SetSF_HandleTouchEvent(Func<long, int, float, float, int, bool> f) => sf_handleTouchEvent = f;
        public static void SetSF_Invoke3(Func<long, string, int, IntPtr, Value, bool> f) => sf_invoke3 = f;
        public static void SetSF_IsPaused(Func<long, bool> f) => sf_isPaused = f;
        public static void SetSF_NotifyNativeManager(Action<long, MovieLifeCycleEvents> f) => sf_notifyNativeManager = f;
        public static void SetSF_SetBackgroundAlpha(Func<long, float, bool> f) => sf_setBackgroundAlpha = f;
        public static void SetSF_SetDepth(Func<long, int, bool> f) => sf_setDepth = f;
        public static void SetSF_SetFocus(Action<long, bool> f) => sf_setFocus = f;
        public static void SetSF_SetPaused(Action<long, bool> f) => sf_setPaused = f;
        public static void SetSF_SetVariable(Func<long, string, Value, SetVarType, float> f) => sf_setVariable = f;
        public static void SetSF_SetViewport(Func<long, SFViewport, bool> f) => sf_setViewport = f;
        public static void SetSF_GetMovieDef(Func<long, IntPtr> f) => sf_getMovieDef = f;

        #endregion

        private readonly SFManager _manager;

        /// <summary>
        /// The renderer creates the movie from the marshalled creation parameters.
        /// </summary>
        public Movie(SFManager sfmgr, SFMovieCreationParams cp)
        {
            _manager = sfmgr;
            MovieName = cp.MovieName;
            IntPtr p = Marshal.AllocCoTaskMem(Marshal.SizeOf<SFMovieCreationParams>());
            Marshal.StructureToPtr(cp, p, false);
            MovieID = sf_createMovie(p);
            Marshal.DestroyStructure<SFMovieCreationParams>(p);
            Marshal.FreeCoTaskMem(p);
            _manager.AddMovie(this);
        }

        /// <summary>
        /// For the engine glue, which creates objects over a zero native pointer.
        /// </summary>
        public Movie(UIntPtr dummy)
        {
        }

        public long MovieID { get; private set; }

        public SFManager SFMgr => _manager;

        public string MovieName { get; private set; }

        public bool IsFocused { get; private set; }

        public bool RenderToTexture { get; set; }

        public RenderTexture RenderTextureRes { get; set; }

        public virtual bool AcceptMouseEvents() => true;
        public virtual bool AcceptTouchEvents() => true;
        public virtual bool AcceptCharEvents() => true;
        public virtual bool AcceptKeyEvents() => true;

        /// <summary>
        /// Called by SFManager once a frame.
        /// </summary>
        public virtual void Update()
        {
            sf_advance(MovieID, Time.deltaTime, false);
        }

        public void SetPaused(bool paused) => sf_setPaused(MovieID, paused);

        public void SetFocus(bool focus)
        {
            IsFocused = focus;
            sf_setFocus(MovieID, focus);
        }

        public void OverrideLifeCycle(MovieLifeCycleEvents ev) => sf_notifyNativeManager(MovieID, ev);

        /// <summary>
        /// The renderer stand-in knows a texture by its instance id.
        /// </summary>
        public void ApplyRenderTexture(RenderTexture texture) => sf_applyRenderTexture(MovieID, texture.GetInstanceID());

        public MovieDef GetMovieDef() => new MovieDef(sf_getMovieDef(MovieID));

        public Value CreateArray(string name)
        {
            Value dest = new Value(IntPtr.Zero, Value.ValueType.VT_Undefined, MovieID);
            sf_createArray(MovieID, dest);
            return dest;
        }

        /// <summary>
        /// A new AS object of className, built with args; name only labels the handle.
        /// </summary>
        public Value CreateObject(string className, string name, params object[] args)
        {
            Value[] values = new Value[args.Length];
            for (int i = 0; i < args.Length; ++i)
            {
                values[i] = Value.From(args[i], MovieID);
            }
            IntPtr p = Value.ToNative(values);
            Value dest = new Value(IntPtr.Zero, Value.ValueType.VT_Undefined, MovieID);
            sf_createObject(MovieID, dest, className, values.Length, p);
            Marshal.FreeHGlobal(p);
            for (int i = 0; i < args.Length; ++i)
            {
                if (values[i] != args[i])
                {
                    values[i].Dispose();
                }
            }
            return dest;
        }

        public void Destroy() => _manager.DestroyMovie(this);
    }

    public class MovieDef
    {
        public static Func<IntPtr, int> sf_getFrameCount;
        public static Func<IntPtr, float> sf_getFrameRate2;
        public static Func<IntPtr, IntPtr, IntPtr> sf_getFileURL;
        public static Func<IntPtr, float> sf_getMovieHeight;
        public static Func<IntPtr, float> sf_getMovieWidth;
        public static Func<IntPtr, int> sf_getVersion;

        public static void SetSF_GetFrameCount(Func<IntPtr, int> f) => sf_getFrameCount = f;
        public static void SetSF_GetFrameRate2(Func<IntPtr, float> f) => sf_getFrameRate2 = f;
        public static void SetSF_GetFileURL(Func<IntPtr, IntPtr, IntPtr> f) => sf_getFileURL = f;
        public static void SetSF_GetMovieHeight(Func<IntPtr, float> f) => sf_getMovieHeight = f;
        public static void SetSF_GetMovieWidth(Func<IntPtr, float> f) => sf_getMovieWidth = f;
        public static void SetSF_GetVersion(Func<IntPtr, int> f) => sf_getVersion = f;

        private readonly IntPtr _movieDef;

        internal MovieDef(IntPtr movieDef)
        {
            _movieDef = movieDef;
        }

        /// <summary>
        /// The stage width and height in pixels, as the movie file declares them.
        /// </summary>
        public float GetWidth() => sf_getMovieWidth(_movieDef);
        public float GetHeight() => sf_getMovieHeight(_movieDef);
    }
}
