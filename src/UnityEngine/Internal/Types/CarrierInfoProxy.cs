/*
 * Static stubs let handle-based callers read an ICarrierInfo. Each stub turns the instance handle
 * back into the object with GCHandleToObject and calls one getter. It then wraps that getter's
 * result in a new handle with ObjectToGCHandle. None of the stubs reads args.
 */
using Swrve.Device;

namespace UnityEngine.Internal.Types
{
    public sealed class CarrierInfoProxy : InteropTypeBase
    {
        public static unsafe long GetCarrierCode2(long instance, long* args)
        {
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.Device.ICarrierInfo)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetCarrierCode());
        }

        public static unsafe long GetIsoCountryCode2(long instance, long* args)
        {
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.Device.ICarrierInfo)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetIsoCountryCode());
        }

        /// <summary>
        /// This stub forwards to GetName, although its own name says carrier name.
        /// </summary>
        public static unsafe long GetCarrierName(long instance, long* args)
        {
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.Device.ICarrierInfo)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetName());
        }
    }
}
