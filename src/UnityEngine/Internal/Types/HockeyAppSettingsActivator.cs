/*
 * Overrides CreateInstance to return a new HockeyAppSettings constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class HockeyAppSettingsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new HockeyAppSettings(System.UIntPtr.Zero);
        }
    }
}
