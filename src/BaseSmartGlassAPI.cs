/*
 * Declares the SmartGlass operations as an abstract Unity component. The virtual Initialize,
 * Authenticate, Discover and OpenAuxiliaryStream bodies only store their callbacks in fields. The
 * matching On* handlers in the other part of this class run each stored callback once and then
 * clear it. Every other operation is abstract and left to subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WinRTBridge;
using LitJson;

public abstract partial class BaseSmartGlassAPI : MonoBehaviour
{
    #region Authentication View
    public abstract void ShowAuthenticatorView(bool show);
    #endregion
    
    #region Initialize
    public virtual void Initialize(string configuration, string clientId, uint appVersion, string displayName, 
        Action initCompleteCallback)
    {
        // Calling this again before OnInitComplete runs replaces the pending callback, so only the
        // latest one fires.
        _initCompleteCallback = initCompleteCallback;
    }
    #endregion

    #region Authenticate
    public virtual void Authenticate(Action<bool, bool> authenticateCallback, Action authenticateCancelledCallback)
    {
        // OnAuthenticateComplete and OnAuthenticateCancelled each clear both fields, so at most
        // one of these two runs. The two bools come from the message's first two characters, each
        // true when it is '1'.
        _authenticateCompleteCallback = authenticateCallback;
        _authenticateCancelledCallback = authenticateCancelledCallback;
    }
    #endregion

    #region Discover
    public virtual void Discover(Action<List<SmartglassDiscoverEntry>> discoveryResultsCallback)
    {
        // OnDiscoveryComplete turns each element of the JSON array into an entry and passes the
        // list here.
        _discoveryResultCallback = discoveryResultsCallback;
    }
    #endregion

    #region Connect/disconnect
    public abstract void Connect(string ipAddress);
    #endregion

    #region Open title channel
    public abstract void StartChannel(int titleId);
    #endregion

    #region Send message to title
    public abstract void SendMessage(int titleId, string message);
    #endregion

    #region Stop title channel
    public abstract void StopChannel(int titleId);
    #endregion

    #region Open auxiliary stream
    public virtual void OpenAuxiliaryStream(int titleId, Action auxiliaryStreamConnectedCallback)
    {
        _auxiliaryStreamConnectedCallback = auxiliaryStreamConnectedCallback;
    }
    #endregion

    #region Read auxiliary stream
    public abstract byte[] ReadAuxiliaryStream(int titleId, uint size);
    #endregion

    #region Write auxiliary stream
    public abstract void WriteAuxiliaryStream(int titleId, byte[] data);
    #endregion

    #region Close auxiliary stream
    public abstract void CloseAuxiliaryStream(int titleId);
    #endregion

    #region Disconnect
    public abstract void Disconnect();
    #endregion

    #region Logout
    public abstract void Logout();
    #endregion

    #region Uninitialize
    public abstract void Uninitialize();
    #endregion
}
