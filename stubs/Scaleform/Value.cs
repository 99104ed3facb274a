// Stand-in for the Scaleform managed API (Scaleform.Value), not the real library. A Value is a
// handle to a value kept by the renderer; every operation goes through the sf_* delegates that the
// host registers (Gfx.DelegatesMapping.SetDelegates), as in the plugin.
using System;
using System.Runtime.InteropServices;
using GFxUnity3D;

namespace Scaleform
{
    public class Value : IDisposable
    {
        public enum ValueType
        {
            VT_Undefined = 0,
            VT_Null,
            VT_Boolean,
            VT_Int,
            VT_UInt,
            VT_Number,
            VT_String,
            VT_Object,
            VT_Array,
            VT_DisplayObject
        }

        #region Delegates registered by the host

        public static Func<bool, long, IntPtr> sf_allocateBoolean;
        public static Func<double, long, IntPtr> sf_allocateDouble;
        public static Func<string, long, IntPtr> sf_allocateString;
        public static Func<Value, Value, string, string, int, bool> sf_attachMovie;
        public static Func<Value, bool> sf_clearElements;
        public static Func<Value, Value, string, int, bool> sf_createEmptyMovieClip;
        public static Func<IntPtr, long, IntPtr> sf_createNewValue;
        public static Action<IntPtr> sf_decrementValRefCount;
        public static Func<Value, Value, bool> sf_equals;
        public static Func<Value, int> sf_getArraySize;
        public static Func<Value, bool> sf_getBool;
        public static Func<Value, SFCxForm, bool> sf_getColorTransform;
        public static Func<Value, SFDisplayInfo, int, bool> sf_getDisplayInfo;
        public static Func<Value, SFDisplayMatrix, int, bool> sf_getDisplayMatrix;
        public static Func<Value, uint, Value, bool> sf_getElement;
        public static Func<Value, int> sf_getInt;
        public static Func<Value, string, Value, bool> sf_getMember;
        public static Func<Value, double> sf_getNumber;
        public static Action<Value, IntPtr> sf_getObject;
        public static Func<Value, IntPtr> sf_getString;
        public static Func<Value, Value, bool> sf_getText;
        public static Func<Value, uint> sf_getUInt;
        public static Func<Value, int, bool> sf_gotoAndPlay;
        public static Func<Value, string, bool> sf_gotoAndPlayFrame;
        public static Func<Value, int, bool> sf_gotoAndStop;
        public static Func<Value, string, bool> sf_gotoAndStopFrame;
        public static Func<Value, string, int, IntPtr, Value, bool> sf_invoke2;
        public static Func<Value, Value, bool> sf_popBack;
        public static Func<Value, Value, bool> sf_pushBack;
        public static Func<Value, uint, bool> sf_removeElement;
        public static Func<Value, uint, bool> sf_setArraySize;
        public static Action<Value, bool> sf_setBool;
        public static Func<Value, SFCxForm, bool> sf_setColorTransform;
        public static Func<Value, SFDisplayInfo, int, bool> sf_setDisplayInfo;
        public static Func<Value, SFDisplayMatrix, int, bool> sf_setDisplayMatrix;
        public static Func<Value, uint, Value, bool> sf_setElement;
        public static Action<Value, int> sf_setInt;
        public static Func<Value, string, Value, bool> sf_setMember;
        public static Action<Value, double> sf_setNumber;
        public static Func<Value, string, bool> sf_setText;
        public static Action<Value, IntPtr> sf_setString;
        public static Action<Value, uint> sf_setUInt;

