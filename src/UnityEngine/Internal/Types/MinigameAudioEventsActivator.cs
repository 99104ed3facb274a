/*
 * Overrides CreateInstance to return a new MinigameAudioEvents constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MinigameAudioEventsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MinigameAudioEvents(System.UIntPtr.Zero);
        }
    }
}
