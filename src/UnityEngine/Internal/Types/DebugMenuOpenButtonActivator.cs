/*
 * Overrides CreateInstance to return a new DebugMenuOpenButton constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DebugMenuOpenButtonActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DebugMenuOpenButton(System.UIntPtr.Zero);
        }
    }
}
