/*
 * Runs the platform-choice page of the intro movie. Once Flash is ready it shows that page and
 * reports whether offline data exists. Button callbacks store the chosen console platform on the
 * network manager, then fire a flow trigger.
 */
using UnityEngine;

public class PlatformSelectionMenu : CompanionFlashMenu<IntroMenuMovie>
{
    private enum eButtonId
    {
        PC,
        PS4,
        Xbox
    }

	protected override void OnFlashReady()
	{
	    base.OnFlashReady();

	    _movie.ChangePage(eIntroMenuPageIds.PlatformSelect);
        _movie.SetOfflineDataAvailability(OfflineDataManager.IsDataAvailable);
	}
    public override object GetContextData()
    {
        return null;
    }

    public void OnItemSelected(int itemID)
    {
        // Ids map to eButtonId by declaration order (0 PC, 1 PS4, 2 Xbox). Any other id matches no
        // case and leaves Platform as it was, yet PlatformSelected still fires.
        switch ( (eButtonId)itemID )
        {
            case eButtonId.PC:
                {
                    ManagerSingleton<NetworkManager>.Instance.Platform = ePlatform.PC;
                    break;
                }
            case eButtonId.PS4:
                {
                    ManagerSingleton<NetworkManager>.Instance.Platform = ePlatform.PS4;
                    break;
                }
            case eButtonId.Xbox:
                {
                    ManagerSingleton<NetworkManager>.Instance.Platform = ePlatform.XboxOne;
                    break;
                }
        }

        FlowTrigger.PlatformSelected.Fire();
	}

    public void OnOfflineModeSelected()
    {
        FlowTrigger.GoOffline.Fire();
    }

    public void OnDemoModeSelected()
    {
        FlowTrigger.DemoModeSelected.Fire();
    }
}
