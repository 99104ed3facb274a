/*
 * Overrides CreateInstance to return a new ByteBuffer constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class ByteBufferActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new ByteBuffer(System.UIntPtr.Zero);
        }
    }
}
