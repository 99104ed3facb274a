/*
 * CreateInstance returns a fresh RawReceipt, made through its uint constructor with 0u.
 */
using Swrve.IAP;

namespace UnityEngine.Internal.Types
{
    public sealed class RawReceiptFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.IAP.RawReceipt(0u);
        }
    }
}
