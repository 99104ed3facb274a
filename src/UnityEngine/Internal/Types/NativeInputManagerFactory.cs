/*
 * CreateInstance returns a new NativeInputManager made through its uint constructor with the
 * argument 0u.
 */
using Swrve.Input;

namespace UnityEngine.Internal.Types
{
    public sealed class NativeInputManagerFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Input.NativeInputManager(0u);
        }
    }
}
