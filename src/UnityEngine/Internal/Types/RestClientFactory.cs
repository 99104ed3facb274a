/*
 * CreateInstance returns a new RESTClient built through its uint constructor with the argument 0u.
 */
using Swrve.REST;

namespace UnityEngine.Internal.Types
{
    public sealed class RestClientFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.REST.RESTClient(0u);
        }
    }
}
