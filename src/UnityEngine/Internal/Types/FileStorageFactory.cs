/*
 * CreateInstance builds a SwrveFileStorage through its uint constructor with 0u and returns it.
 */
using Swrve.Storage;

namespace UnityEngine.Internal.Types
{
    public sealed class FileStorageFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Storage.SwrveFileStorage(0u);
        }
    }
}
