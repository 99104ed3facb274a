/*
 * Overrides CreateInstance to return a new MinigameMovie constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MinigameMovieActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MinigameMovie(System.UIntPtr.Zero);
        }
    }
}
