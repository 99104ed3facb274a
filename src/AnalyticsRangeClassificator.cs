using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This class will assign a range string classification (range for [55, 70[ => "55, 60, 65" for example) to any number within its limits.
/// If the number is not in the limits, however, it will return ranges for its closest 2 neighboohrs (like -inf, X[ or [X, +inf[).
/// The classificator can be built either as follow :
/// <list type="number">
/// <item><description>a list of specific limits (AnalyticsRangeClassificator.FromSpecificLimits(55, 60, 62, 69, 95) for example)</description></item>
/// <item><description>set up ranges, based over the same size (from 50 to 100 with a 3 step : AnalyticsRangeClassificator.FromStep(50, 3, 100) for example)</description></item>
/// </list>
/// After being created, you can still add steps with the "AddStep" method. From the last between the last limit and this one, it will add margins every <paramref name="step"/> within the limits
/// </summary>
public class AnalyticsRangeClassificator
{
	/// <summary>
	/// Kept in ascending order for the binary search. Each pair of neighbours bounds a half-open
	/// range [a, b[. Duplicates are not removed.
	/// </summary>
	private List<int> _rangeLimits;

	/// <summary>Create a new classificator with a set of defined ranges specified by the method brackets (ex : AnalyticsRangeClassificator.FromSpecificLimits(55, 60, 99))</summary>
	/// <param name="limit0">Range limits</param>
	/// <param name="limit1">Range limits</param>
	/// <param name="otherRangeLimits">Range limits</param>
	public static AnalyticsRangeClassificator FromSpecificLimits(int limit0, int limit1, params int[] otherRangeLimits)
	{
		int[] rangeLimits = new int[otherRangeLimits.Length + 2];
		rangeLimits[0] = limit0;
		rangeLimits[1] = limit1;
		otherRangeLimits.CopyTo(rangeLimits, 2);
		// Sorting lets callers give limits in any order.
		Array.Sort(rangeLimits);

		return new AnalyticsRangeClassificator(rangeLimits);
	}

	/// <summary>
	/// Create a new Classificator with ranges definitions from a minLimit and a maxLimit.
	/// </summary>
	/// <param name="step">The step between the min and max ranges (ex : AnalyticsRangeClassificator.FromStep(0, 5, 25) equals AnalyticsRangeClassificator.FromSpecificLimits(0, 5, 10, 15, 20, 25)) </param>
	public static AnalyticsRangeClassificator FromStep(int minLimit, int step, int maxLimit)
	{
		// One slot per step plus one. For FromStep(50, 3, 100), ceil(50 / 3) + 1 = 18 slots; the
		// loop fills 50..98 (17 values) and the last slot takes 100. Assumes step > 0 and maxLimit
		// >= minLimit.
		int[] rangeLimits = new int[Mathf.CeilToInt((float)(maxLimit - minLimit) / step) + 1];

		int value = minLimit;
		int index = 0;

		for(; index < rangeLimits.Length && value <= maxLimit; value += step, index++)
		{
			rangeLimits[index] = value;
		}
		// Reached only when maxLimit is off the step grid, and makes maxLimit the final limit
		// anyway. FromStep(0, 5, 25) fills all 6 slots and skips this.
		if(index == rangeLimits.Length-1)
		{
			rangeLimits[index] = maxLimit;
		}
		return new AnalyticsRangeClassificator(rangeLimits);
	}

	/// <summary>Create a new classificator builded with specified limits</summary>
	protected AnalyticsRangeClassificator(int[] rangeLimits)
	{
		// Copied into a list so that AddStep can append to it.
		_rangeLimits = new List<int>(rangeLimits);
	}

	protected internal AnalyticsRangeClassificator(UIntPtr dummy)
	{
	}

	/// <summary>
	/// Adds supplementary limits built with a given step form the last limit to the maximum limit
	/// </summary>
	/// <param name="step">The step between the last limit and the maximum limit (use the same step that the one to construct the classificator when using this function, if a conformal classificator is desired)</param>
	/// <param name="maxLimit">The maximum limit, that will be included as a last limit</param>
	public AnalyticsRangeClassificator AddStep(int step, int maxLimit)
	{
		//Add interval steps
		for(int i = _rangeLimits[_rangeLimits.Count-1] + step; i <= maxLimit; i+= step)
		{
			_rangeLimits.Add(i);
		}
		//Add maximum limit
		if(_rangeLimits[_rangeLimits.Count-1] < maxLimit)
		{
			// Added only when the steps did not land on maxLimit; a maxLimit at or below the last
			// limit adds nothing. If the limits end at 100, AddStep(20, 150) adds 120, 140, 150.
			_rangeLimits.Add(maxLimit);
		}
		return this;
	}

	/// <summary>
	/// Returns a classification for a value. Use a different method according to the return type
	/// </summary>
	public string GetClassification(double value) { return GetClassificationInternal(value); }
	public string GetClassification(float value) { return GetClassificationInternal(value); }
	/// <summary>
	/// Passing hasDecimals as false turns a one-integer range like [7, 8[ into "[7]".
	/// </summary>
	public string GetClassification(int value) { return GetClassificationInternal(value, false); }
	#region List search

	private string GetClassificationInternal(double value, bool hasDecimals = true)
	{
		// Index of the first limit above value. With limits 55, 60, 65: 54 gives 0, 60 gives 2
		// ("[60, 65["), and 65 gives 3 ("[65, +inf[").
		int nextIndex = GetValueInsertIndex(value);

		//If the insert index is 0, it belongs to the first range of its kind, then returns "-inf, rangesMin"
		if(nextIndex == 0)
		{
			return string.Format("]-inf, {0}[", _rangeLimits[0]);
		}

		//If the insert index is over the length of the list, it belongs to the last range of its kind, then returns "rangesMax, +inf[ "
		if(nextIndex >= _rangeLimits.Count)
		{
			return string.Format("[{0}, +inf[", _rangeLimits[_rangeLimits.Count-1]);
		}

		//If the value is an int and its range holds a single integer, we use a specific string
		if(!hasDecimals && _rangeLimits[nextIndex-1] == _rangeLimits[nextIndex]-1)
		{
			return string.Format("[{0}]", _rangeLimits[nextIndex-1]);
		}

		//Returns the given range for the value
		return string.Format("[{0}, {1}[", _rangeLimits[nextIndex - 1], _rangeLimits[nextIndex]);
	}

	private int GetValueInsertIndex(double value)
	{
		//Performing a dichotomic search in the limits list to return the first limit value greater than the value

		int leftIndex = 0;
		int rightIndex = _rangeLimits.Count - 1;

		while(leftIndex <= rightIndex)
		{
			int index = (leftIndex + rightIndex) / 2;

			if(_rangeLimits[index] == value)
			{
				// A value equal to a limit belongs to the range that starts at that limit.
				return index + 1;
			}
			if(_rangeLimits[index] > value)
			{
				rightIndex = index - 1;
			}
			else
			{
				leftIndex = index + 1;
			}
		}

		//If we did not find an existing value, we return the index that should be used for the insertion
		return leftIndex;
	}
	#endregion
}
