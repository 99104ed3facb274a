// Stand-in for the Scaleform renderer's WP8 export layer (GFxUnity3D.SFExports), not the real
// library. It draws nothing and runs no ActionScript: it keeps a managed store of movies and values
// (objects, arrays, display objects, strings, numbers, bools) and does the value calls on it. It
// prints each movie it creates or destroys and each function invoked on a movie, with arguments,
// and then what C# has changed in the objects that movie handed to it (as the movie would redraw).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using Scaleform;

namespace GFxUnity3D
{
    public static class SFExports
    {
        /// <summary>
        /// The ActionScript undefined value.
        /// </summary>
        public static readonly object Undefined = new object();

        private sealed class MovieEntry
        {
            public string Name;
            public SFObject Root = new SFObject("MovieClip", true);
            public SFViewPortWP8 Viewport;
            public byte[] Header = new byte[0];
            public bool Paused;
        }

        private static readonly Dictionary<ulong, MovieEntry> _movies = new Dictionary<ulong, MovieEntry>();
        private static readonly Dictionary<long, object> _values = new Dictionary<long, object>();
        private static readonly List<ulong> _focused = new List<ulong>();
        private static ulong _nextMovieId = 1;
        private static long _nextValue = 1;
        private static IntPtr _lastString = IntPtr.Zero;
        private static readonly List<Watched> _handedOver = new List<Watched>();

        /// <summary>
        /// An object or array a movie handed to C#, with the text last seen of each part.
        /// </summary>
        private sealed class Watched
        {
            public ulong MovieId;
            public string Name;
            public object Data;
            public Dictionary<string, string> Shown = new Dictionary<string, string>();
        }

        #region Entry points for the start program

        /// <summary>
        /// The id of the movie that most recently got the focus and still has it, or -1.
        /// </summary>
        public static long FrontMovieId
        {
            get { return _focused.Count > 0 ? (long)_focused[_focused.Count - 1] : -1; }
        }

        /// <summary>
        /// The ids of the live movies, oldest first.
        /// </summary>
        public static long[] GetMovieIds()
        {
            return _movies.Keys.OrderBy(id => id).Select(id => (long)id).ToArray();
        }

        /// <summary>
        /// The root display object (the stage's main timeline) of a live movie, or null. A movie
        /// hands it to C# itself on its first frame; here the start program does.
        /// </summary>
        public static SFObject GetRoot(long movieId)
        {
            MovieEntry movie;
            return _movies.TryGetValue((ulong)movieId, out movie) ? movie.Root : null;
        }

        /// <summary>
        /// Stores a value (SFObject, List&lt;object&gt;, string, number, bool, null or Undefined)
        /// as a new handle of the movie, as the renderer does for the arguments of an
        /// ActionScript call into C#. An object (not a display object) or array given a name is
        /// watched: after each function invoked on the movie, its members (or the array) that
        /// changed are printed.
        /// </summary>
        public static SFValueManagedWP8 CreateValue(long movieId, object data, string name = null)
        {
            if (name != null && ((data is SFObject && !((SFObject)data).IsDisplayObject) || data is List<object>))
            {
                Watched watched = new Watched { MovieId = (ulong)movieId, Name = name, Data = data };
                _handedOver.Add(watched);
                ShowChanges((ulong)movieId, watched);
            }
            return NewValue(Normalize(data), (ulong)movieId);
        }

        #endregion

        #region Store

        private static SFValueManagedWP8 NewValue(object data, ulong movieId)
        {
            long handle = _nextValue++;
            _values[handle] = data;
            return new SFValueManagedWP8 { DataPtr = handle, movieId = movieId, type = (int)TypeOf(data) };
        }

        private static object Read(SFValueManagedWP8 val)
        {
            object data;
            if (_values.TryGetValue(val.DataPtr, out data))
            {
                return data;
            }
            return val.type == (int)Value.ValueType.VT_Null ? null : Undefined;
        }

