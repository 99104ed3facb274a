/*
 * Static stubs answer input queries against the IInputManager behind the instance handle. The
 * button-state stubs forward a button index to GetMouseButtonDown or GetMouseButtonUp. The
 * position stub calls GetMousePosition. Every result is handed back as a new handle from
 * ObjectToGCHandle, not as a raw value.
 */
using Swrve.Input;

namespace UnityEngine.Internal.Types
{
    public sealed class InputManagerProxy : InteropTypeBase
    {
        public static unsafe long GetMouseButtonDownState(long instance, long* args)
        {
            // The button index is the first four bytes of the first args slot, read as an int
            // rather than as the full long.
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.Input.IInputManager)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetMouseButtonDown(*(int*)args));
        }

        public static unsafe long GetMouseButtonUpState(long instance, long* args)
        {
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.Input.IInputManager)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetMouseButtonUp(*(int*)args));
        }

        public static unsafe long GetMousePositionValue(long instance, long* args)
        {
            // Takes no arguments, so only the instance handle is used.
            return global::WinRTBridge.GCHandledObjects.ObjectToGCHandle(((global::Swrve.Input.IInputManager)global::WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).GetMousePosition());
        }
    }
}
