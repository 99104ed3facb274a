/*
 * Receives an app store URL through OnAction and returns a bool to its caller.
 */
namespace Swrve.Messaging
{
    public interface ISwrveInstallButtonListener
    {
        bool OnAction(string gameAppStoreUrl);
    }
}
