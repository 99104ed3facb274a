/*
 * Overrides CreateInstance to return a new HardwareDisplaySettings constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class HardwareDisplaySettingsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new HardwareDisplaySettings(System.UIntPtr.Zero);
        }
    }
}
