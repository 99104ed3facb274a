/*
 * Overrides CreateInstance to return a new IPListMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class IpListMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new IPListMenu(System.UIntPtr.Zero);
        }
    }
}
