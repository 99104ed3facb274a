/*
 * Overrides CreateInstance to return a new CaseSensitiveAssetsDictionary constructed with
 * UIntPtr.Zero as argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class CaseSensitiveAssetsDictionaryActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new CaseSensitiveAssetsDictionary(System.UIntPtr.Zero);
        }
    }
}
