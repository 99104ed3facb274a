/*
 * Overrides CreateInstance to return a new HockeyAppIOS constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class HockeyAppIosActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new HockeyAppIOS(System.UIntPtr.Zero);
        }
    }
}
