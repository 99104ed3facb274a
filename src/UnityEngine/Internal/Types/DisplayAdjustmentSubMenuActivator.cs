/*
 * Overrides CreateInstance to return a new DisplayAdjustmentSubMenu constructed with UIntPtr.Zero
 * as argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DisplayAdjustmentSubMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DisplayAdjustmentSubMenu(System.UIntPtr.Zero);
        }
    }
}
