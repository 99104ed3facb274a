using UnityEngine;

public class DebugMenuOpenButton : MonoBehaviour
{
    /// <summary>
    /// Unity calls this only when a mouse or touch hits this object's collider.
    /// </summary>
    void OnMouseDown()
    {
        GameFramework.debug.DebugMenu.Instance.Show();
    }
}
