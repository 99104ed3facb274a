/*
 * Overrides CreateInstance to return a new ConnectionSuccessfulMenu constructed with UIntPtr.Zero
 * as argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class ConnectionSuccessfulMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new ConnectionSuccessfulMenu(System.UIntPtr.Zero);
        }
    }
}
