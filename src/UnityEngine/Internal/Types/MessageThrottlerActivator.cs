/*
 * Overrides CreateInstance to return a new MessageThrottler constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MessageThrottlerActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MessageThrottler(System.UIntPtr.Zero);
        }
    }
}
