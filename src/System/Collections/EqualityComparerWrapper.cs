/*
 * Adapts a non-generic IEqualityComparer to IEqualityComparer<object> by passing Equals and
 * GetHashCode unchanged to the comparer given at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Collections
{
	internal class EqualityComparerWrapper : IEqualityComparer<object>
	{
		readonly IEqualityComparer parent;

		public EqualityComparerWrapper (IEqualityComparer comparer)
		{
			this.parent = comparer;
		}

		public bool Equals (object x, object y)
		{
			return this.parent.Equals (x, y);
		}

		public int GetHashCode (object obj)
		{
			return this.parent.GetHashCode (obj);
		}
	}
}
