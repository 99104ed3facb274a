/*
 * Shows the shared connection popup in its Discovering state, which plays no sound, with a single
 * back button whose press fires the back trigger.
 */
using UnityEngine;

public class DiscoveryMenu : ConnectionPopupMenu
{
    /// <summary>
    /// Button i fires TRIGGERS[i], so both arrays must keep the same order.
    /// </summary>
    private static readonly string[]        BUTTONS         = new string[] { "$BACK" };
    private static readonly FlowTrigger[]   TRIGGERS        = new FlowTrigger[] { FlowTrigger.BackButton };

    public DiscoveryMenu() { }

    protected internal DiscoveryMenu(System.UIntPtr dummy) : base(dummy) { }
 
    //--------------------------------------------------------------------------
    // BasicUI interface
    //--------------------------------------------------------------------------
    public override void Open(object context)
    {
        base.Open(new ConnectionPopupMenuContext(eConnectionPopupState.Discovering, BUTTONS, OnSelection, null));
    }

    //--------------------------------------------------------------------------
    // Private methods
    //--------------------------------------------------------------------------
    private void OnSelection(int index)
    {
        // An index outside the triggers array is ignored instead of throwing.
        if (index >= 0 && index < TRIGGERS.Length)
        {
            TRIGGERS[index].Fire();
        }
    }
}
