/*
 * Device availability states, with Unknown as the zero default value.
 */
using UnityEngine;


public enum eSmartGlassDeviceStatus
{
    Unknown,
    DiscoveringAvailability,
    Available,
    Unavailable,
}
