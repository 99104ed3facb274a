/*
 * Overrides CreateInstance to return a new DisplaySetupMovie constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class DisplaySetupMovieActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new DisplaySetupMovie(System.UIntPtr.Zero);
        }
    }
}
