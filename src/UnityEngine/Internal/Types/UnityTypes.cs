/*
 * Declares three sealed UnityTypeBase subclasses; only the SmartGlassPlugin one overrides
 * CreateInstance, building a plugin from a zero pointer.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class ObjectUnityType : UnityEngine.Internal.UnityTypeBase
    {
    }
    public sealed class ValueUnityType : UnityEngine.Internal.UnityTypeBase
    {
    }
    public sealed class SmartGlassPluginUnityType : UnityEngine.Internal.UnityTypeBase
    {
        public override object CreateInstance()
        {
            return new global::SELLARIA.WP8.SmartGlassPlugin.SmartGlassPlugin(System.UIntPtr.Zero);
        }
    }
}
