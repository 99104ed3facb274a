// Stand-in for the Scaleform renderer (GFxUnity3D), not the real library: an ActionScript object
// or display object as the renderer stand-in keeps it. Arrays are List<object>; primitives are
// bool, int, uint, double and string; null is AS null and SFExports.Undefined is AS undefined.
using System.Collections.Generic;

namespace GFxUnity3D
{
    public sealed class SFObject
    {
        public SFObject(string className, bool isDisplayObject)
        {
            ClassName = className;
            IsDisplayObject = isDisplayObject;
            Members = new Dictionary<string, object>();
        }

        public string ClassName { get; private set; }

        public bool IsDisplayObject { get; private set; }

        public Dictionary<string, object> Members { get; private set; }
    }
}
