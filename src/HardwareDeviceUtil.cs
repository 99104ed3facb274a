/*
 * Estimates the screen diagonal in inches from pixels and DPI; e.g. 1080x1920 at 400 dpi is about
 * 5.5, so it counts as supported.
 */
using UnityEngine;
 
public static class HardwareDeviceUtil
{
    public static float SCREEN_SIZE_LIMIT = 6.5f;
 
    public static bool IsDeviceSupportedByHardware()
    {
        float width = Screen.width / Screen.dpi;
        float height = Screen.height / Screen.dpi;
        return Mathf.Sqrt(width*width + height*height) < SCREEN_SIZE_LIMIT;
    }
}
