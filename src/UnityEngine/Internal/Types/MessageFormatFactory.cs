/*
 * CreateInstance returns a new SwrveMessageFormat built with its uint constructor and 0u.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class MessageFormatFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveMessageFormat(0u);
        }
    }
}
