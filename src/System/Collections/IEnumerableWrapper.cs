/*
 * Exposes a non-generic ICollection as IEnumerable<object>; each enumeration asks the collection
 * for a fresh enumerator and wraps it in IEnumeratorWrapper.
 */
using System.Collections;
using System.Collections.Generic;

namespace System.Collections
{
	internal class IEnumerableWrapper : IEnumerable<object>
	{
		ICollection parent;

		public IEnumerableWrapper (ICollection collection)
		{
			this.parent = collection;
		}

		public IEnumerator<object> GetEnumerator ()
		{
            return new IEnumeratorWrapper(this.parent.GetEnumerator());
		}

        /// <summary>
        /// Non-generic callers get the same wrapped enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
