// Stand-in for the phone's display information (Windows.Graphics.Display, not rebuilt): the
// logical DPI, which the host sets (96 unless told otherwise).
namespace Windows.Graphics.Display
{
    public static class DisplayProperties
    {
        public static float LogicalDpi { get; set; } = 96f;
    }
}
