/*
 * CreateInstance builds a SwrveCampaign with its uint constructor, passing 0u, and returns it.
 */
using Swrve.Messaging;

namespace UnityEngine.Internal.Types
{
    public sealed class CampaignFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveCampaign(0u);
        }
    }
}
