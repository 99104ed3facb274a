/*
 * Overrides CreateInstance to return a new AudioEvents constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class AudioEventsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new AudioEvents(System.UIntPtr.Zero);
        }
    }
}
