namespace UnityEngine.Internal.Types {
    /// <summary>
    /// Creates a DiscoveryChannelBase over a zero native pointer.
    /// </summary>
    public sealed class DiscoveryChannelBaseActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DiscoveryChannelBase(System.UIntPtr.Zero);
        }
    }
}
