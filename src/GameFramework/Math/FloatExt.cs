/*
 * Returns true when the two floats differ by no more than epsilon, inclusive.
 */
using System;
using UnityEngine;

namespace GameFramework.Math
{
	public static class FloatExt
	{
		public static bool AreEqual(this float v1, float v2, float epsilon = Constants.Epsilon)
		{
			return (Mathf.Abs(v1-v2) <= epsilon);
		}
	}
}
