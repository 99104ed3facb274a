/*
 * Overrides CreateInstance to return a new FlowManager constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class FlowManagerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new FlowManager(System.UIntPtr.Zero);
        }
    }
}
