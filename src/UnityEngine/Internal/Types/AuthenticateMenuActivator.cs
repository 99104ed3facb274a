/*
 * Overrides CreateInstance to return a new AuthenticateMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class AuthenticateMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new AuthenticateMenu(System.UIntPtr.Zero);
        }
    }
}
