/*
 * Overrides CreateInstance to return a new AnalyticsRangeClassificator constructed with
 * UIntPtr.Zero as its argument.
 */
namespace UnityEngine.Internal.Types {
    public sealed class AnalyticsRangeClassificatorActivator : InteropTypeBase {
        public override object CreateInstance() {
            return new AnalyticsRangeClassificator(System.UIntPtr.Zero);
        }
    }
}
