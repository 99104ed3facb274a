/*
 * Overrides CreateInstance to return a new LocalizedStringEntry constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class LocalizedStringEntryActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new LocalizedStringEntry(System.UIntPtr.Zero);
        }
    }
}
