/*
 * Overrides CreateInstance to return a new AudioManager constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class AudioManagerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new AudioManager(System.UIntPtr.Zero);
        }
    }
}
