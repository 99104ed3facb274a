/*
 * Overrides CreateInstance to return a new DisplayModeSelectionMenu constructed with UIntPtr.Zero
 * as argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DisplayModeSelectionMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DisplayModeSelectionMenu(System.UIntPtr.Zero);
        }
    }
}
