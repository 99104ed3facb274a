using System;
using LitJson;

/// <summary>
/// Simple data structure representing a Xbox.
/// </summary>
public class SmartglassDiscoverEntry
{
    private static readonly string ID_JSON_KEY = "id";
    private static readonly string NAME_JSON_KEY = "name";
    private static readonly string IP_JSON_KEY = "host";
    private static readonly string SERVICE_JSON_KEY = "service";
    private static readonly string STATUS_JSON_KEY = "status";
    private static readonly string TYPE_JSON_KEY = "type";
    private static readonly string FLAGS_JSON_KEY = "flags";

    /// <summary>
    /// Private so that instances are only built through ParseFromJson.
    /// </summary>
    private SmartglassDiscoverEntry() { }

    /// <summary>
    /// Xbox ID
    /// </summary>
    public string Id { get; private set; }

    /// <summary>
    /// Display name
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// IP Address
    /// </summary>
    public string IP { get; private set; }

    /// <summary>
    /// DNS Name
    /// </summary>
    public string Service { get; private set; }

    /// <summary>
    /// Current device state. 
    /// </summary>
    public eSmartGlassDeviceStatus Status { get; private set; }

    /// <summary>
    /// Type of device.
    /// </summary>
    public eSmartGlassDeviceType Type { get; private set; }

    /// <summary>
    /// Device conneciton flags, describing device cert state and other connection constraints.
    /// </summary>
    public eSmartGlassDeviceFlags Flags { get; private set; }

    public bool RequiresAuthentication
    {
        get
        {
            // This is an equality test, not a bit test, so Trusted combined with any other flag
            // still counts as requiring authentication.
            return Flags != eSmartGlassDeviceFlags.AllowAnonymousUsers;
        }
    }

    public bool AllowsConnections
    {
        get
        {
            // False when no flag is set or when the CertificatePending bit is set, whatever else
            // is present.
            return Flags != eSmartGlassDeviceFlags.None && 
                    (Flags & eSmartGlassDeviceFlags.CertificatePending) == 0;
        }
    }

    /// <summary>
    /// Parses a JSON object into a local 'SmartglassDiscoverEntry' instance.
    /// </summary>
    /// <param name="json">JSON object represented as 'LitJson.JsonData'</param>
    /// <returns>New entry built from the JSON object.</returns>
    public static SmartglassDiscoverEntry ParseFromJson(JsonData json)
    {
        // Status, type and flags must be JSON integers. The int-to-enum casts accept any value,
        // including ones with no named member.
        return new SmartglassDiscoverEntry
            {
                Id = (string)json[ID_JSON_KEY],
                Name = (string)json[NAME_JSON_KEY],
                IP = (string)json[IP_JSON_KEY],
                Service = (string)json[SERVICE_JSON_KEY],
                Status = (eSmartGlassDeviceStatus)(int)json[STATUS_JSON_KEY],
                Type = (eSmartGlassDeviceType)(int)json[TYPE_JSON_KEY],
                Flags = (eSmartGlassDeviceFlags)(int)json[FLAGS_JSON_KEY]
            };
    }
}
