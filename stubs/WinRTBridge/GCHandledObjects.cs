// Stand-in for Unity's WP8 bridge (WinRTBridge.dll): object handles over GCHandle, as the engine
// glue passes managed objects to and from the engine.
using System;
using System.Runtime.InteropServices;

namespace WinRTBridge
{
    public static class GCHandledObjects
    {
        /// <summary>
        /// A handle that keeps the object alive until it is freed; null gives 0.
        /// </summary>
        public static long ObjectToGCHandle(object obj)
        {
            return obj == null ? 0L : GCHandle.ToIntPtr(GCHandle.Alloc(obj)).ToInt64();
        }

        public static object GCHandleToObject(long handle)
        {
            return handle == 0L ? null : GCHandle.FromIntPtr(new IntPtr(handle)).Target;
        }

        public static object GCHandleToPinnedArrayObject(long handle)
        {
            return GCHandleToObject(handle);
        }
    }
}
