/*
 * Request outcome categories; NoError is 0, so a default value means no error.
 */
namespace Swrve.Helpers
{
    public enum WwwDeducedError
    {
        NoError,
        NetworkError,
        ApplicationErrorHeader,
        ApplicationErrorBody
    }
}
