namespace UnityEngine.Internal.Types {
    /// <summary>
    /// Creates a DiscoveryChannel over a zero native pointer.
    /// </summary>
    public sealed class DiscoveryChannelActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DiscoveryChannel(System.UIntPtr.Zero);
        }
    }
}
