/*
 * Opens the connection popup in its Failed state with one button and ignores the context passed
 * in. Selecting that button fires the back-button flow trigger.
 */
using UnityEngine;

public class ConnectionFailedMenu : ConnectionPopupMenu
{
    private static readonly string[]          CONNECTION_FAILED_BUTTONS  = new string[] { "$OK" };
    private static readonly FlowTrigger[]     CONNECTION_FAILED_TRIGGERS = new FlowTrigger[] { FlowTrigger.BackButton };

    public ConnectionFailedMenu() { }

    protected internal ConnectionFailedMenu(System.UIntPtr dummy) : base(dummy) { }

    public override void Open(object context)
    {
        base.Open(new ConnectionPopupMenuContext(eConnectionPopupState.Failed, CONNECTION_FAILED_BUTTONS, OnSelection, null));
    }

    /// <summary>
    /// The buttons and triggers are parallel arrays, so the reported index picks the matching
    /// trigger: index 0 fires BackButton.
    /// </summary>
    private static void OnSelection(int index)
    {
        CONNECTION_FAILED_TRIGGERS[index].Fire();
    }
}