        private static void Write(SFValueManagedWP8 val, object data)
        {
            if (_values.ContainsKey(val.DataPtr))
            {
                _values[val.DataPtr] = data;
            }
        }

        private static Value.ValueType TypeOf(object data)
        {
            if (data == null) return Value.ValueType.VT_Null;
            if (data is bool) return Value.ValueType.VT_Boolean;
            if (data is int) return Value.ValueType.VT_Int;
            if (data is uint) return Value.ValueType.VT_UInt;
            if (data is double) return Value.ValueType.VT_Number;
            if (data is string) return Value.ValueType.VT_String;
            if (data is List<object>) return Value.ValueType.VT_Array;
            SFObject obj = data as SFObject;
            if (obj != null) return obj.IsDisplayObject ? Value.ValueType.VT_DisplayObject : Value.ValueType.VT_Object;
            return Value.ValueType.VT_Undefined;
        }

        /// <summary>
        /// Other .NET numbers become AS Numbers.
        /// </summary>
        private static object Normalize(object data)
        {
            if (data == null || data is bool || data is int || data is uint || data is double || data is string
                || data is SFObject || data is List<object> || data == Undefined || data is Func<object[], object>)
            {
                return data;
            }
            return Convert.ToDouble(data, CultureInfo.InvariantCulture);
        }

        private static double ToNumber(object data)
        {
            return (data is bool || data is int || data is uint || data is double) ? Convert.ToDouble(data, CultureInfo.InvariantCulture) : double.NaN;
        }

        private static object[] ReadArgs(int count, Int64 args)
        {
            object[] result = new object[count];
            int size = Marshal.SizeOf<SFValueManagedWP8>();
            for (int i = 0; i < count; ++i)
            {
                result[i] = Read(Marshal.PtrToStructure<SFValueManagedWP8>((IntPtr)(args + i * size)));
            }
            return result;
        }

        private static Int64 StringPointer(string s)
        {
            // The pointer stays valid until the next string is handed out.
            if (_lastString != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_lastString);
            }
            _lastString = s == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(s);
            return (Int64)_lastString;
        }

        /// <summary>
        /// Prints each member of the movie's watched objects, or watched arrays, whose text differs
        /// from the last one seen, e.g. "PopulatePipboyInfoObj[0].Caps = 400". Given an object just
        /// handed over, only records what that one holds, unprinted.
        /// </summary>
        private static void ShowChanges(ulong movieId, Watched handedOver = null)
        {
            IEnumerable<Watched> watchedList = handedOver != null ? new[] { handedOver } : _handedOver.Where(w => w.MovieId == movieId).ToList();
            foreach (Watched watched in watchedList)
            {
                SFObject obj = watched.Data as SFObject;
                IEnumerable<KeyValuePair<string, object>> parts = obj != null
                    ? obj.Members.Select(m => new KeyValuePair<string, object>(watched.Name + "." + m.Key, m.Value)).ToList()
                    : new[] { new KeyValuePair<string, object>(watched.Name, watched.Data) };
                foreach (KeyValuePair<string, object> part in parts)
                {
                    string text = Format(part.Value, 0, 12);
                    string shown;
                    if (!watched.Shown.TryGetValue(part.Key, out shown) || shown != text)
                    {
                        watched.Shown[part.Key] = text;
                        if (handedOver == null)
                        {
                            Console.WriteLine("[Scaleform] movie {0} {1}: {2} = {3}", movieId, Path.GetFileName(_movies[movieId].Name), part.Key, text);
                        }
                    }
                }
            }
        }

        private static string Format(object data, int depth, int maxDepth = 1)
        {
            if (data == Undefined) return "undefined";
            if (data == null) return "null";
            if (data is bool) return (bool)data ? "true" : "false";
            if (data is string) return "\"" + data + "\"";
            List<object> array = data as List<object>;
            if (array != null)
            {
                return depth > maxDepth ? "[" + array.Count + " items]" : "[" + string.Join(", ", array.Select(e => Format(e, depth + 1, maxDepth))) + "]";
            }
            SFObject obj = data as SFObject;
            if (obj != null)
            {
                return depth > maxDepth ? "{" + obj.Members.Count + " members}" : "{" + string.Join(", ", obj.Members.Select(m => m.Key + ": " + Format(m.Value, depth + 1, maxDepth))) + "}";
            }
            return Convert.ToString(data, CultureInfo.InvariantCulture);
        }

