/*
 * CreateInstance builds a SwrveMessage through its uint constructor, passing 0u, and returns it.
 */
using Swrve.REST;
using Swrve.Messaging;
using UnityEngine;

namespace UnityEngine.Internal.Types
{
    public sealed class MessageFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveMessage(0u);
        }
    }
}
