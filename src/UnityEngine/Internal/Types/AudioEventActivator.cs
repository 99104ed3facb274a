/*
 * Overrides CreateInstance to return a new AudioEvent constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class AudioEventActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new AudioEvent(System.UIntPtr.Zero);
        }
    }
}
