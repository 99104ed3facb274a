/*
 * Declares a field-only marker attribute, not inherited, with no members.
 */
using System;
using System.Runtime.InteropServices;
namespace System
{
    [ComVisible(true)]
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public class NonSerializedAttribute : Attribute
    {
    }
}
