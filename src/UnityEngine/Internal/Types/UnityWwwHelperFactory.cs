/*
 * CreateInstance builds a UnityWwwHelper through its uint constructor with 0u and returns it.
 */
using Swrve.Helpers;

namespace UnityEngine.Internal.Types
{
    public sealed class UnityWwwHelperFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Helpers.UnityWwwHelper(0u);
        }
    }
}
