/*
 * Overrides CreateInstance to return a new ConnectionPopupMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class ConnectionPopupMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new ConnectionPopupMenu(System.UIntPtr.Zero);
        }
    }
}
