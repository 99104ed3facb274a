/*
 * Overrides CreateInstance to return a new MockNetworkChannel constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MockNetworkChannelActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MockNetworkChannel(System.UIntPtr.Zero);
        }
    }
}
