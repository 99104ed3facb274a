/*
 * Forwards every SmartGlass operation to the static SmartGlassPlugin bridge, adapting the base
 * class API to the plugin's calls. Initialize points the plugin's callback fields at this
 * instance's inherited handlers and only then starts plugin initialization, so results from the
 * plugin come back through those handlers. Operations that take a callback pass it to the base
 * implementation before issuing the plugin call; the other operations go straight to the plugin.
 * Integer title IDs are converted to uint at this boundary.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SELLARIA.WP8.SmartGlassPlugin;

public class SmartGlassAPI : BaseSmartGlassAPI, IUnitySerializable
{
    public SmartGlassAPI() { }

    protected internal SmartGlassAPI(UIntPtr dummy) : base(dummy) { }

    public override void Initialize(String configuration, String clientId, uint appVersion, String displayName, Action initCompleteCallback)
    {
        base.Initialize(configuration, clientId, appVersion, displayName, initCompleteCallback);

        // Hooks are set before _Initialize so that even the init-complete event reaches this
        // instance; this class sets them nowhere else, so later calls rely on Initialize having
        // run first.
        SmartGlassPlugin._OnInitComplete = OnInitComplete;
        SmartGlassPlugin._OnAuthenticateComplete = OnAuthenticateComplete;
        SmartGlassPlugin._OnDiscoveryComplete = OnDiscoveryComplete;
        SmartGlassPlugin._OnConnectionStateChanged = OnConnectionStateChanged;
        SmartGlassPlugin._OnAuthTicketError = OnAuthTicketError;
        SmartGlassPlugin._OnChannelEstablished = OnChannelEstablished;
        SmartGlassPlugin._OnMessageReceivedTitleId = OnMessageReceivedTitleId;
        SmartGlassPlugin._OnMessageReceivedMessage = OnMessageReceivedMessage;
        SmartGlassPlugin._OnAuxiliaryStreamConnected = OnAuxiliaryStreamConnected;
        SmartGlassPlugin._OnAuxiliaryStreamMessageReceived = OnAuxiliaryStreamMessageReceived;
        SmartGlassPlugin._OnAuxiliaryStreamMessageSent = OnAuxiliaryStreamMessageSent;
        SmartGlassPlugin._OnAuxiliaryStreamError = OnAuxiliaryStreamError;
        SmartGlassPlugin._OnTitleChanged = OnTitleChanged;


        SmartGlassPlugin._Initialize(configuration, clientId, appVersion, displayName);
    }

    public override void Authenticate(Action<bool, bool> authenticateCallback, Action authenticateCancelledCallback)
    {
        // The base call comes first, so the callbacks are handed over before the plugin starts
        // authenticating and can report a result.
        base.Authenticate(authenticateCallback, authenticateCancelledCallback);

        SmartGlassPlugin._Authenticate();
    }

    public override void ShowAuthenticatorView(bool show)
    {
        SmartGlassPlugin._ShowAuthenticatorView(show);
    }

    public override void Discover(Action<List<SmartglassDiscoverEntry>> discoveryResultsCallback)
    {
        base.Discover(discoveryResultsCallback);

        SmartGlassPlugin._Discover();
    }

    public override void Connect(String ipAddress)
    {
        SmartGlassPlugin._Connect(ipAddress);
    }

    public override void StartChannel(int titleId)
    {
        // The int-to-uint cast is unchecked by default, so a negative title ID wraps (for example
        // -1 becomes 4294967295) rather than failing; the same cast is used by every title-ID
        // method below.
        SmartGlassPlugin._StartChannel((uint)titleId);
    }

    public override void SendMessage(int titleId, String message)
    {
        SmartGlassPlugin._SendMessage((uint)titleId, message);
    }

    public override void StopChannel(int titleId)
    {
        SmartGlassPlugin._StopChannel((uint)titleId);
    }

    public override void OpenAuxiliaryStream(int titleId, Action auxiliaryStreamConnectedCallback)
    {
        base.OpenAuxiliaryStream(titleId, auxiliaryStreamConnectedCallback);
        SmartGlassPlugin._OpenAuxiliaryStream((uint)titleId);
    }

    public override byte[] ReadAuxiliaryStream(int titleId, uint size)
    {
        // The byte array comes straight from the plugin, with no length check against the
        // requested size.
        return SmartGlassPlugin._ReadAuxiliaryStream((uint)titleId, size);
    }

    public override void WriteAuxiliaryStream(int titleId, byte[] data)
    {
        SmartGlassPlugin._WriteAuxiliaryStream((uint)titleId, data);
    }

    public override void CloseAuxiliaryStream(int titleId)
    {
        SmartGlassPlugin._CloseAuxiliaryStream((uint)titleId);
    }

    public override void Disconnect()
    {
        SmartGlassPlugin._Disconnect();
    }

    public override void Logout()
    {
        SmartGlassPlugin._Logout();
    }

    public override void Uninitialize()
    {
        SmartGlassPlugin._Uninitialize();
    }

    /// <summary>
    /// A back-button press is reported as a cancelled authentication.
    /// </summary>
    private void OnBackButton()
    {
        OnAuthenticateCancelled();
    }

    /// <summary>
    /// These serialization hooks are empty, so no state of this class is written or restored.
    /// </summary>
    public override void Unity_Serialize(int depth) { }
    public override void Unity_Deserialize(int depth) { }
    public override void Unity_RemapPPtrs(int depth) { }
}
