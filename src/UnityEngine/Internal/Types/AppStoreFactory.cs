/*
 * Overrides CreateInstance to build a new SwrveAppStore through its uint constructor with 0u; the
 * explicit constructor does nothing.
 */
using Swrve.Messaging;

namespace UnityEngine.Internal.Types
{
    public sealed class AppStoreFactory : InteropTypeBase
    {
        public AppStoreFactory()
        {
            return;
        }

        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveAppStore(0u);
        }
    }
}