        public static void SetSF_AllocateBoolean(Func<bool, long, IntPtr> f) => sf_allocateBoolean = f;
        public static void SetSF_AllocateDouble(Func<double, long, IntPtr> f) => sf_allocateDouble = f;
        public static void SetSF_AllocateString(Func<string, long, IntPtr> f) => sf_allocateString = f;
        public static void SetSF_AttachMovie(Func<Value, Value, string, string, int, bool> f) => sf_attachMovie = f;
        public static void SetSF_ClearElements(Func<Value, bool> f) => sf_clearElements = f;
        public static void SetSF_CreateEmptyMovieClip(Func<Value, Value, string, int, bool> f) => sf_createEmptyMovieClip = f;
        public static void SetSF_CreateNewValue(Func<IntPtr, long, IntPtr> f) => sf_createNewValue = f;
        public static void SetSF_DecrementValRefCount(Action<IntPtr> f) => sf_decrementValRefCount = f;
        public static void SetSF_Equals(Func<Value, Value, bool> f) => sf_equals = f;
        public static void SetSF_GetArraySize(Func<Value, int> f) => sf_getArraySize = f;
        public static void SetSF_GetBool(Func<Value, bool> f) => sf_getBool = f;
        public static void SetSF_GetColorTransform(Func<Value, SFCxForm, bool> f) => sf_getColorTransform = f;
        public static void SetSF_GetDisplayInfo(Func<Value, SFDisplayInfo, int, bool> f) => sf_getDisplayInfo = f;
        public static void SetSF_GetDisplayMatrix(Func<Value, SFDisplayMatrix, int, bool> f) => sf_getDisplayMatrix = f;
        public static void SetSF_GetElement(Func<Value, uint, Value, bool> f) => sf_getElement = f;
        public static void SetSF_GetInt(Func<Value, int> f) => sf_getInt = f;
        public static void SetSF_GetMember(Func<Value, string, Value, bool> f) => sf_getMember = f;
        public static void SetSF_GetNumber(Func<Value, double> f) => sf_getNumber = f;
        public static void SetSF_GetObject(Action<Value, IntPtr> f) => sf_getObject = f;
        public static void SetSF_GetString(Func<Value, IntPtr> f) => sf_getString = f;
        public static void SetSF_GetText(Func<Value, Value, bool> f) => sf_getText = f;
        public static void SetSF_GetUInt(Func<Value, uint> f) => sf_getUInt = f;
        public static void SetSF_GotoAndPlay(Func<Value, int, bool> f) => sf_gotoAndPlay = f;
        public static void SetSF_GotoAndPlayFrame(Func<Value, string, bool> f) => sf_gotoAndPlayFrame = f;
        public static void SetSF_GotoAndStop(Func<Value, int, bool> f) => sf_gotoAndStop = f;
        public static void SetSF_GotoAndStopFrame(Func<Value, string, bool> f) => sf_gotoAndStopFrame = f;
        public static void SetSF_Invoke2(Func<Value, string, int, IntPtr, Value, bool> f) => sf_invoke2 = f;
        public static void SetSF_PopBack(Func<Value, Value, bool> f) => sf_popBack = f;
        public static void SetSF_PushBack(Func<Value, Value, bool> f) => sf_pushBack = f;
        public static void SetSF_RemoveElement(Func<Value, uint, bool> f) => sf_removeElement = f;
        public static void SetSF_SetArraySize(Func<Value, uint, bool> f) => sf_setArraySize = f;
        public static void SetSF_SetBool(Action<Value, bool> f) => sf_setBool = f;
        public static void SetSF_SetColorTransform(Func<Value, SFCxForm, bool> f) => sf_setColorTransform = f;
        public static void SetSF_SetDisplayInfo(Func<Value, SFDisplayInfo, int, bool> f) => sf_setDisplayInfo = f;
        public static void SetSF_SetDisplayMatrix(Func<Value, SFDisplayMatrix, int, bool> f) => sf_setDisplayMatrix = f;
        public static void SetSF_SetElement(Func<Value, uint, Value, bool> f) => sf_setElement = f;
        public static void SetSF_SetInt(Action<Value, int> f) => sf_setInt = f;
        public static void SetSF_SetMember(Func<Value, string, Value, bool> f) => sf_setMember = f;
        public static void SetSF_SetNumber(Action<Value, double> f) => sf_setNumber = f;
        public static void SetSF_SetText(Func<Value, string, bool> f) => sf_setText = f;
        public static void SetSF_SetString(Action<Value, IntPtr> f) => sf_setString = f;
        public static void SetSF_SetUInt(Action<Value, uint> f) => sf_setUInt = f;

        #endregion

        private IntPtr _internalData;
        private long _movieId;
        private ValueType _type;

        internal Value(IntPtr internalData, ValueType type, long movieId)
        {
            _internalData = internalData;
            _type = type;
            _movieId = movieId;
        }

        /// <summary>
        /// A new handle to the same value; objects and arrays are shared. The name only labels the
        /// handle in the caller's code.
        /// </summary>
        public Value(Value other, string name)
            : this(sf_createNewValue(other._internalData, other._movieId), other._type, other._movieId)
        {
        }

        public IntPtr GetInternalData() => _internalData;
        public void SetInternalData(IntPtr data) => _internalData = data;
        public long GetMovieId() => _movieId;
        public void SetMovieId(long movieId) => _movieId = movieId;
        public ValueType GetValueType() => _type;
        public void SetValueType(ValueType type) => _type = type;

        public bool IsObject() => _type == ValueType.VT_Object || _type == ValueType.VT_DisplayObject || _type == ValueType.VT_Array;

