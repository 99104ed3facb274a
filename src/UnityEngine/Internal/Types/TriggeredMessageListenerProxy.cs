/*
 * Forwards two ISwrveTriggeredMessageListener calls from handle-based callers.
 * DismissCurrentMessage ignores args, while OnMessageTriggered resolves the first args slot to a
 * SwrveMessage. Both members are void, so each stub returns -1.
 */
using UnityEngine;

namespace UnityEngine.Internal.Types
{
    public sealed class TriggeredMessageListenerProxy : InteropTypeBase
    {
        public static unsafe long InvokeDismissCurrentMessage(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveTriggeredMessageListener)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).DismissCurrentMessage();
            return -1L;
        }

        public static unsafe long InvokeOnMessageTriggered(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveTriggeredMessageListener)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnMessageTriggered((global::Swrve.Messaging.SwrveMessage)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            return -1L;
        }
    }
}
