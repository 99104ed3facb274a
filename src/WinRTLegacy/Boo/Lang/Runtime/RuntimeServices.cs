using System;

namespace WinRTLegacy.Boo.Lang.Runtime {
    public class RuntimeServices {
        public static bool ToBool(object o)
        {
            // Convert.ToBoolean returns false for null and throws for values it cannot convert.
            return Convert.ToBoolean(o);
        }
    } // ends RuntimeServices class
} // ends namespace
