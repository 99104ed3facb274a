using UnityEngine;

public class PipboySettings : IPipboySettings
{
    private static readonly string FALLOUT4_WEBSITE = "http://www.game-website.example";

    private enum ePlatform
    {
        Other,
        iOS,
        Android,
        WP8
    }

    public void OnMobileSettingsLoaded( Scaleform.Value settingsPageValue )
    {
        SetAskForDisplayModeToggleState(settingsPageValue);
        var saved_ip = AppSettings.HasSuccessfulIP ? AppSettings.LastSuccessFulIP : string.Empty;
        settingsPageValue.Invoke("SetSavedIP", new object[]{saved_ip});
        SetIsOffline( settingsPageValue );
        SetDeviceSupportedByHardware(settingsPageValue);
        SetShelterPlatformLogo(settingsPageValue);
        EnableShelterAd(settingsPageValue, false);
    }

    private void SetAskForDisplayModeToggleState( Scaleform.Value settingsPageValue )
    {
        settingsPageValue.Invoke("SetSkipToggleState", new object[]{AppSettings.AlwaysAskForDisplayMode});
    }

    private void SetIsOffline(Scaleform.Value settingsPageValue)
    {
        var is_offline = ManagerSingleton<PipboyDataManager>.Instance.HasOfflineChannel;

        settingsPageValue.Invoke("SetIsOffline", new object[]{is_offline});
    }

    private void SetDeviceSupportedByHardware(Scaleform.Value settingsPageValue)
    {
        var device_supports_hardware = HardwareDeviceUtil.IsDeviceSupportedByHardware();

        settingsPageValue.Invoke("SetDeviceSupportedByHardware", new object[] {device_supports_hardware});
    }

    private void EnableShelterAd(Scaleform.Value settingsPageValue, bool value)
    {
        settingsPageValue.Invoke("EnableShelterAd", new object[] {value});
    }

    private void SetShelterPlatformLogo(Scaleform.Value settingsPageValue)
    {
        ePlatform shelter_platform = ePlatform.Other;
#if UNITY_ANDROID
        shelter_platform = ePlatform.Android;
#endif
#if UNITY_IOS
    shelter_platform = ePlatform.iOS;
#endif
#if UNITY_WP8
        shelter_platform = ePlatform.WP8;
#endif

        settingsPageValue.Invoke("SetShelterPlatformLogo", new object[]{(int) shelter_platform});
    }

    public void OnChangeDisplaySelected()
    {
        FlowTrigger.ChangeDisplayMode.Fire();
    }

    public void OnChangeConnectionSelected()
    {
        FlowTrigger.ChangeConnection.Fire();
    }

    public void OnReconnectSelected()
    {
        FlowTrigger.Reconnect.Fire();
    }

    public void OnFallout4adSelected()
    {
        Application.OpenURL(FALLOUT4_WEBSITE);
    }

    public void OnShelterAdSelected()
    {
    }

    public void OnPrivacyLinkSelected()
    {
        Application.OpenURL(ManagerSingleton<FontConfigManager>.Instance.GetText("$Companion_PrivacyPolicyLink"));
    }

    public void OnTosLinkSelected()
    {
        Application.OpenURL(ManagerSingleton<FontConfigManager>.Instance.GetText("$Companion_TermsOfServiceLink"));
    }

    public void OnEulaLinkSelected()
    {
        Application.OpenURL(ManagerSingleton<FontConfigManager>.Instance.GetText("$Companion_EulaLink"));
    }
}
