/*
 * Orientation choices; Both is its own value 2, not Portrait OR Landscape, which is 1.
 */
namespace Swrve.Messaging
{
    public enum SwrveOrientation
    {
        Portrait,
        Landscape,
        Both
    }
}