        /// <summary>
        /// A Value is passed as it is; null, bool and string keep their type; any other number
        /// becomes an AS Number.
        /// </summary>
        internal static Value From(object o, long movieId)
        {
            if (o is Value)
            {
                return (Value)o;
            }
            if (o == null)
            {
                return new Value(IntPtr.Zero, ValueType.VT_Null, movieId);
            }
            if (o is bool)
            {
                return new Value(sf_allocateBoolean((bool)o, movieId), ValueType.VT_Boolean, movieId);
            }
            if (o is string)
            {
                return new Value(sf_allocateString((string)o, movieId), ValueType.VT_String, movieId);
            }
            return new Value(sf_allocateDouble(Convert.ToDouble(o), movieId), ValueType.VT_Number, movieId);
        }

        /// <summary>
        /// Lays the values out as the renderer reads an argument list.
        /// </summary>
        internal static IntPtr ToNative(Value[] values)
        {
            int size = Marshal.SizeOf<SFValueManagedWP8>();
            IntPtr p = Marshal.AllocHGlobal(Math.Max(1, values.Length) * size);
            for (int i = 0; i < values.Length; ++i)
            {
                SFValueManagedWP8 v = new SFValueManagedWP8 { DataPtr = (long)values[i]._internalData, movieId = (ulong)values[i]._movieId, type = (int)values[i]._type };
                Marshal.StructureToPtr(v, p + i * size, false);
            }
            return p;
        }

        public Value CreateValue(object o, string name)
        {
            return o is Value ? new Value((Value)o, name) : From(o, _movieId);
        }

        public Value GetMember(string memberName, string name)
        {
            Value dest = new Value(IntPtr.Zero, ValueType.VT_Undefined, _movieId);
            sf_getMember(this, memberName, dest);
            return dest;
        }

        /// <summary>
        /// Reads the member into dest; false when there is no such member.
        /// </summary>
        public bool GetMember(string memberName, ref Value dest)
        {
            return sf_getMember(this, memberName, dest);
        }

        public bool SetMember(string memberName, object value)
        {
            Value v = From(value, _movieId);
            bool result = sf_setMember(this, memberName, v);
            if (v != value)
            {
                v.Dispose();
            }
            return result;
        }

        public Value GetElement(uint index, string name)
        {
            Value dest = new Value(IntPtr.Zero, ValueType.VT_Undefined, _movieId);
            sf_getElement(this, index, dest);
            return dest;
        }

        public bool SetElement(uint index, object value)
        {
            Value v = From(value, _movieId);
            bool result = sf_setElement(this, index, v);
            if (v != value)
            {
                v.Dispose();
            }
            return result;
        }

        public bool PushBack(object value)
        {
            Value v = From(value, _movieId);
            bool result = sf_pushBack(this, v);
            if (v != value)
            {
                v.Dispose();
            }
            return result;
        }

        public int GetArraySize() => sf_getArraySize(this);
        public bool SetArraySize(uint size) => sf_setArraySize(this, size);
        public bool RemoveElement(uint index) => sf_removeElement(this, index);
        public bool ClearElements() => sf_clearElements(this);

        public bool GetBool() => sf_getBool(this);
        public int GetInt() => sf_getInt(this);
        public uint GetUInt() => sf_getUInt(this);
        public double GetNumber() => sf_getNumber(this);

        public static explicit operator double(Value value) => value.GetNumber();
        public static explicit operator uint(Value value) => value.GetUInt();

        public string GetString()
        {
            return Marshal.PtrToStringUni(sf_getString(this));
        }

        public void SetString(string s)
        {
            IntPtr p = Marshal.StringToHGlobalUni(s);
            sf_setString(this, p);
            Marshal.FreeHGlobal(p);
            _type = ValueType.VT_String;
        }

        public void SetInt(int i)
        {
            sf_setInt(this, i);
            _type = ValueType.VT_Int;
        }

        public void SetUInt(uint u)
        {
            sf_setUInt(this, u);
            _type = ValueType.VT_UInt;
        }

        /// <summary>
        /// Calls the AS function methodName of this object; the arguments are converted as From does.
        /// </summary>
        public bool Invoke(string methodName, params object[] args)
        {
            Value[] values = new Value[args.Length];
            for (int i = 0; i < args.Length; ++i)
            {
                values[i] = From(args[i], _movieId);
            }
            IntPtr p = ToNative(values);
            using (Value ret = new Value(IntPtr.Zero, ValueType.VT_Undefined, _movieId))
            {
                bool result = sf_invoke2(this, methodName, values.Length, p, ret);
                Marshal.FreeHGlobal(p);
                for (int i = 0; i < args.Length; ++i)
                {
                    if (values[i] != args[i])
                    {
                        values[i].Dispose();
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// True when both hold the same AS value (the same object, or equal primitives).
        /// </summary>
        public bool Equals(Value other) => other != null && sf_equals(this, other);

        public void Dispose()
        {
            if (_internalData != IntPtr.Zero)
            {
                sf_decrementValRefCount(_internalData);
                _internalData = IntPtr.Zero;
            }
        }
    }
}
