/*
 * Calls Get on the IRESTClient behind the instance handle. The first args slot points to a UTF-16
 * string, the second slot holds a handle to an Action<RESTResponse> callback, and Get's result
 * returns as a new handle.
 */
using Swrve.REST;

namespace UnityEngine.Internal.Types
{
    public sealed class RestClientProxy : InteropTypeBase
    {
        public static unsafe long InvokeGet(long instance, long* args)
        {
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.REST.IRESTClient)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Get(global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)*args), (global::System.Action<global::Swrve.REST.RESTResponse>)global::WinRTBridge.GCHandledObjects.GCHandleToObject(args[1])));
        }
    }
}
