/*
 * Overrides CreateInstance to return a new DisplaySetupManager constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DisplaySetupManagerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DisplaySetupManager(System.UIntPtr.Zero);
        }
    }
}
