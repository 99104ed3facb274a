/*
 * Maps an integer id to a newly created type object pinned in a GCHandle and returns that handle
 * as a pointer.
 */
namespace UnityEngine.Internal
{
    public static class UnityTypeHandles
    {
        public static System.IntPtr GetUnityType(int id)
        {
            switch(id)
            {
                // Each call allocates a fresh normal handle, which keeps the object alive until
                // the handle is freed.
                case 876: return System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new UnityEngine.Internal.Types.ObjectUnityType()));
                case 877: return System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new UnityEngine.Internal.Types.ValueUnityType()));
                case 878: return System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new UnityEngine.Internal.Types.SmartGlassPluginUnityType()));
                // Any id outside 876 to 878 yields IntPtr.Zero, not an exception.
                default: return System.IntPtr.Zero;
            }
        }
    }
}
