namespace Swrve.Messaging
{
    public interface ISwrveMessageListener
    {
        /** Invoked after a second from showing a message */
        void OnShow(SwrveMessageFormat format);
        
        /** Invoked the moment you show a message */
        void OnShowing(SwrveMessageFormat format);
        
        /** Invoked when a message is dismissed */
        void OnDismiss(SwrveMessageFormat format);
    }

}
