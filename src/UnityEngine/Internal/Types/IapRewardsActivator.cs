/*
 * Overrides CreateInstance to return a new IapRewards constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class IapRewardsActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new IapRewards(System.UIntPtr.Zero);
        }
    }
}
