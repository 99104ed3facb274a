using System.Security;

namespace Scaleform
{
    // Identifies the way to produce locked pick hit test response (pointer with some unique id);
    // by default it uses the combination of 'Shapes' and 'ButtonEvents'.
    public enum HitTestType
    {
        /// <summary>
        /// Bounds checks bounding boxes only; ShapesNoInvisible also skips hidden shapes.
        /// </summary>
        HitTest_Bounds,
        HitTest_Shapes,
        HitTest_ButtonEvents,
        HitTest_ShapesNoInvisible
    }


    // Configures what portion of the movie is rendered into the viewport
    public enum ScaleModeType
    {
        SM_NoScale,                 // Full movie is rendered into ViewportRect
        SM_ShowAll,                 // Returns transform that keeps aspect ratio and fits everything (bars at top/bottom)
        SM_ExactFit,                // Ignores preserving aspect ratio and makes the movie touch edges
        SM_NoBorder                 // Keeps aspect ratio and cuts off top/bottom or left/right off screen
    }
} // Scaleform
