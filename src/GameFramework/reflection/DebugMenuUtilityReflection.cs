/*
 * Reflection helpers that let callers read, write and get the type of a member without caring
 * whether it is a field or a property. The PropertyInfo extensions supply GetValue and SetValue
 * without an index argument. MemberValueInfo wraps a single member and checks its kind on each
 * call to pick the matching reflection API.
 */
using System.Reflection;

namespace GameFramework.reflection
{

public static class PropertyInfoExt
{
    public static object GetValue(this PropertyInfo property, object instance)
    {
        // A null index array is what non-indexed properties take.
        return property.GetValue(instance, null);
    }

    public static void SetValue(this PropertyInfo property, object instance, object value)
    {
        property.SetValue(instance, value, null);
    }
}

public class MemberValueInfo
{
    public MemberValueInfo(PropertyInfo property)
    {
        _memberInfo = property;
    }

    public MemberValueInfo(FieldInfo field)
    {
        _memberInfo = field;
    }

    /// <summary>
    /// Each of these two accessors returns null when the wrapped member is of the other kind.
    /// </summary>
    public PropertyInfo PropertyInfo
    {
        get
        {
            return _memberInfo as PropertyInfo;
        }
    }

    public FieldInfo FieldInfo
    {
        get
        {
            return _memberInfo as FieldInfo;
        }
    }

    public System.Type MemberValueType
    {
        get
        {
            if (_memberInfo is PropertyInfo)
            {
                return PropertyInfo.PropertyType;
            }
            // Anything that is not a property is treated as a field.
            return FieldInfo.FieldType;
        }
    }

    public object GetValue(object instance)
    {
        if (_memberInfo is PropertyInfo)
        {
            return PropertyInfo.GetValue(instance);
        }
        return FieldInfo.GetValue(instance);
    }

    public void SetValue(object instance, object value)
    {
        if (_memberInfo is PropertyInfo)
        {
            PropertyInfo.SetValue(instance, value);
        }
        else
        {
            FieldInfo.SetValue(instance, value);
        }
    }

    public string Name
    {
        get
        {
            if (_memberInfo is PropertyInfo)
            {
                return PropertyInfo.Name;
            }
            return FieldInfo.Name;
        }
    }

    private MemberInfo _memberInfo;
}

}
