/*
 * Device preset ids; None is -1, so GalaxyS3 is 0 and Nexus5 is 9.
 */
using UnityEngine;


public enum eDevicePreset
{
    None =-1,
    GalaxyS3,
    GalaxyS4,
    GalaxyS5,
    iPhone4,
    iPhone4s,
    iPhone5,
    iPhone5s,
    iPhone5c,
	iPhone6,
    Nexus5,
}
