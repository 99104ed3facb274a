/*
 * Overrides CreateInstance to return a new ConnectionRejectedMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class ConnectionRejectedMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new ConnectionRejectedMenu(System.UIntPtr.Zero);
        }
    }
}
