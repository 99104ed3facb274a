/*
 * Static entry points drive an ISwrveMessageAnimator for handle-based callers. Each stub resolves
 * the animator from the instance handle and resolves one argument from the handle in the first
 * args slot. It then casts that argument to SwrveButton or SwrveMessageFormat, as the target
 * member requires.
 */
using UnityEngine;

namespace UnityEngine.Internal.Types
{
    public sealed class MessageAnimatorProxy : InteropTypeBase
    {
        public static unsafe long AnimateButton2(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveMessageAnimator)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).AnimateButton((global::Swrve.Messaging.SwrveButton)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            // AnimateButton is void, so -1 stands in for a result handle. The next two stubs and
            // InitMessage2 do the same.
            return -1L;
        }

        public static unsafe long AnimateButtonPressed2(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveMessageAnimator)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).AnimateButtonPressed((global::Swrve.Messaging.SwrveButton)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            return -1L;
        }

        public static unsafe long AnimateMessage2(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveMessageAnimator)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).AnimateMessage((global::Swrve.Messaging.SwrveMessageFormat)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            return -1L;
        }

        /// <summary>
        /// InitMessage and AnimateMessage take the same SwrveMessageFormat argument layout. The
        /// stubs differ only in which member they call.
        /// </summary>
        public static unsafe long InitMessage2(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveMessageAnimator)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).InitMessage((global::Swrve.Messaging.SwrveMessageFormat)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            return -1L;
        }

        public static unsafe long IsMessageDismissed2(long instance, long* args)
        {
            // IsMessageDismissed2 is the only stub here that returns a value. The dismissed result
            // is wrapped by ObjectToGCHandle, so the caller receives a handle, not the raw value.
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.Messaging.ISwrveMessageAnimator)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).IsMessageDismissed((global::Swrve.Messaging.SwrveMessageFormat)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args)));
        }
    }
}
