/*
 * Sealed InteropTypeBase subclass whose only member is an empty constructor.
 */
namespace UnityEngine.Internal.Types {
    public sealed class ParameterlessActivator2 : InteropTypeBase {
        public ParameterlessActivator2() {
        }
    }
}
