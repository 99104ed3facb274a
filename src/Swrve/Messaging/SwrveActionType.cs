/*
 * Three action kinds, Install, Dismiss and Custom, numbered 0 to 2.
 */
namespace Swrve.Messaging
{
    public enum SwrveActionType
    {
        Install,
        Dismiss,
        Custom
    }
}
