/*
 * Declares an empty public constructor; CreateInstance returns a new cy built from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class CyActivator : InteropTypeBase {
        public CyActivator() {
        }
        
        public override object CreateInstance() {
            return new cy(System.UIntPtr.Zero);
        }
    }
}
