/*
 * Declares two attributes, one marking fields or properties for inspection and one marking methods
 * for invocation, each allowed at most once per member.
 */
using System;

namespace GameFramework.debug
{

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class DebugMenuInspectAttribute : System.Attribute
{
    /// <summary>
    /// Both arguments default to empty strings, and the private setters fix the values at
    /// construction.
    /// </summary>
    public DebugMenuInspectAttribute( string displayName = "", string category = "")
    {
        DisplayName = displayName;
        Category = category;
    }

    public string Category
    {
        get;
        private set;
    }

    public string DisplayName
    {
        get;
        private set;
    }
}

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public class DebugMenuInvokeAttribute : System.Attribute
{
    public DebugMenuInvokeAttribute(string displayName = "")
    {
        DisplayName = displayName;
    }

    public string DisplayName
    {
        get;
        private set;
    }
}

} // namespace
