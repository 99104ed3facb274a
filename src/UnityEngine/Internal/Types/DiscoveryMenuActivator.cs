/*
 * Overrides CreateInstance to return a new DiscoveryMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DiscoveryMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DiscoveryMenu(System.UIntPtr.Zero);
        }
    }
}
