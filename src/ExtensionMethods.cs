/*
 * Builds a new list holding the same elements in the same order.
 */
using System.Collections.Generic;

static class ExtensionMethods
{
	public static List<T> ShallowCopy<T>(this List<T> list)
	{
		List<T> ret = new List<T>(list.Count);
		
		for (int i = 0; i < list.Count; i++)
		{
			ret.Add(list[i]);
		}
		
		return ret;
	}
}