        private static bool Invoke(ulong movieId, object target, string methodName, int numArgs, Int64 args, out SFValueManagedWP8 ret)
        {
            object[] values = ReadArgs(numArgs, args);
            MovieEntry movie;
            string name = _movies.TryGetValue(movieId, out movie) ? Path.GetFileName(movie.Name) : "?";
            Console.WriteLine("[Scaleform] movie {0} {1}: {2}({3})", movieId, name, methodName, string.Join(", ", values.Select(v => Format(v, 0))));

            // An AS function stored as a member (a Func set by the start program or a test) runs.
            SFObject obj = target as SFObject;
            object function;
            object result = Undefined;
            // Only a C# Func stored under the method's name runs, and any other name gives
            // undefined; Scaleform instead calls the ActionScript function of that name on the
            // target.
            if (obj != null && obj.Members.TryGetValue(methodName, out function) && function is Func<object[], object>)
            {
                result = Normalize(((Func<object[], object>)function)(values));
            }
            ret = NewValue(result, movieId);
            if (movie != null)
            {
                ShowChanges(movieId);
            }
            return obj != null;
        }

        /// <summary>
        /// A variable path ("a.b", "_root.a.b") from the movie's root.
        /// </summary>
        private static object Resolve(ulong movieId, string path)
        {
            object current = GetRoot((long)movieId);
            if (current == null)
            {
                return Undefined;
            }
            string[] parts = path.Split('.');
            for (int i = (parts[0] == "_root" || parts[0] == "root") ? 1 : 0; i < parts.Length; ++i)
            {
                SFObject obj = current as SFObject;
                if (obj == null || !obj.Members.TryGetValue(parts[i], out current))
                {
                    return Undefined;
                }
            }
            return current;
        }

        #endregion

        #region Manager, camera, RTT

        /// <summary>
        /// The stand-in has no device, so it is never reset.
        /// </summary>
        public static bool SF_WasDeviceReset()
        {
            return false;
        }

        /// <summary>
        /// The renderer switches its movies' texts to a language; the stand-in prints it.
        /// </summary>
        public static void SF_ApplyLanguage(string language)
        {
            Console.WriteLine("[Scaleform] language {0}", language);
        }

        /// <summary>
        /// The renderer loads the fonts of a font configuration; the stand-in prints its path.
        /// </summary>
        public static void SF_LoadFontConfig(string fontConfigPath)
        {
            Console.WriteLine("[Scaleform] font config {0}", fontConfigPath);
        }

        // The stand-in draws nothing and keeps no device, license, textures or command buffer:
        // these calls have nothing to act on.
        public static void SF_SetKey(string key) { }
        public static void SF_SetTextureCount(int count) { }
        public static void SF_ClearDeviceReset() { }
        public static void SF_Uninit() { }
        public static void SF_ClearCommandBuffer() { }
        public static void SF_Destroy() { }
        public static void SF_DestroyManager() { }
        public static void SF_Display() { }
        public static void SF_ProcessMarkedForDeleteMovies() { }
        public static void SF_InitRenderCallback() { }
        public static void SF_SetDefaultFontLibName(string name) { }
        public static void SF_SetNewViewport(int ox, int oy, int width, int height) { }
        public static void SF_SetSharedData(Int64 pCommandOffset, Int64 pCommandQueue, UInt32 id) { }
        public static void UnityRenderEvent(int id) { }
        public static void UnitySetGraphicsDevice(Int64 pdevice, int deviceType, int eventType) { }
        public static void UnitySetGraphicsDeviceFromTexPtr(Int64 pdevice, int deviceType, int eventType) { }
        public static Int64 GetDevicePtrFromTex(Int64 pdevice) => 0;

