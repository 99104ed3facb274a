/*
 * CreateInstance returns a new Base64EncodedReceipt, built through its uint constructor with the
 * argument 0u.
 */
using Swrve.IAP;

namespace UnityEngine.Internal.Types
{
    public sealed class Base64ReceiptFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.IAP.Base64EncodedReceipt(0u);
        }
    }
}
