/*
 * CreateInstance builds a SwrveMessageRenderer through its uint constructor with 0u and returns
 * it.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class MessageRendererFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveMessageRenderer(0u);
        }
    }
}
