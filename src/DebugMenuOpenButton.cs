/*
 * Opens the shared debug menu when this object receives a mouse click.
 */
using UnityEngine;

public class DebugMenuOpenButton : MonoBehaviour
{
    public DebugMenuOpenButton() { }

    protected internal DebugMenuOpenButton(System.UIntPtr dummy) : base(dummy) { }

    void OnMouseDown()
    {
        GameFramework.debug.DebugMenu.Instance.Show();
    }
}
