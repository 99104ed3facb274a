/*
 * Gives one ToObject overload per integral type; each boxes its value and hands it to the object
 * overload of System.Enum.ToObject, which turns the number into a value of enumType. For example,
 * ToObject(enumType, (byte)2) returns the boxed enum value whose underlying number is 2, even if
 * no named member has it. A type that is not an enum throws ArgumentException.
 */
using System;

namespace Unity.Partial.System
{
    public abstract class Enum
    {
        public static object ToObject (Type enumType, byte value)
        {
            // The (object) cast selects the object overload of System.Enum.ToObject rather than
            // its typed one.
            return global::System.Enum.ToObject (enumType, (object)value);
        }
        public static object ToObject (Type enumType, short value)
        {
            return global::System.Enum.ToObject (enumType, (object)value);
        }
        public static object ToObject (Type enumType, int value)
        {
            return global::System.Enum.ToObject (enumType, (object)value);
        }
        public static object ToObject (Type enumType, long value)
        {
            return global::System.Enum.ToObject (enumType, (object)value);
        }
        public static object ToObject (Type enumType, sbyte value)
        {
            return global::System.Enum.ToObject (enumType, (object)value);
        }
        public static object ToObject (Type enumType, ushort value)
        {
            return global::System.Enum.ToObject (enumType, (object)value);
        }
        public static object ToObject (Type enumType, uint value)
        {
            return global::System.Enum.ToObject (enumType, (object)value);
        }
        public static object ToObject (Type enumType, ulong value)
        {
            return global::System.Enum.ToObject (enumType, (object)value);
        }
    }
}
