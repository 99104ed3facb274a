/*
 * Builds immutable descriptions of remote devices: IP, platform, busy flag and whether
 * authentication is needed. They come from a device's JSON reply, from a SmartGlass discovery
 * entry, from the saved last successful connection, or from fixed offline and demo presets. Every
 * property has a private setter, so values are only assigned inside the factory members. The JSON
 * path is strict: any malformed input is reported as InvalidRemoteDeviceDecriptionException,
 * except an unknown platform name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class RemoteDeviceDescription
{
	public const string PLATFORM_NAME_PC = "PC";

	public const string PLATFORM_NAME_XBOXONE = "XBONE";

	public const string PLATFORM_NAME_PS4 = "PS4";

	private static readonly string IS_BUSY_OBJECT_KEY = "IsBusy";

	private static readonly string MACHINE_TYPE_OBJECT_KEY = "MachineType";

	private static readonly char[] PORT_DELIMITER = new char[] { ':' };

	/// <summary>
	/// A single shared instance, so callers share one object; the private setters keep it from
	/// being changed from outside.
	/// </summary>
	public static readonly RemoteDeviceDescription Mock = new RemoteDeviceDescription
	{
		IP = "OFFLINE TEST MODE",
		Platform = ePlatform.PC,
		IsBusy = false
	};

	public string IP
	{
		get;
		private set;
	}

	public ePlatform Platform
	{
		get;
		private set;
	}

	public bool IsBusy
	{
		get;
		private set;
	}

	public bool RequiresAuthentication
	{
		get;
		private set;
	}

	public bool IsOffline
	{
		get;
		private set;
	}

	public bool IsDemoMode
	{
		get;
		private set;
	}

	public static RemoteDeviceDescription CreateOffline(ePlatform platform)
	{
		return new RemoteDeviceDescription
		{
			IP = "OFFLINE",
			Platform = platform,
			IsOffline = true,
			IsBusy = false,
			RequiresAuthentication = false
		};
	}

	/// <summary>
	/// Demo mode also counts as offline, so code that checks IsOffline treats both the same way.
	/// </summary>
	public static RemoteDeviceDescription CreateDemoMode()
	{
		return new RemoteDeviceDescription
		{
			IP = "DEMO MODE",
			Platform = ePlatform.PC,
			IsDemoMode = true,
			IsOffline = true,
			IsBusy = false,
			RequiresAuthentication = false
		};
	}

	/// <summary>
	/// Builds a new object from AppSettings on every read. IsBusy is left false.
	/// </summary>
	public static RemoteDeviceDescription LastSuccess
	{
		get
		{
			return new RemoteDeviceDescription
			{
				IP = AppSettings.LastSuccessFulIP,
				Platform = AppSettings.LastSuccessFulPlatform,
				RequiresAuthentication = AppSettings.LastSuccessfulIPRequiresAuthentication
			};
		}
	}

	private RemoteDeviceDescription()
	{
		RequiresAuthentication = false;
	}

	/// <summary>
	/// Decodes the bytes as UTF-8 and passes the text to the string overload, which does the
	/// validation.
	/// </summary>
	public static RemoteDeviceDescription FromJSON(string ip, byte[] data)
	{
		return FromJSON(ip, Encoding.UTF8.GetString(data, 0, data.Length));
	}

	public static RemoteDeviceDescription FromSmartglassEntry(SmartglassDiscoverEntry smartglassEntry)
	{
		return new RemoteDeviceDescription
		{
			IP = smartglassEntry.IP,
			Platform = ePlatform.XboxOne,
			RequiresAuthentication = smartglassEntry.RequiresAuthentication
		};
	}

	/// <summary>
	/// Validation order is: parse, require a root object, then check IsBusy is a boolean and
	/// MachineType is a string. A missing key raises KeyNotFoundException from the indexer, and
	/// that is rewrapped below.
	/// </summary>
	public static RemoteDeviceDescription FromJSON(string ip, string json)
	{
		JsonData jsonData;
		try
		{
			jsonData = JsonMapper.ToObject(json);
		}
		catch (JsonException ex)
		{
			throw new InvalidRemoteDeviceDecriptionException("Invalid JSON", ex);
		}
		if (jsonData == null || !jsonData.IsObject)
		{
			throw new InvalidRemoteDeviceDecriptionException("Expected jsonData's root to be a JSON object.");
		}
		// Removes any port from the address. For example "device:5000" gives "device". Empty parts
		// are dropped, so an ip that is empty or made only of colons leaves no element at index 0
		// and throws.
		string address = ip.Split(PORT_DELIMITER, StringSplitOptions.RemoveEmptyEntries)[0];
		RemoteDeviceDescription description = new RemoteDeviceDescription
		{
			IP = address
		};
		try
		{
			JsonData isBusyData = jsonData[IS_BUSY_OBJECT_KEY];
			if (isBusyData == null || isBusyData.GetJsonType() != JsonType.Boolean)
			{
				throw new InvalidRemoteDeviceDecriptionException(string.Format("Expected {0} to be a JsonType.Boolean", IS_BUSY_OBJECT_KEY));
			}
			description.IsBusy = (bool)isBusyData;
			JsonData machineTypeData = jsonData[MACHINE_TYPE_OBJECT_KEY];
			if (machineTypeData == null || machineTypeData.GetJsonType() != JsonType.String)
			{
				throw new InvalidRemoteDeviceDecriptionException(string.Format("Expected {0} to be a JsonType.String", MACHINE_TYPE_OBJECT_KEY));
			}
			// An unrecognised name throws a plain Exception from PlatformFromString, which is not
			// converted to InvalidRemoteDeviceDecriptionException.
			description.Platform = PlatformFromString((string)machineTypeData);
		}
		catch (KeyNotFoundException ex)
		{
			throw new InvalidRemoteDeviceDecriptionException("Expected key not found.", ex);
		}
		return description;
	}

	/// <summary>
	/// Matches exactly and is case-sensitive, so "pc" is rejected.
	/// </summary>
	private static ePlatform PlatformFromString(string platformName)
	{
		switch (platformName)
		{
		case PLATFORM_NAME_XBOXONE:
			return ePlatform.XboxOne;
		case PLATFORM_NAME_PC:
			return ePlatform.PC;
		case PLATFORM_NAME_PS4:
			return ePlatform.PS4;
		default:
			throw new Exception("Platform not supported !");
		}
	}
}
