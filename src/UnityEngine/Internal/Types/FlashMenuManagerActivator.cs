/*
 * Overrides CreateInstance to return a new FlashMenuManager constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class FlashMenuManagerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new FlashMenuManager(System.UIntPtr.Zero);
        }
    }
}
