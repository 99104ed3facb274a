/*
 * Overrides CreateInstance to return a new ConnectionFailedMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class ConnectionFailedMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new ConnectionFailedMenu(System.UIntPtr.Zero);
        }
    }
}
