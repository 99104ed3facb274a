/*
 * An interop type with only an empty public constructor.
 */
using Swrve.Messaging;

namespace UnityEngine.Internal.Types
{
    public sealed class MarkerTypeProxy : InteropTypeBase
    {
        public MarkerTypeProxy()
        {
            return;
        }
    }
}
