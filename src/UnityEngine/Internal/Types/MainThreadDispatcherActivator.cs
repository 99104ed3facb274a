/*
 * Overrides CreateInstance to return a new MainThreadDispatcher constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MainThreadDispatcherActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MainThreadDispatcher(System.UIntPtr.Zero);
        }
    }
}
