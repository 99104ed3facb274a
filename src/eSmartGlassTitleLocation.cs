/*
 * Title locations numbered 0 to 5 in order, with Closed set to 0xFFFF, 65535.
 */
using UnityEngine;


public enum eSmartGlassTitleLocation
{
    Full,
    Fill,
    Snapped,
    StartView,
    SystemUI,
    Default,
    Closed = 0xFFFF
}
