/*
 * The constructor does nothing. CreateInstance returns a new ResponseBodyTester made through its
 * uint constructor with 0u.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class ResponseBodyTesterFactory : InteropTypeBase
    {
        public ResponseBodyTesterFactory()
        {
            return;
        }

        public override object CreateInstance()
        {
            return new global::Swrve.Helpers.ResponseBodyTester(0u);
        }
    }
}
