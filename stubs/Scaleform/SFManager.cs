// Stand-in for the Scaleform managed API (Scaleform.SFManager), not the real library. It keeps the
// live movies, updates them each frame and calls C# methods by name for ActionScript.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using UnityEngine;
using WinRTBridge;

namespace Scaleform
{
    public class SFManager
    {
        #region Delegates registered by the host

        public static Action<string> sf_applyLanguage;
        public static Action sf_clearCommandBuffer;
        public static Action sf_destroy;
        public static Action sf_destroyManager;
        public static Func<long, bool> sf_destroyMovie;
        public static Func<bool> sf_display;
        public static Func<IntPtr, int, string, int> sf_init;
        public static Action<string> sf_loadFontConfig;
        public static Func<bool> sf_processMarkedForDeleteMovies;
        public static Action<string> sf_setDefaultFontLibName;
        public static Action<int, int, int, int> sf_setNewViewport;
        public static Action<IntPtr, IntPtr, int> sf_setSharedData;
        public static Func<long, string, int, int, int, bool> sf_replaceTexture;
        public static Action<int> sf_unityRenderEvent;
        public static Action<IntPtr, int, int> sf_unitySetGraphicsDevice;
        public static Action<IntPtr, int, int> sf_unitySetGraphicsDeviceFromTexPtr;
        public static Func<IntPtr, long> sf_getDevicePtrFromTex;

        public static void SetSF_ApplyLanguage(Action<string> f) => sf_applyLanguage = f;
        public static void SetSF_ClearCommandBuffer(Action f) => sf_clearCommandBuffer = f;
        public static void SetSF_Destroy(Action f) => sf_destroy = f;
        public static void SetSF_DestroyManager(Action f) => sf_destroyManager = f;
        public static void SetSF_DestroyMovie(Func<long, bool> f) => sf_destroyMovie = f;
        public static void SetSF_Display(Func<bool> f) => sf_display = f;
        public static void SetSF_Init(Func<IntPtr, int, string, int> f) => sf_init = f;
        public static void SetSF_LoadFontConfig(Action<string> f) => sf_loadFontConfig = f;
        public static void SetSF_ProcessMarkedForDeleteMovies(Func<bool> f) => sf_processMarkedForDeleteMovies = f;
        public static void SetSF_SetDefaultFontLibName(Action<string> f) => sf_setDefaultFontLibName = f;
        public static void SetSF_SetNewViewport(Action<int, int, int, int> f) => sf_setNewViewport = f;
        public static void SetSF_SetSharedData(Action<IntPtr, IntPtr, int> f) => sf_setSharedData = f;
        public static void SetSF_ReplaceTexture(Func<long, string, int, int, int, bool> f) => sf_replaceTexture = f;
        public static void SetSF_UnityRenderEvent(Action<int> f) => sf_unityRenderEvent = f;
        public static void SetSF_UnitySetGraphicsDevice(Action<IntPtr, int, int> f) => sf_unitySetGraphicsDevice = f;
        public static void SetSF_UnitySetGraphicsDeviceFromTexPtr(Action<IntPtr, int, int> f) => sf_unitySetGraphicsDeviceFromTexPtr = f;
        public static void SetSF_GetDevicePtrFromTex(Func<IntPtr, long> f) => sf_getDevicePtrFromTex = f;

        /// <summary>
        /// Raised by the host once every delegate is registered; SFCamera waits for it.
        /// </summary>
        public static void SetSFDelegatesInitialized(bool initialized) => SFDelegatesInitialized = initialized;

        public static bool SFDelegatesInitialized { get; private set; }

        #endregion

        private static readonly Dictionary<long, Movie> _movies = new Dictionary<long, Movie>();

        /// <summary>
        /// Movie files are read from the StreamingAssets folder.
        /// </summary>
        public static string GetScaleformContentPath()
        {
            return Application.streamingAssetsPath + "/";
        }

        public void ApplyLanguage(string languageCode) => sf_applyLanguage(languageCode);

        public void LoadFontConfig(string fontConfigPath) => sf_loadFontConfig(fontConfigPath);

