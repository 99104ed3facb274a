/*
 * Overrides CreateInstance to return a new DisplayAdjustmentMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DisplayAdjustmentMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DisplayAdjustmentMenu(System.UIntPtr.Zero);
        }
    }
}
