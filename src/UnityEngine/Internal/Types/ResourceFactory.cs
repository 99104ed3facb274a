/*
 * The constructor is empty. CreateInstance builds a SwrveResource through its uint constructor,
 * passing 0u, and returns it.
 */
using Swrve.ResourceManager;

namespace UnityEngine.Internal.Types
{
    public sealed class ResourceFactory : InteropTypeBase
    {
        public ResourceFactory()
        {
            return;
        }

        public override object CreateInstance()
        {
            return new global::Swrve.ResourceManager.SwrveResource(0u);
        }
    }
}
