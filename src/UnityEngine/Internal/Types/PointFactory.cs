/*
 * CreateInstance returns default(Point) instead of calling a constructor. That value is zeroed if
 * Point is a struct and null if Point is a class.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class PointFactory : InteropTypeBase
    {
        public PointFactory()
        {
            return;
        }

        public override object CreateInstance()
        {
            return default(global::Swrve.Messaging.Point);
        }
    }
}
