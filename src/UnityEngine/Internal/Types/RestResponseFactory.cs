/*
 * The constructor is empty. CreateInstance builds a RESTResponse through its uint constructor,
 * passing 0u, and returns it as object.
 */
using Swrve.Helpers;
using Swrve.REST;
using UnityEngine;

namespace UnityEngine.Internal.Types
{
    public sealed class RestResponseFactory : InteropTypeBase
    {
        public RestResponseFactory()
        {
            return;
        }

        public override object CreateInstance()
        {
            return new global::Swrve.REST.RESTResponse(0u);
        }
    }
}
