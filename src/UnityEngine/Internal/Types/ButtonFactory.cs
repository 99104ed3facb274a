/*
 * The constructor is empty, and CreateInstance builds a new SwrveButton through its uint
 * constructor, passing 0u, and returns it.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class ButtonFactory : InteropTypeBase
    {
        public ButtonFactory()
        {
            return;
        }

        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveButton(0u);
        }
    }
}
