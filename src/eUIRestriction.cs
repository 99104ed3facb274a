/*
 * UI access levels, FullAccess being 0, then ReadOnly, PipboyNotEquiped, Unavailable.
 */
using UnityEngine;

public enum eUIRestriction
{
    FullAccess,
    ReadOnly,
    PipboyNotEquiped,
    Unavailable
}
