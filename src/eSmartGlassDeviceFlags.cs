/*
 * Bit flags, one bit each, so combinations such as 0x1 | 0x4 give 0x5.
 */
using UnityEngine;


public enum eSmartGlassDeviceFlags
{
    None = 0x00000000,
    AllowConsoleUsers = 0x00000001,
    AllowAuthenticatedUsers = 0x00000002,
    AllowAnonymousUsers = 0x00000004,
    CertificatePending = 0x00000008,
}
