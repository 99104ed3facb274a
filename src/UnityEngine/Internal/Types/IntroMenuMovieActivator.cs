/*
 * Overrides CreateInstance to return a new IntroMenuMovie constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class IntroMenuMovieActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new IntroMenuMovie(System.UIntPtr.Zero);
        }
    }
}
