/*
 * Overrides CreateInstance to return a new MinigamesCheat constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MinigamesCheatActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MinigamesCheat(System.UIntPtr.Zero);
        }
    }
}
