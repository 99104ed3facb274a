/*
 * Overrides CreateInstance to return a new MenuMovie constructed from UIntPtr.Zero.
 */
namespace UnityEngine.Internal.Types {
    public sealed class MenuMovieActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new MenuMovie(System.UIntPtr.Zero);
        }
    }
}
