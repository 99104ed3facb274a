/*
 * Declares a marker attribute with no members for classes, structs, enums and delegates, not
 * inherited.
 */
using System;
using System.Runtime.InteropServices;
namespace System
{
    [ComVisible(true)]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Delegate, Inherited = false)]
    public class SerializableAttribute : Attribute
    {
    }
}
