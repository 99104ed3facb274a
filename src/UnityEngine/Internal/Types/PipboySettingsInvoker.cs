/*
 * Static entry points, one per IPipboySettings callback, each taking an instance handle and a
 * pointer to an argument block. Each resolves the handle through GCHandledObjects, casts the
 * object to IPipboySettings, makes the matching call and returns -1. Only
 * InvokeOnMobileSettingsLoaded reads the argument block; the other eight ignore args. If the
 * handle names an object of another type, the cast throws InvalidCastException.
 */
using WinRTBridge;

namespace UnityEngine.Internal.Types {
    public sealed class PipboySettingsInvoker : InteropTypeBase {
        
        /// <summary>
        /// args is never dereferenced here, so a null args pointer is accepted.
        /// </summary>
        public static unsafe long InvokeOnChangeConnectionSelected(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnChangeConnectionSelected();
            // -1 is returned on every path that does not throw, whatever the callback did.
            return -1;
        }
        
        public static unsafe long InvokeOnChangeDisplaySelected(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnChangeDisplaySelected();
            return -1;
        }
        
        public static unsafe long InvokeOnEulaLinkSelected(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnEulaLinkSelected();
            return -1;
        }
        
        public static unsafe long InvokeOnFallout4adSelected(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnFallout4adSelected();
            return -1;
        }
        
        /// <summary>
        /// args[0] is itself a handle, resolved like instance and cast to Scaleform.Value before
        /// OnMobileSettingsLoaded runs.
        /// </summary>
        public static unsafe long InvokeOnMobileSettingsLoaded(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnMobileSettingsLoaded(((Scaleform.Value)(GCHandledObjects.GCHandleToObject(*(args)))));
            return -1;
        }
        
        public static unsafe long InvokeOnPrivacyLinkSelected(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnPrivacyLinkSelected();
            return -1;
        }
        
        public static unsafe long InvokeOnReconnectSelected(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnReconnectSelected();
            return -1;
        }
        
        public static unsafe long InvokeOnShelterAdSelected(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnShelterAdSelected();
            return -1;
        }
        
        public static unsafe long InvokeOnTosLinkSelected(long instance, long* args) {
            ((IPipboySettings)(GCHandledObjects.GCHandleToObject(instance))).OnTosLinkSelected();
            return -1;
        }
    }
}
