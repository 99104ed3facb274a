/*
 * CreateInstance returns a new SwrveWidget built with its uint constructor and 0u.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class WidgetFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveWidget(0u);
        }
    }
}
