/*
 * The constructor is empty. CreateInstance returns a new SwrveImage made through its uint
 * constructor with 0u.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class ImageFactory : InteropTypeBase
    {
        public ImageFactory()
        {
            return;
        }

        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveImage(0u);
        }
    }
}
