/*
 * Overrides CreateInstance to return a new MinigameMenu constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MinigameMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MinigameMenu(System.UIntPtr.Zero);
        }
    }
}
