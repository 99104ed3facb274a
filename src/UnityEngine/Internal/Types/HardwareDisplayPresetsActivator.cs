/*
 * Overrides CreateInstance to return a new HardwareDisplayPresets constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class HardwareDisplayPresetsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new HardwareDisplayPresets(System.UIntPtr.Zero);
        }
    }
}
