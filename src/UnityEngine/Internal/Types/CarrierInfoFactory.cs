/*
 * CreateInstance returns a fresh DeviceCarrierInfo, built through its uint constructor with 0u.
 */
using Swrve.Device;

namespace UnityEngine.Internal.Types
{
    public sealed class CarrierInfoFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Device.DeviceCarrierInfo(0u);
        }
    }
}
