/*
 * Overrides CreateInstance to return a new BuildVersion constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class BuildVersionActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new BuildVersion(System.UIntPtr.Zero);
        }
    }
}
