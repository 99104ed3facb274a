/*
 * CreateInstance builds a SwrveQAUser with its uint constructor and 0u.
 */
namespace UnityEngine.Internal.Types
{
    public sealed class QAUserFactory : InteropTypeBase
    {
        public override object CreateInstance()
        {
            return new global::Swrve.Messaging.SwrveQAUser(0u);
        }
    }
}
