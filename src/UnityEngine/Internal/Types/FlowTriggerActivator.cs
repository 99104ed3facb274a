/*
 * Overrides CreateInstance to return a new FlowTrigger constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class FlowTriggerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new FlowTrigger(System.UIntPtr.Zero);
        }
    }
}
