/*
 * GET and POST return IEnumerator for coroutine-style stepping and report a RESTResponse through
 * the listener.
 */
using System.Collections;
using System.Collections.Generic;

using Swrve.Helpers;

namespace Swrve.REST
{
    public interface IRESTClient
    {
        IEnumerator Get(string url, System.Action<RESTResponse> listener);
        IEnumerator Post(string url, byte[] encodedData, Dictionary<string,string> headers, System.Action<RESTResponse> listener);
    }
}
