/*
 * Overrides CreateInstance to return a new HockeyAppAndroid constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class HockeyAppAndroidActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new HockeyAppAndroid(System.UIntPtr.Zero);
        }
    }
}
