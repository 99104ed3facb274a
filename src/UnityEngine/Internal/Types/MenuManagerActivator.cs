/*
 * Overrides CreateInstance to return a new MenuManager constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MenuManagerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MenuManager(System.UIntPtr.Zero);
        }
    }
}
