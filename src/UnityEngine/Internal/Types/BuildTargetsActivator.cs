/*
 * Overrides CreateInstance to return a new BuildTargets constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class BuildTargetsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new BuildTargets(System.UIntPtr.Zero);
        }
    }
}