        public static int SF_Init(Int64 pdata, string version)
        {
            return 1;
        }

        /// <summary>
        /// Nothing is drawn, so the texture only needs a live movie to go to; the swap is printed.
        /// </summary>
        public static bool SF_ReplaceTexture(UInt64 movieId, string textureName, UInt64 textureId, int width, int height)
        {
            MovieEntry movie;
            if (_movies.TryGetValue(movieId, out movie))
            {
                Console.WriteLine("[Scaleform] movie {0} {1}: texture {2} replaced by texture {3} ({4}x{5})", movieId, Path.GetFileName(movie.Name), textureName, textureId, width, height);
            }
            return movie != null;
        }

        #endregion

        #region Movie

        /// <summary>
        /// param points to a marshalled SFMovieCreationParams.
        /// </summary>
        public static Int64 SF_CreateMovie(Int64 param)
        {
            SFMovieCreationParams cp = Marshal.PtrToStructure<SFMovieCreationParams>((IntPtr)param);
            MovieEntry movie = new MovieEntry();
            movie.Name = cp.MovieName;
            movie.Viewport = new SFViewPortWP8 { OX = cp.OX, OY = cp.OY, Width = cp.Width, Height = cp.Height };
            if (cp.pData != IntPtr.Zero && cp.Length > 0)
            {
                movie.Header = ReadHeader(cp.pData, cp.Length);
            }
            ulong id = _nextMovieId++;
            _movies[id] = movie;
            Console.WriteLine("[Scaleform] movie {0} created: {1} ({2} bytes, {3}x{4} viewport)", id, Path.GetFileName(movie.Name), cp.Length, cp.Width, cp.Height);
            return (Int64)id;
        }

        public static Int64 SF_CreateMovieInstance(Int64 movieDef, Int64 param)
        {
            return SF_CreateMovie(param);
        }

        public static void SF_DestroyMovie(UInt64 movieId)
        {
            MovieEntry movie;
            if (_movies.TryGetValue(movieId, out movie))
            {
                _movies.Remove(movieId);
                _focused.Remove(movieId);
                Console.WriteLine("[Scaleform] movie {0} destroyed: {1}", movieId, Path.GetFileName(movie.Name));
            }
        }

        /// <summary>
        /// No timeline runs, so advancing does nothing.
        /// </summary>
        public static int SF_Advance(UInt64 movieId, float deltaTime, bool advanceWhilePaused)
        {
            // The movie is left as it was, so the time step and the pause flags change nothing
            // here, unlike Scaleform, which moves the movie's timeline on by the time step and
            // runs its ActionScript.
            return 0;
        }

        public static void SF_SetPaused(UInt64 movieId, bool pause)
        {
            MovieEntry movie;
            if (_movies.TryGetValue(movieId, out movie))
            {
                movie.Paused = pause;
            }
        }

        public static bool SF_IsPaused(UInt64 movieId)
        {
            MovieEntry movie;
            return _movies.TryGetValue(movieId, out movie) && movie.Paused;
        }

        public static void SF_SetFocus(UInt64 movieId, bool focus)
        {
            _focused.Remove(movieId);
            if (focus && _movies.ContainsKey(movieId))
            {
                _focused.Add(movieId);
            }
        }

        public static bool SF_GetViewport(UInt64 movieId, out SFViewPortWP8 viewport)
        {
            MovieEntry movie;
            bool found = _movies.TryGetValue(movieId, out movie);
            viewport = found ? movie.Viewport : new SFViewPortWP8();
            return found;
        }

        public static bool SF_SetViewport(UInt64 movieId, SFViewPortWP8 viewport)
        {
            MovieEntry movie;
            if (!_movies.TryGetValue(movieId, out movie))
            {
                return false;
            }
            movie.Viewport = viewport;
            return true;
        }

