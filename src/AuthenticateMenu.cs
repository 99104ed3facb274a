using System;

/// <summary>
/// Shown while the user signs in to the console's service, through the current channel; the
/// sign-in view itself is the platform's. Back cancels the sign-in.
/// </summary>
public class AuthenticateMenu : MenuBase
{
    public AuthenticateMenu()
    {
    }

    protected internal AuthenticateMenu(UIntPtr dummy) : base(dummy)
    {
    }

    public override void Open(object context)
    {
        base.Open(context);
        ManagerSingleton<NetworkManager>.Instance.CurrentNetworkChannel.Authenticate();
    }

    public override void HandleBackButton(Action<bool> backButtonHandledCallback)
    {
        FlowTrigger.AuthCancelled.Fire();
        if (backButtonHandledCallback != null)
        {
            backButtonHandledCallback(true);
        }
    }
}
