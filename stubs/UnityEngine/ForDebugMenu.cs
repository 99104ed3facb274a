// Stand-in for the Unity engine (UnityEngine.dll): the members the debug menu and the effects
// beside it call.
namespace UnityEngine
{
    public partial class Component
    {
        /// <summary>
        /// The Renderer on the same GameObject, or null.
        /// </summary>
        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }
    }

    public partial class GUIStyle
    {
        /// <summary>
        /// Kept only; CalcSize measures with its fixed-width font.
        /// </summary>
        public int fontSize { get; set; }
    }
}
