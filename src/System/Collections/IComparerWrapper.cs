/*
 * Adapts a non-generic IComparer to IComparer<object>, passing each Compare call straight to the
 * wrapped comparer.
 */
using System.Collections;
using System.Collections.Generic;

namespace System.Collections
{
	public class IComparerWrapper : IComparer<object>
	{
		IComparer parent;

		public IComparerWrapper (IComparer comparer)
		{
			this.parent = comparer;
		}

		public int Compare (object x, object y)
		{
			return this.parent.Compare (x, y);
		}
	}
}