        public static bool SF_CreateArray(UInt64 movieId, out SFValueManagedWP8 dest)
        {
            dest = NewValue(new List<object>(), movieId);
            return true;
        }

        /// <summary>
        /// No ActionScript classes run, so the object is a plain one named after its class and the
        /// constructor arguments are not used.
        /// </summary>
        public static bool SF_CreateObject(UInt64 movieId, out SFValueManagedWP8 dest, string className, int numValues, Int64 args)
        {
            // The class name only labels the new object and the arguments are never read, unlike
            // Scaleform, which builds an instance of that ActionScript class and runs its
            // constructor with the arguments.
            dest = NewValue(new SFObject(className, false), movieId);
            return true;
        }

        public static bool SF_Invoke3(UInt64 movieId, string methodName, int numValues, Int64 args, out SFValueManagedWP8 ret)
        {
            MovieEntry movie;
            return Invoke(movieId, _movies.TryGetValue(movieId, out movie) ? movie.Root : null, methodName, numValues, args, out ret);
        }

        public static bool SF_GetVariable(UInt64 movieId, out SFValueManagedWP8 dest, string varPath)
        {
            object data = Resolve(movieId, varPath);
            dest = NewValue(data, movieId);
            return data != Undefined;
        }

        public static bool SF_SetVariable(UInt64 movieId, string varPath, SFValueManagedWP8 val, int setVarType)
        {
            int dot = varPath.LastIndexOf('.');
            SFObject target = (dot < 0 ? GetRoot((long)movieId) : Resolve(movieId, varPath.Substring(0, dot))) as SFObject;
            if (target == null)
            {
                return false;
            }
            target.Members[varPath.Substring(dot + 1)] = Read(val);
            return true;
        }

        // No input reaches ActionScript and nothing is drawn: events are not handled, nothing is
        // hit, and depth, background alpha, life-cycle notices and render textures have no effect.
        public static bool SF_HandleCharEvent(UInt64 movieId, UInt32 wchar) => false;
        public static bool SF_HandleKeyEvent(UInt64 movieId, int code, int modifiers, int down, int keyboardIndex) => false;
        public static bool SF_HandleMouseEvent(UInt64 movieId, float x, float y, int icase, int buttonType, float scrollDelta) => false;
        public static bool SF_HandleTouchEvent(UInt64 movieId, int fingerId, float x, float y, int icase) => false;
        /// <summary>
        /// This is false for every point, unlike Scaleform, which tests the point against the
        /// shapes the movie draws.
        /// </summary>
        public static bool SF_DoHitTest(UInt64 movieId, float x, float y, int hitTestType) => false;
        public static void SF_SetDepth(UInt64 movieId, int depth) { }
        public static void SF_SetBackgroundAlpha(UInt64 movieId, float alpha) { }
        public static void SF_NotifyNativeManager(UInt64 movieId, Movie.MovieLifeCycleEvents ev) { }
        public static void SF_ApplyRenderTexture(UInt64 movieId, UInt64 nativeId, int width, int height) { }

        /// <summary>
        /// No timeline runs, so there is no frame rate and no AVM version to report.
        /// </summary>
        public static float SF_GetFrameRate(UInt64 movieId) => 0f;
        public static int SF_GetAVMVersion(UInt64 movieId) => 0;

        #endregion

        #region MovieDef (the movie's file header; a def pointer is its movie id)

        public static Int64 SF_GetMovieDef(UInt64 movieId)
        {
            return _movies.ContainsKey(movieId) ? (Int64)movieId : 0;
        }

        /// <summary>
        /// Keeps the SWF header: 8 bytes, then the stage RECT, frame rate and frame count, which
        /// follow zlib-compressed in a "CWS"/"CFX" file.
        /// </summary>
        private static byte[] ReadHeader(IntPtr data, int length)
        {
            byte[] file = new byte[length];
            Marshal.Copy(data, file, 0, length);
            byte[] header = new byte[8 + 21];
            Array.Copy(file, header, Math.Min(8, length));
            if (length > 8 && (file[0] == 'F' || file[0] == 'G'))
            {
                Array.Copy(file, 8, header, 8, Math.Min(21, length - 8));
            }
            else if (length > 8 && file[0] == 'C')
            {
                using (ZLibStream z = new ZLibStream(new MemoryStream(file, 8, length - 8), CompressionMode.Decompress))
                {
                    z.ReadAtLeast(new Span<byte>(header, 8, 21), 21, false);
                }
            }
            return header;
        }

