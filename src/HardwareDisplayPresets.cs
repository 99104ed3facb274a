using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The movie's placement on the hardware dock for each known device.
/// </summary>
public class HardwareDisplayPresets : ScriptableObject
{
	[Serializable]
	public class PresetEntry
	{
		[SerializeField]
		public eDevicePreset Preset;

		[SerializeField]
		public HardwareDisplaySettings Settings;

		public PresetEntry()
		{
		}

		protected internal PresetEntry(UIntPtr dummy)
		{
		}
	}

	[SerializeField]
	protected List<PresetEntry> _presets = new List<PresetEntry>();

	public HardwareDisplayPresets()
	{
	}

	protected internal HardwareDisplayPresets(UIntPtr dummy) : base(dummy)
	{
	}

	/// <summary>
	/// A copy of the placement for that device, or null when it has none.
	/// </summary>
	public HardwareDisplaySettings GetSettingsForDevice(eDevicePreset preset)
	{
		PresetEntry entry = _presets.Find(p => p.Preset == preset);
		return entry != null ? new HardwareDisplaySettings(entry.Settings) : null;
	}
}
