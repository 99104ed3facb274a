/*
 * Overrides CreateInstance to return a new HardwareDisplayPresets.PresetEntry constructed with
 * UIntPtr.Zero as argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class HardwareDisplayPresetEntryActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new HardwareDisplayPresets.PresetEntry(System.UIntPtr.Zero);
        }
    }
}
