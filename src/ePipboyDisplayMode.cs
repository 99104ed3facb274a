/*
 * Display modes; Unknown is -1, FullScreen 0 and Hardware 1.
 */
using UnityEngine;


public enum ePipboyDisplayMode
{
    Unknown = -1,
    FullScreen,
    Hardware,
}
