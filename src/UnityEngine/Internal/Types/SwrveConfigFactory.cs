/*
 * CreateInstance returns a new SwrveConfig built with its uint constructor and 0u.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class SwrveConfigFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.SwrveConfig(0u);
        }
    }
}