        /// <summary>
        /// The stage RECT field i (0 Xmin, 1 Xmax, 2 Ymin, 3 Ymax) in twips; the RECT's bit length.
        /// </summary>
        private static int RectField(byte[] header, int field, out int rectBits)
        {
            int bits = header[8] >> 3;
            rectBits = 5 + 4 * bits;
            int v = 0;
            for (int i = 0, b = 8 * 8 + 5 + field * bits; i < bits; ++i, ++b)
            {
                v = (v << 1) | ((header[b >> 3] >> (7 - (b & 7))) & 1);
            }
            return (bits > 0 && (v & (1 << (bits - 1))) != 0) ? v - (1 << bits) : v;
        }

        private static byte[] Header(Int64 def)
        {
            MovieEntry movie;
            return _movies.TryGetValue((ulong)def, out movie) && movie.Header.Length > 8 ? movie.Header : new byte[8 + 21];
        }

        public static float SF_GetMovieWidth(Int64 def)
        {
            int bits;
            byte[] h = Header(def);
            return (RectField(h, 1, out bits) - RectField(h, 0, out bits)) / 20f;
        }

        public static float SF_GetMovieHeight(Int64 def)
        {
            int bits;
            byte[] h = Header(def);
            return (RectField(h, 3, out bits) - RectField(h, 2, out bits)) / 20f;
        }

        public static float SF_GetFrameRate2(Int64 def)
        {
            int bits;
            byte[] h = Header(def);
            RectField(h, 0, out bits);
            int at = 8 + (bits + 7) / 8;
            return h[at + 1] + h[at] / 256f;
        }

        public static int SF_GetFrameCount(Int64 def)
        {
            int bits;
            byte[] h = Header(def);
            RectField(h, 0, out bits);
            int at = 8 + (bits + 7) / 8 + 2;
            return h[at] | (h[at + 1] << 8);
        }

        public static int SF_GetVersion(Int64 def)
        {
            return Header(def)[3];
        }

        public static Int64 SF_GetFileURL(Int64 def, Int64 size)
        {
            MovieEntry movie;
            return StringPointer(_movies.TryGetValue((ulong)def, out movie) ? movie.Name : null);
        }

        #endregion

        #region Value

        public static Int64 SF_AllocateBoolean(bool bval, UInt64 movieId)
        {
            return NewValue(bval, movieId).DataPtr;
        }

        public static Int64 SF_AllocateDouble(double nval, UInt64 movieId)
        {
            return NewValue(nval, movieId).DataPtr;
        }

        public static Int64 SF_AllocateString(string sval, UInt64 movieId)
        {
            return NewValue(sval, movieId).DataPtr;
        }

        /// <summary>
        /// A new handle to the same data: objects and arrays are shared, as AS references are.
        /// </summary>
        public static Int64 SF_CreateNewValue(Int64 src, UInt64 movieId)
        {
            object data;
            return NewValue(_values.TryGetValue(src, out data) ? data : Undefined, movieId).DataPtr;
        }

        public static void SF_DecrementValRefCount(Int64 val)
        {
            _values.Remove(val);
        }

        public static bool SF_Equals(SFValueManagedWP8 val1, SFValueManagedWP8 val2)
        {
            return object.Equals(Read(val1), Read(val2));
        }

        public static bool SF_GetBool(SFValueManagedWP8 val)
        {
            return Read(val) as bool? == true;
        }

        public static int SF_GetInt(SFValueManagedWP8 val)
        {
            double n = ToNumber(Read(val));
            return double.IsNaN(n) ? 0 : (int)n;
        }

