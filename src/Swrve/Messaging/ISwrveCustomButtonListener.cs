/*
 * Receives a custom action string through OnAction and returns nothing.
 */
namespace Swrve.Messaging
{
    public interface ISwrveCustomButtonListener
    {
        void OnAction(string customAction);
    }
}
