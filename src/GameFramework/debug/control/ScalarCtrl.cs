/*
 * Provides a label that shows a held value as text and refreshes the text whenever the value is
 * set. Null shows as "null"; types listed in the formatter table, here Vector3, use their own
 * formatter, and every other value uses ToString.
 */
using System;
using System.Collections.Generic;
using GameFramework.debug.control;
using GameFramework.reflection;
using UnityEngine;

namespace GameFramework.debug.control
{
public class ScalarCtrl : UI.Label, IValueCtrl
{
    public delegate string OnToString(object obj);

    public ScalarCtrl()
    {
    }

    public object Value
    {
        get
        {
            return _obj;
        }
        set
        {
            _obj = value;
            Text = value == null ? "null" : PerformToString(value);
        }
    }

    private object _obj;

    static Dictionary<System.Type, OnToString> ToStringOverriders = new Dictionary<System.Type,OnToString>() {
            { typeof(Vector3), Vector3Ext.ToString },
        };

    static private string PerformToString(object obj)
    {
        string str = null;
        OnToString overrider = null;
        // The lookup matches the exact runtime type, so a subclass of a listed type falls back to
        // ToString.
        if (ToStringOverriders.TryGetValue(obj.GetType(), out overrider))
        {
            str = overrider(obj);
        }
        else
        {
            str = obj.ToString();
        }
        return str;
    }
}

} // namespace