        public static UInt32 SF_GetUInt(SFValueManagedWP8 val)
        {
            double n = ToNumber(Read(val));
            return double.IsNaN(n) ? 0u : (uint)(long)n;
        }

        public static double SF_GetNumber(SFValueManagedWP8 val)
        {
            return ToNumber(Read(val));
        }

        public static Int64 SF_GetString(SFValueManagedWP8 val)
        {
            return StringPointer(Read(val) as string);
        }

        public static void SF_SetBool(SFValueManagedWP8 val, bool bval) { Write(val, bval); }
        public static void SF_SetInt(SFValueManagedWP8 val, int ival) { Write(val, ival); }
        public static void SF_SetUInt(SFValueManagedWP8 val, UInt32 uival) { Write(val, uival); }
        public static void SF_SetNumber(SFValueManagedWP8 val, double num) { Write(val, num); }

        public static void SF_SetString(SFValueManagedWP8 val, Int64 str)
        {
            Write(val, Marshal.PtrToStringUni((IntPtr)str));
        }

        /// <summary>
        /// Values are handed out by handle, so there is no separate object to copy out.
        /// </summary>
        public static void SF_GetObject(SFValueManagedWP8 val, Int64 newval) { }

        public static bool SF_GetMember(SFValueManagedWP8 target, string name, out SFValueManagedWP8 dest)
        {
            SFObject obj = Read(target) as SFObject;
            object data = Undefined;
            bool found = obj != null && obj.Members.TryGetValue(name, out data);
            dest = NewValue(found ? data : Undefined, target.movieId);
            return found;
        }

        public static bool SF_SetMember(SFValueManagedWP8 target, string name, SFValueManagedWP8 val)
        {
            SFObject obj = Read(target) as SFObject;
            if (obj != null)
            {
                obj.Members[name] = Read(val);
            }
            return obj != null;
        }

        /// <summary>
        /// A text field's text is kept as its "text" member.
        /// </summary>
        public static bool SF_GetText(SFValueManagedWP8 target, out SFValueManagedWP8 dest)
        {
            return SF_GetMember(target, "text", out dest);
        }

        public static bool SF_SetText(SFValueManagedWP8 target, string str)
        {
            SFObject obj = Read(target) as SFObject;
            if (obj != null)
            {
                obj.Members["text"] = str;
            }
            return obj != null;
        }

        public static bool SF_Invoke2(SFValueManagedWP8 target, string methodName, int numValues, Int64 args, out SFValueManagedWP8 ret)
        {
            return Invoke(target.movieId, Read(target), methodName, numValues, args, out ret);
        }

        public static int SF_GetArraySize(SFValueManagedWP8 target)
        {
            List<object> array = Read(target) as List<object>;
            return array != null ? array.Count : 0;
        }

        public static bool SF_SetArraySize(SFValueManagedWP8 target, UInt32 size)
        {
            List<object> array = Read(target) as List<object>;
            if (array == null)
            {
                return false;
            }
            if (size < array.Count)
            {
                array.RemoveRange((int)size, array.Count - (int)size);
            }
            while (array.Count < size)
            {
                array.Add(Undefined);
            }
            return true;
        }

        public static bool SF_GetElement(SFValueManagedWP8 target, UInt32 idx, out SFValueManagedWP8 dest)
        {
            List<object> array = Read(target) as List<object>;
            bool found = array != null && idx < array.Count;
            dest = NewValue(found ? array[(int)idx] : Undefined, target.movieId);
            return found;
        }

        public static bool SF_SetElement(SFValueManagedWP8 target, UInt32 idx, SFValueManagedWP8 val)
        {
            List<object> array = Read(target) as List<object>;
            if (array == null || (idx >= array.Count && !SF_SetArraySize(target, idx + 1)))
            {
                return false;
            }
            array[(int)idx] = Read(val);
            return true;
        }

