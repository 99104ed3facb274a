/*
 * Overrides CreateInstance to return a new MinigameTutorialOverlayMovie constructed with
 * UIntPtr.Zero as argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MinigameTutorialOverlayMovieActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MinigameTutorialOverlayMovie(System.UIntPtr.Zero);
        }
    }
}
