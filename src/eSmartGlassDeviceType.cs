using UnityEngine;


/// <summary>
/// Device kinds with explicit codes 0 to 8, Unknown being 0.
/// </summary>
public enum eSmartGlassDeviceType
{
    Unknown = 0,
    XboxOne = 1,
    Xbox360 = 2,
    WindowsDesktop = 3,
    WindowsStore = 4,
    WindowsPhone = 5,
    iPhone = 6,
    iPad = 7,
    Android = 8,
}
