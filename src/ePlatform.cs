/*
 * Three target platforms, numbered 0 to 2 in declared order.
 */
using UnityEngine;


public enum ePlatform
{
    PC,
    PS4,
    XboxOne
}
