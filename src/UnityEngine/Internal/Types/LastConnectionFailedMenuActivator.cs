/*
 * Overrides CreateInstance to return a new LastConnectionFailedMenu constructed with UIntPtr.Zero
 * as argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class LastConnectionFailedMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new LastConnectionFailedMenu(System.UIntPtr.Zero);
        }
    }
}
