/*
 * Overrides CreateInstance to return a new HockeyAppManager constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class HockeyAppManagerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new HockeyAppManager(System.UIntPtr.Zero);
        }
    }
}
