/*
 * Connection states, None as the zero default, through Reconnecting at 6.
 */
using UnityEngine;


public enum eSmartGlassConnectionState
{
    None,
    Disconnected,           
    Connecting,
    Connected,
    Error,
    Disconnecting,
    Reconnecting,
}
