/*
 * Exposes ISwrveStorage to handle-based callers. Each stub resolves the storage object from the
 * instance handle. It reads string arguments from consecutive args slots, where each slot is a
 * pointer to a UTF-16 string that Marshal.PtrToStringUni decodes. The two load stubs take two
 * strings and return the loaded value as a new handle. Remove takes two strings, while Save and
 * SaveSecure take three. The void members return -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Internal.Types
{
    public sealed class SwrveStorageProxy : InteropTypeBase
    {
        public static unsafe long LoadStoredValue(long instance, long* args)
        {
            // Slot 0 and slot 1 map, in that order, to Load's first and second parameters. A zero
            // pointer in either slot becomes a null string, because PtrToStringUni returns null
            // for IntPtr.Zero.
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.ISwrveStorage)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Load(global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)*args), global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)args[1])));
        }

        public static unsafe long LoadSecureValue(long instance, long* args)
        {
            // Uses the same two-slot layout as LoadStoredValue but forwards to LoadSecure.
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.ISwrveStorage)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).LoadSecure(global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)*args), global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)args[1])));
        }

        public static unsafe long RemoveStoredValue(long instance, long* args)
        {
            ((global::Swrve.ISwrveStorage)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Remove(global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)*args), global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)args[1]));
            // Remove is void, so -1 is returned in place of a handle.
            return -1L;
        }

        public static unsafe long SaveStoredValue(long instance, long* args)
        {
            ((global::Swrve.ISwrveStorage)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).Save(global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)*args), global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)args[1]), global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)args[2]));
            // Three string slots, args[0] through args[2], are read here, so the caller must
            // supply at least three slots.
            return -1L;
        }

        public static unsafe long SaveSecureValue(long instance, long* args)
        {
            ((global::Swrve.ISwrveStorage)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).SaveSecure(global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)*args), global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)args[1]), global::System.Runtime.InteropServices.Marshal.PtrToStringUni((System.IntPtr)(void*)args[2]));
            // Uses the same three-slot layout as SaveStoredValue but forwards to SaveSecure.
            return -1L;
        }

        public static unsafe long SetSecureFailedListener2(long instance, long* args)
        {
            ((global::Swrve.ISwrveStorage)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).SetSecureFailedListener((global::System.Action)global::WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
            // The single argument is a handle, not a string pointer. It must resolve to a
            // System.Action, or the cast throws.
            return -1L;
        }
    }
}
