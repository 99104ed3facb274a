/*
 * Overrides CreateInstance to return a new MinigamesAudioEvents constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MinigamesAudioEventsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MinigamesAudioEvents(System.UIntPtr.Zero);
        }
    }
}
