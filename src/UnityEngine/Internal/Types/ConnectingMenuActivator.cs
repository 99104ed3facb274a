/*
 * Overrides CreateInstance to return a new ConnectingMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class ConnectingMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new ConnectingMenu(System.UIntPtr.Zero);
        }
    }
}
