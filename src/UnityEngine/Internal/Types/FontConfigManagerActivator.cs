/*
 * Overrides CreateInstance to return a new FontConfigManager constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class FontConfigManagerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new FontConfigManager(System.UIntPtr.Zero);
        }
    }
}
