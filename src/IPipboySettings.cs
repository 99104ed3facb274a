/*
 * Callbacks for a settings page: one receives the loaded page as a Scaleform value, and the rest
 * take no arguments and return nothing.
 */
using GameFramework.debug;
using LitJson;
using Scaleform;
using UnityEngine;

public interface IPipboySettings
{
    void OnMobileSettingsLoaded(Scaleform.Value settingsPageValue);
    void OnChangeDisplaySelected();
    void OnChangeConnectionSelected();
    void OnReconnectSelected();
    void OnFallout4adSelected();
    void OnShelterAdSelected();
    void OnPrivacyLinkSelected();
    void OnTosLinkSelected();
    void OnEulaLinkSelected();
}
