/*
 * Overrides CreateInstance to return a new ConnectionPopupMenu.ConnectionPopupMenuContext
 * constructed with UIntPtr.Zero as its argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class ConnectionPopupMenuContextActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new ConnectionPopupMenu.ConnectionPopupMenuContext(System.UIntPtr.Zero);
        }
    }
}
