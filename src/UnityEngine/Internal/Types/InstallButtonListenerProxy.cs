/*
 * Calls OnAction on the ISwrveInstallButtonListener behind the instance handle, passing the UTF-16
 * string from the first args slot. OnAction's result comes back as a new handle.
 */
using System;
using Swrve.Messaging;

namespace UnityEngine.Internal.Types
{
    public sealed class InstallButtonListenerProxy : InteropTypeBase
    {
        public static unsafe long InvokeOnActionWithResult(long instance, long* args)
        {
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.Messaging.ISwrveInstallButtonListener)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnAction(global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)*args)));
        }
    }
}
