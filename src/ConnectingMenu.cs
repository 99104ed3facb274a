/*
 * Opens the connection popup in its Connecting state, with no buttons or callbacks, and ignores
 * the context passed in.
 */
using UnityEngine;

public class ConnectingMenu : ConnectionPopupMenu
{
    public ConnectingMenu() { }

    protected internal ConnectingMenu(System.UIntPtr dummy) : base(dummy) { }

    public override void Open(object context)
    {
        base.Open(new ConnectionPopupMenuContext(eConnectionPopupState.Connecting, null, null, null));
    }
}
