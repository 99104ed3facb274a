namespace Swrve.Messaging
{
    /**
     * Interface for Triggered message delivery.
     */
    public interface ISwrveTriggeredMessageListener
    {
        /**
         * Callback to transmit a message to listener. In case <code>showMessage</code> is set, the message
         * will be due for automatic presentation; otherwise, you should call
         * showMessage() method explicitly.
         *
         * @see SwrveSDK.showMessage(SwrveMessage)
        */
        void OnMessageTriggered(SwrveMessage message);

        /**
         * Callback to close current message being displayed.
         */
        void DismissCurrentMessage();
    }
}
