namespace UnityEngine.Internal.Types {
    /// <summary>
    /// Creates the SmartGlass API over a zero native pointer.
    /// </summary>
    public sealed class BaseSmartGlassApiActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new SmartGlassAPI(System.UIntPtr.Zero);
        }
    }
}
