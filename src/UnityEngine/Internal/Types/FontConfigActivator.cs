/*
 * Overrides CreateInstance to return a new FontConfig constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class FontConfigActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new FontConfig(System.UIntPtr.Zero);
        }
    }
}
