/*
 * Opens the connection popup in its Success state with no buttons. The base then holds transitions
 * back until a selection or animation-finished event arrives.
 */
using UnityEngine;

public class ConnectionSuccessfulMenu : ConnectionPopupMenu
{
    public ConnectionSuccessfulMenu() { }

    protected internal ConnectionSuccessfulMenu(System.UIntPtr dummy) : base(dummy) { }

    public override void Open(object context)
    {
        base.Open(new ConnectionPopupMenuContext(eConnectionPopupState.Success, null, null, null));
    }
}
