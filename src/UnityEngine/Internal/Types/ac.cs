/*
 * Exposes IOrderedDictionary index-based operations as static entry points that take an instance
 * handle and a pointer to 64-bit argument slots. Each one resolves the handle to an object, casts
 * it to IOrderedDictionary and reads its arguments from the slots. Object results go back as new
 * handles, and calls with no result return -1.
 */
using System;
using System.Collections.Specialized;
using WinRTBridge;

namespace UnityEngine.Internal.Types
{
    public sealed class ac : InteropTypeBase
    {
        public static unsafe Int64 bp(Int64 instance, Int64* args)
		{
			// UnityEngine.Internal.Types.ac.bp
			return GCHandledObjects.ObjectToGCHandle(((IOrderedDictionary) GCHandledObjects.GCHandleToObject(instance))[*(int*)args]);
		}

        public static unsafe Int64 bq(Int64 instance, Int64* args)
		{
			// UnityEngine.Internal.Types.ac.bq
			return GCHandledObjects.ObjectToGCHandle(((IOrderedDictionary) GCHandledObjects.GCHandleToObject(instance)).GetEnumerator());
		}

        /// <summary>
        /// The first slot is read as an int index, the second as the key handle, and the slot 16
        /// bytes in (args[2]) as the value handle.
        /// </summary>
        public static unsafe Int64 br(Int64 instance, Int64* args)
		{
			// UnityEngine.Internal.Types.ac.br
			((IOrderedDictionary) GCHandledObjects.GCHandleToObject(instance)).Insert(*(int*)args, GCHandledObjects.GCHandleToObject(args[1]), GCHandledObjects.GCHandleToObject(*(Int64*)((byte*)args + 16)));
			return -1;
		}

        public static unsafe Int64 bs(Int64 instance, Int64* args)
		{
			// UnityEngine.Internal.Types.ac.bs
			((IOrderedDictionary) GCHandledObjects.GCHandleToObject(instance)).RemoveAt(*(int*)args);
			return -1;
		}

        /// <summary>
        /// The first slot is the index and the second slot is the handle of the value to store
        /// there.
        /// </summary>
        public static unsafe Int64 bt(Int64 instance, Int64* args)
		{
			// UnityEngine.Internal.Types.ac.bt
			((IOrderedDictionary) GCHandledObjects.GCHandleToObject(instance))[*(int*)args] = GCHandledObjects.GCHandleToObject(args[1]);
			return -1;
		}
	}
}
