/*
 * Reads Count from an object that may be a WebHeaderCollection or a NameObjectCollectionBase,
 * trying WebHeaderCollection first; another type fails the cast with InvalidCastException.
 */
using System.Net;
using System.Collections.Specialized;

namespace Unity.Partial.System.Collections.Specialized
{
    public static class NameObjectCollectionBase
    {
        public static int get_Count(object _this)
        {
            var nvc = _this as WebHeaderCollection;
            if (nvc != null)
            {
                return nvc.Count;
            }

            return ((global::System.Collections.Specialized.NameObjectCollectionBase)_this).Count;
        }
    }
}
