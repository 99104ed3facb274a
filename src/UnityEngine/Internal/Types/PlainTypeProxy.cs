/*
 * An interop type with nothing beyond an empty public constructor.
 */
using UnityEngine;

namespace UnityEngine.Internal.Types
{
    public sealed class PlainTypeProxy : InteropTypeBase
    {
        public PlainTypeProxy()
        {
            return;
        }
    }
}