        public static bool SF_PushBack(SFValueManagedWP8 target, SFValueManagedWP8 val)
        {
            List<object> array = Read(target) as List<object>;
            if (array != null)
            {
                array.Add(Read(val));
            }
            return array != null;
        }

        public static bool SF_PopBack(SFValueManagedWP8 target, out SFValueManagedWP8 dest)
        {
            List<object> array = Read(target) as List<object>;
            bool found = array != null && array.Count > 0;
            dest = NewValue(found ? array[array.Count - 1] : Undefined, target.movieId);
            if (found)
            {
                array.RemoveAt(array.Count - 1);
            }
            return found;
        }

        public static bool SF_RemoveElement(SFValueManagedWP8 target, UInt32 idx)
        {
            List<object> array = Read(target) as List<object>;
            bool found = array != null && idx < array.Count;
            if (found)
            {
                array.RemoveAt((int)idx);
            }
            return found;
        }

        public static bool SF_ClearElements(SFValueManagedWP8 target)
        {
            List<object> array = Read(target) as List<object>;
            if (array != null)
            {
                array.Clear();
            }
            return array != null;
        }

        /// <summary>
        /// The new child display object becomes a member of the target under its instance name.
        /// </summary>
        public static bool SF_AttachMovie(SFValueManagedWP8 target, out SFValueManagedWP8 dest, string symbolName, string instanceName, int depth)
        {
            return AddChild(target, new SFObject(symbolName, true), instanceName, out dest);
        }

        public static bool SF_CreateEmptyMovieClip(SFValueManagedWP8 target, out SFValueManagedWP8 dest, string instanceName, int depth)
        {
            return AddChild(target, new SFObject("MovieClip", true), instanceName, out dest);
        }

        private static bool AddChild(SFValueManagedWP8 target, SFObject child, string instanceName, out SFValueManagedWP8 dest)
        {
            SFObject parent = Read(target) as SFObject;
            bool ok = parent != null && parent.IsDisplayObject;
            if (ok)
            {
                parent.Members[instanceName] = child;
            }
            dest = NewValue(ok ? child : Undefined, target.movieId);
            return ok;
        }

        // No timeline runs and no geometry is kept: frames cannot be reached and display
        // properties, matrices and colour transforms are not available.
        public static bool SF_GotoAndPlay(SFValueManagedWP8 target, UInt32 frame) => false;
        /// <summary>
        /// These four calls move nothing and return false, unlike Scaleform, which sends the clip's
        /// playhead to the given frame number or label and then plays or stops there.
        /// </summary>
        public static bool SF_GotoAndStop(SFValueManagedWP8 target, UInt32 frame) => false;
        public static bool SF_GotoAndPlayFrame(SFValueManagedWP8 target, string frame) => false;
        public static bool SF_GotoAndStopFrame(SFValueManagedWP8 target, string frame) => false;

        public static bool SF_GetDisplayInfo(SFValueManagedWP8 target, out SFDisplayInfoWP8 info, Int64 viewMatrix, Int64 projectionMatrix)
        {
            // An empty info and false come back, unlike Scaleform, which fills in the display
            // object's position, scale, rotation, alpha and visibility.
            info = new SFDisplayInfoWP8();
            return false;
        }

        public static bool SF_SetDisplayInfo(SFValueManagedWP8 target, SFDisplayInfoWP8 info) => false;

        public static bool SF_GetDisplayMatrix(SFValueManagedWP8 target, out SFDisplayMatrixWP8 matrix, Int64 dest)
        {
            matrix = new SFDisplayMatrixWP8();
            return false;
        }

        public static bool SF_SetDisplayMatrix(SFValueManagedWP8 target, SFDisplayMatrixWP8 matrix) => false;

        public static bool SF_GetColorTransform(SFValueManagedWP8 target, out SFCxFormWP8 cxform, Int64 dest)
        {
            cxform = new SFCxFormWP8();
            return false;
        }

        public static bool SF_SetColorTransform(SFValueManagedWP8 target, SFCxFormWP8 cxform) => false;

        #endregion
    }
}
