/*
 * Overrides CreateInstance to return a new DisplayInstructionMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DisplayInstructionMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DisplayInstructionMenu(System.UIntPtr.Zero);
        }
    }
}