        /// <summary>
        /// Shows texture in place of the movie's image textureName; the renderer stand-in knows a
        /// texture by its instance id.
        /// </summary>
        public bool ReplaceTexture(long movieId, string textureName, Texture texture)
        {
            return sf_replaceTexture(movieId, textureName, texture.GetInstanceID(), texture.width, texture.height);
        }

        internal static Movie FindMovie(long movieId)
        {
            Movie movie;
            return _movies.TryGetValue(movieId, out movie) ? movie : null;
        }

        internal void AddMovie(Movie movie) => _movies[movie.MovieID] = movie;

        internal void DestroyMovie(Movie movie)
        {
            _movies.Remove(movie.MovieID);
            sf_destroyMovie(movie.MovieID);
        }

        internal void Update()
        {
            foreach (Movie movie in _movies.Values.ToList())
            {
                movie.Update();
            }
        }

        /// <summary>
        /// Calls the public method methodName of target that takes args.Length parameters, each
        /// Value converted to the parameter's type. False when there is no such method.
        /// </summary>
        public static bool InvokeMethod(object target, string methodName, Value[] args)
        {
            MethodInfo method = target == null ? null : target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; ++i)
            {
                values[i] = ToParameter(args[i], parameters[i].ParameterType);
            }
            try
            {
                MethodInfo glue = GlueInvoker(target, method);
                if (glue != null)
                {
                    InvokeThroughGlue(glue, target, values);
                }
                else
                {
                    method.Invoke(target, values);
                }
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        /// <summary>
        /// On the phone, a call into a method of an interface IName goes through the engine glue's
        /// invoker of that interface, UnityEngine.Internal.Types.NameInvoker.InvokeMethod (when the
        /// method takes only objects and text); null when there is none.
        /// </summary>
        private static MethodInfo GlueInvoker(object target, MethodInfo method)
        {
            if (method.GetParameters().Any(p => p.ParameterType.IsValueType))
            {
                return null;
            }
            foreach (Type contract in target.GetType().GetInterfaces().Where(c => c.GetMethod(method.Name) != null))
            {
                Type invoker = contract.Assembly.GetType("UnityEngine.Internal.Types." + contract.Name.Substring(1) + "Invoker");
                MethodInfo entry = invoker == null ? null : invoker.GetMethod("Invoke" + method.Name);
                if (entry != null)
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// The invoker takes the object as a handle and its arguments in 64-bit slots: an object as a
        /// handle, text as a pointer to UTF-16 characters. Both are freed after the call.
        /// </summary>
        private static unsafe void InvokeThroughGlue(MethodInfo entry, object target, object[] values)
        {
            long* slots = stackalloc long[Math.Max(1, values.Length)];
            for (int i = 0; i < values.Length; ++i)
            {
                slots[i] = values[i] is string ? (long)Marshal.StringToHGlobalUni((string)values[i]) : GCHandledObjects.ObjectToGCHandle(values[i]);
            }
            long instance = GCHandledObjects.ObjectToGCHandle(target);
            try
            {
                entry.Invoke(null, new object[] { instance, Pointer.Box(slots, typeof(long*)) });
            }
            finally
            {
                GCHandle.FromIntPtr(new IntPtr(instance)).Free();
                for (int i = 0; i < values.Length; ++i)
                {
                    if (values[i] is string)
                    {
                        Marshal.FreeHGlobal(new IntPtr(slots[i]));
                    }
                    else if (slots[i] != 0L)
                    {
                        GCHandle.FromIntPtr(new IntPtr(slots[i])).Free();
                    }
                }
            }
        }

        private static object ToParameter(Value value, Type type)
        {
            if (type == typeof(Value))
            {
                return value;
            }
            object data;
            switch (value.GetValueType())
            {
                case Value.ValueType.VT_Boolean: data = value.GetBool(); break;
                case Value.ValueType.VT_Int:
                case Value.ValueType.VT_UInt:
                case Value.ValueType.VT_Number: data = value.GetNumber(); break;
                case Value.ValueType.VT_String: data = value.GetString(); break;
                default: data = null; break;
            }
            if (data == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(data, CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(data, type, CultureInfo.InvariantCulture);
        }
    }
}
