/*
 * Overrides CreateInstance to return a new MockDiscoveryChannel constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MockDiscoveryChannelActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MockDiscoveryChannel(System.UIntPtr.Zero);
        }
    }
}
