/*
 * CreateInstance builds a SwrveResourceManager through its uint constructor with 0u and returns it
 * as object.
 */
using Swrve.REST;
using Swrve.ResourceManager;

namespace UnityEngine.Internal.Types
{
    public sealed class ResourceManagerFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.ResourceManager.SwrveResourceManager(0u);
        }
    }
}
