/*
 * Overrides CreateInstance to return a new MinigameTutorialOverlayMenu constructed with
 * UIntPtr.Zero as argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MinigameTutorialOverlayMenuActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MinigameTutorialOverlayMenu(System.UIntPtr.Zero);
        }
    }
}
