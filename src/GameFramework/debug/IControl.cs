using UnityEngine;

namespace GameFramework.debug
{
    /// <summary>
    /// A debug menu control: placed and sized by its layout, laid out, then rendered each frame.
    /// </summary>
    public interface IControl : INavigatable
    {
        float X { get; set; }
        float Y { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        Rect Rect { get; }

        void Layout();
        void Render();
    }
} // GameFramework.debug
