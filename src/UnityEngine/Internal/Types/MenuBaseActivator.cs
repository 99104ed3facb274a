/*
 * Overrides CreateInstance to return a new MenuBase constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MenuBaseActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MenuBase(System.UIntPtr.Zero);
        }
    }
}
