/*
 * Resolves the IapReceipt behind the instance handle and calls GetBase64EncodedReceipt. The result
 * comes back as a new handle, and args is not read.
 */
using Swrve.IAP;

namespace UnityEngine.Internal.Types
{
    public sealed class IapReceiptProxy : InteropTypeBase
    {
        public static unsafe long GetBase64EncodedReceipt2(long instance, long* args)
        {
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.IAP.IapReceipt)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetBase64EncodedReceipt());
        }
    }
}
