/*
 * Opens the connection popup in its Busy state, for which the base plays the failure sound. It
 * shows one button, and selecting it fires the back-button flow trigger.
 */
using UnityEngine;

public class ConnectionRejectedMenu : ConnectionPopupMenu
{
    private static readonly string[]          CONNECTION_REJECTED_BUTTONS  = new string[] { "$OK" };
    private static readonly FlowTrigger[]     CONNECTION_REJECTED_TRIGGERS = new FlowTrigger[] { FlowTrigger.BackButton };

    public ConnectionRejectedMenu() { }

    protected internal ConnectionRejectedMenu(System.UIntPtr dummy) : base(dummy) { }

    public override void Open(object context)
    {
        base.Open(new ConnectionPopupMenuContext(eConnectionPopupState.Busy, CONNECTION_REJECTED_BUTTONS, OnSelection, null));
    }

    /// <summary>
    /// The button index is also the trigger index, so index 0 fires BackButton.
    /// </summary>
    private static void OnSelection(int index)
    {
        CONNECTION_REJECTED_TRIGGERS[index].Fire();
    }
}
