/*
 * Overrides CreateInstance to return a new FileLoader constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class FileLoaderActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new FileLoader(System.UIntPtr.Zero);
        }
    }
}
