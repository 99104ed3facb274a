/*
 * Overrides CreateInstance to return a new FlowState constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class FlowStateActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new FlowState(System.UIntPtr.Zero);
        }
    }
}
