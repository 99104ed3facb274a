namespace UnityEngine.Internal.Types {
    /// <summary>
    /// Creates a socket discovery channel over a zero native pointer.
    /// </summary>
    public sealed class DiscoveryChannelBaseActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new SocketDiscoveryChannel(System.UIntPtr.Zero);
        }
    }
}
