/*
 * Relays the three ISwrveMessageListener callbacks to the listener behind the instance handle.
 * Each stub resolves the handle in the first args slot to a SwrveMessageFormat and passes it on. A
 * cast throws InvalidCastException if either handle resolves to an object of another type.
 */
using Swrve.Messaging;
using UnityEngine;
using SwrveMessageFormat = Swrve.Messaging.SwrveMessageFormat;

namespace UnityEngine.Internal.Types
{
    public sealed class MessageListenerProxy : InteropTypeBase
    {
        public static unsafe long InvokeOnDismiss(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveMessageListener)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnDismiss((global::Swrve.Messaging.SwrveMessageFormat)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            // OnDismiss is void, so the stub returns -1 instead of a result handle.
            return -1L;
        }

        public static unsafe long InvokeOnShow(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveMessageListener)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnShow((global::Swrve.Messaging.SwrveMessageFormat)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            return -1L;
        }

        /// <summary>
        /// Forwards to OnShowing, which is a separate member from OnShow above despite the similar
        /// name.
        /// </summary>
        public static unsafe long InvokeOnShowing(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveMessageListener)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnShowing((global::Swrve.Messaging.SwrveMessageFormat)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            return -1L;
        }
    }
}
