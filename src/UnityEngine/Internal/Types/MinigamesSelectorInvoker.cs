/*
 * Static entry points taking an instance handle and an argument pointer; each resolves the handle
 * via GCHandledObjects, casts it to IMinigamesSelector, forwards the call and returns -1.
 */
using System.Runtime.InteropServices;
using WinRTBridge;

namespace UnityEngine.Internal.Types {
    using System;
    
    
    public sealed class MinigamesSelectorInvoker : InteropTypeBase {
        
        /// <summary>
        /// Reads args[0] as a pointer to a null-terminated UTF-16 string.
        /// </summary>
        public static unsafe long InvokeOnHolotapeGameSelected(long instance, long* args) {
            ((IMinigamesSelector)(GCHandledObjects.GCHandleToObject(instance))).OnHolotapeGameSelected(Marshal.PtrToStringUni(*((IntPtr*)(args))));
            return -1;
        }
        
        /// <summary>
        /// Here args[0] is a second handle, resolved to a Scaleform.Value.
        /// </summary>
        public static unsafe long InvokeOnHolotapeGamesSelected(long instance, long* args) {
            ((IMinigamesSelector)(GCHandledObjects.GCHandleToObject(instance))).OnHolotapeGamesSelected(((Scaleform.Value)(GCHandledObjects.GCHandleToObject(*(args)))));
            return -1;
        }
    }
}
