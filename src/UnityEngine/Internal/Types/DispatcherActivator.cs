/*
 * Overrides CreateInstance to return a new Dispatcher constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DispatcherActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new Dispatcher(System.UIntPtr.Zero);
        }
    }
}
