// Stand-in for Scaleform's ExternalInterface (an ActionScript call into the host), not the real
// library. The start program delivers the call a movie would make.
using System;
using GFxUnity3D;

namespace Scaleform.GFx
{
    public static class ExternalInterface
    {
        /// <summary>
        /// Movie movieId calls methodName of its C# Movie object, as ExternalInterface.call does in
        /// ActionScript. Each argument (SFObject, List&lt;object&gt;, string, number, bool, null or
        /// SFExports.Undefined) is handed over as a Value, objects and arrays watched as
        /// "methodName[i]". False when the movie or method is missing. A call that throws is logged,
        /// as the engine logs an Update that throws, and the frame goes on.
        /// </summary>
        public static bool Call(long movieId, string methodName, params object[] args)
        {
            Movie movie = SFManager.FindMovie(movieId);
            Value[] values = new Value[args.Length];
            for (int i = 0; i < args.Length; ++i)
            {
                SFValueManagedWP8 v = SFExports.CreateValue(movieId, args[i], methodName + "[" + i + "]");
                values[i] = new Value((IntPtr)v.DataPtr, (Value.ValueType)v.type, movieId);
            }
            try
            {
                bool found = SFManager.InvokeMethod(movie, methodName, values);
                if (!found)
                {
                    Console.WriteLine("[Scaleform] movie {0}: no C# method {1} taking {2} arguments", movieId, methodName, args.Length);
                }
                return found;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return true;
            }
            finally
            {
                foreach (Value value in values)
                {
                    value.Dispose();
                }
            }
        }
    }
}
