namespace Swrve.IAP
{
    /**
     * Contains the information about the IAP receipt.
     */
    public interface IapReceipt
    {
        /**
         * Base-64 encoded receipt.
         */
        string GetBase64EncodedReceipt();
    }
}
