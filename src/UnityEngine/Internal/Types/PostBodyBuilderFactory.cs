/*
 * CreateInstance returns a new PostBodyBuilder built through its uint constructor with 0u.
 */
using Swrve.Helpers;

namespace UnityEngine.Internal.Types
{
    public sealed class PostBodyBuilderFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Helpers.PostBodyBuilder(0u);
        }
    }
}
