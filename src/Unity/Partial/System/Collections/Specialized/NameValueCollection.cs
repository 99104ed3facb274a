/*
 * Gives item get, item set and AllKeys over a value typed only as object, which may be a
 * WebHeaderCollection or a NameValueCollection. Each method tries WebHeaderCollection first and
 * uses its indexer or AllKeys; otherwise it casts to NameValueCollection and calls Get, Set or
 * AllKeys, so another type fails with InvalidCastException.
 */
using System.Net;
using System.Collections.Specialized;

namespace Unity.Partial.System.Collections.Specialized
{
    public static class NameValueCollection
    {
        public static string get_Item(object _this, string item)
        {
            var nvc = _this as WebHeaderCollection;
            if (nvc != null)
            {
                return nvc[item];
            }

            // Get returns null when no entry has this name.
            return ((global::System.Collections.Specialized.NameValueCollection)_this).Get(item);
        }

        public static void set_Item(object _this, string item, string value)
        {
            var nvc = _this as WebHeaderCollection;
            if (nvc != null)
            {
                nvc[item] = value;
                return;
            }

            ((global::System.Collections.Specialized.NameValueCollection)_this).Set(item, value);
        }

        public static string[] get_AllKeys(object _this)
        {
            var nvc = _this as WebHeaderCollection;
            if (nvc != null)
            {
                return nvc.AllKeys;
            }

            return ((global::System.Collections.Specialized.NameValueCollection)_this).AllKeys;
        }
    }
}
