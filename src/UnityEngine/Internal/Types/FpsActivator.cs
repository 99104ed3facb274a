/*
 * Overrides CreateInstance to return a new FPS constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class FpsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new FPS(System.UIntPtr.Zero);
        }
    }
}
