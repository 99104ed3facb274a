/*
 * Overrides CreateInstance to return a new MenuScaleformCamera constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MenuScaleformCameraActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MenuScaleformCamera(System.UIntPtr.Zero);
        }
    }
}
