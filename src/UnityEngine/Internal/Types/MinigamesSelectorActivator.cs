/*
 * Overrides CreateInstance to return a new MinigamesSelector constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MinigamesSelectorActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MinigamesSelector(System.UIntPtr.Zero);
        }
    }
}
