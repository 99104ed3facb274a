/*
 * Resolves the ISwrveCustomButtonListener from the instance handle and calls OnAction with the
 * UTF-16 string that the first args slot points to.
 */
using System;
using Swrve.Messaging;
using UnityEngine;

namespace UnityEngine.Internal.Types
{
    public sealed class CustomButtonListenerProxy : InteropTypeBase
    {
        public static unsafe long InvokeOnAction(long instance, long* args)
        {
            ((global::Swrve.Messaging.ISwrveCustomButtonListener)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnAction(global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)*args));
            // OnAction returns nothing, so the stub returns -1 instead of a handle.
            return -1L;
        }
    }
}
