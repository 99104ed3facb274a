/*
 * Overrides CreateInstance to return a new BuildTargets.Level constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class BuildTargetsLevelActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new BuildTargets.Level(System.UIntPtr.Zero);
        }
    }
}
