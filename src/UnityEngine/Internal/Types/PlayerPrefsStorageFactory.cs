/*
 * CreateInstance builds a SwrvePlayerPrefsStorage through its uint constructor, passing 0u, and
 * returns it as object.
 */
using Swrve.Storage;

namespace UnityEngine.Internal.Types
{
    public sealed class PlayerPrefsStorageFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Storage.SwrvePlayerPrefsStorage(0u);
        }
    }
}
