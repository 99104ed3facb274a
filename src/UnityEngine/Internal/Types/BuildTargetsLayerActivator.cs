/*
 * Overrides CreateInstance to return a new BuildTargets.Layer constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class BuildTargetsLayerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new BuildTargets.Layer(System.UIntPtr.Zero);
        }
    }
}
