/*
 * Overrides CreateInstance to return a new DebugTools constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DebugToolsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DebugTools(System.UIntPtr.Zero);
        }
    }
}
