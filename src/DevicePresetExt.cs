/*
 * Maps a device model string to an eDevicePreset by finding which row of a fixed name table
 * contains it and casting that row's index to the enum. Names that appear in no row give
 * eDevicePreset.None.
 */
using System;
using UnityEngine;

public static class DevicePresetExt
{
	/// <summary>
	/// Row order defines the result: row i becomes (eDevicePreset)i, so inserting, removing or
	/// reordering rows shifts every preset after that point. A name listed twice is harmless,
	/// because the scan returns at the first match, so an earlier row would win over a later one.
	/// </summary>
	static readonly string[][] _presetModelNames = new[]{
			new[] {"samsung SC-03E", "samsung SGH-I748", "samsung SHV-E210K", "samsung SHV-E210L", "samsung SHV-E210S", "samsung SAMSUNG-SGH-I747", "samsung SGH-I747M", "samsung SGH-T999V", "samsung SCH-R530C", "samsung Gravity", "samsung SC-06D", "samsung SGH-T999N", "samsung SPH-L710T", "samsung SGH-T999L", "samsung SCH-R530M", "samsung SCH-L710", "samsung SPH-L710", "samsung SCH-S960L", "samsung SCH-S968C", "samsung SGH-T999", "samsung SCH-R530U", "samsung SPH-L710", "samsung SCH-I535", "samsung SCH-I535PP", "samsung SCH-R530X", "samsung GT-I9300", "samsung GT-I9300T", "samsung SCH-I939", "samsung GT-I9300", "samsung GT-I9308", "samsung SCH-I939", "samsung SCH-I939D", "samsung SHW-M440S", "samsung GT-I9305", "samsung GT-I9305N", "samsung GT-I9305T", "samsung GravityQuad", "samsung SC-03E", "samsung GT-I8262B"},
			new[] {"samsung SC-04E", "samsung GT-I9500", "samsung SCH-I959", "samsung SHV-E300K", "samsung SHV-E300L", "samsung SHV-E300S", "samsung GT-I9505", "samsung GT-I9508", "samsung GT-I9508C", "samsung SAMSUNG-SGH-I337Z", "samsung SAMSUNG-SGH-I337", "samsung SGH-I337M", "samsung SGH-M919V", "samsung SCH-R970C", "samsung SCH-R970X", "samsung SCH-I545L", "samsung SPH-L720T", "samsung SPH-L720", "samsung SM-S975L", "samsung SGH-S970G", "samsung SGH-M919", "samsung SCH-R970", "samsung SCH-I545", "samsung GT-I9507", "samsung GT-I9507V", "samsung GT-I9515", "samsung GT-I9515L", "samsung GT-I9505X", "samsung GT-I9506", "samsung SHV-E330K", "samsung SHV-E330L", "samsung GT-I9502", "samsung GT-I9505G", "samsung SHV-E330S"},
			new[] {"samsung SM-G900H", "samsung SCL23", "samsung SM-G9008W", "samsung SM-G9009W", "samsung SM-G900F", "samsung SM-G900FQ", "samsung SM-G900I", "samsung SM-G900M", "samsung SM-G900MD", "samsung SM-G900T1", "samsung SM-G900R7", "samsung SAMSUNG-SM-G900AZ", "samsung SAMSUNG-SM-G900A", "samsung SM-G900W8", "samsung SM-G9006W", "samsung SM-G900K", "samsung SM-G900L", "samsung SM-G900R6", "samsung SM-G900S", "samsung SM-G900P", "samsung SM-G900T", "samsung SM-G900R4", "samsung SM-G900V", "samsung SM-G900X", "samsung SM-G906K", "samsung SM-G906L", "samsung SM-G906S", "samsung SM-G900FD", "samsung SM-G900FG", "samsung SM-G800H"},
			new[] {"iPhone3,1", "iPhone3,3"},
			new[] {"iPhone4,1"},
			new[] {"iPhone5,1", "iPhone5,2"},
			new[] {"iPhone6,1", "iPhone6,2"},
			new[] {"iPhone5,3", "iPhone5,4"},
			new[] {"iPhone7,2"},
			new[] { "LGE Nexus 5"}
		};

    /// <summary>
    /// modelName must not be null, because Equals is called on it as an instance method.
    /// </summary>
    public static eDevicePreset GetDevicePreset(this string modelName)
	{
		for (int i = 0; i < _presetModelNames.Length; i++)
		{
			var rowModelNames = _presetModelNames[i];
			for (int j = 0; j < rowModelNames.Length; j++)
			{
                // The comparison is ordinal and ignores case. For example, "IPHONE4,1" matches
                // "iPhone4,1" in row 4, so the method returns (eDevicePreset)4.
                if (modelName.Equals(rowModelNames[j], StringComparison.OrdinalIgnoreCase))
				{
					return (eDevicePreset)i;
				}
			}
		}

		// Reached only after every name in every row has been compared without a match.
		return eDevicePreset.None;
	}
}
