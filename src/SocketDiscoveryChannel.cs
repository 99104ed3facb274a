/*
 * Finds remote devices by sending one JSON autodiscover datagram by UDP broadcast and gathering
 * replies for three seconds. CoreInitialize sends the request, starts a receive loop and starts a
 * timer. In that loop ReceiveCallback parses each reply and begins the next receive. When the
 * timer fires, OnTimedEvent hands the collected list to OnWIFIScanEnded and clears
 * _discoveryInProcess, which stops the loop. The list is locked because the receive callback and
 * the timer event can run on threads other than the caller's.
 */
using System;
using UnityEngine;
using LegacySystem.Net;
using LegacySystem.Net.Sockets;
using SystemNet = System.Net; // wrapping so it doesn't conflict with the LegacySystem.Net version.
using LegacySystem.Timers;
using System.Collections.Generic;
using System.Text;

public class SocketDiscoveryChannel : DiscoveryChannel
{
    const string DISCOVERY_JSON_COMMAND = "{\"cmd\":\"autodiscover\"}";
    const string DISCOVERY_IP = "255.255.255.255";
    const int RESPONSE_BUFFER_SIZE = 128;
    const int DISCOVERY_PORT = 28000;
    /// <summary>
    /// Length of the collection window in milliseconds.
    /// </summary>
    const int DISCOVERY_TIME = 3000;

    /// <summary>
    /// Where the discovery request is sent; a setting of the start program points it elsewhere.
    /// </summary>
    public static string DiscoveryAddress = DISCOVERY_IP;

    UdpClient _discoverySocket;
    Timer _discoveryTimer;

    /// <summary>
    /// Guards the receive loop: once it is false, a pending callback neither ends nor restarts the
    /// receive.
    /// </summary>
    protected bool _discoveryInProcess;
    /// <summary>
    /// Shared between the receive callback and the timer handler, and every access locks on the
    /// list itself.
    /// </summary>
    protected List<RemoteDeviceDescription> _discoveredDevices = new List<RemoteDeviceDescription>();

    public SocketDiscoveryChannel(ePlatform platform) : base(platform) { }

    UdpClient.UdpReceiveCallback CreateCallback() {
        return new UdpClient.UdpReceiveCallback(ReceiveCallback);
    }

    protected override void CoreInitialize() {
        _discoverySocket = new UdpClient();
        // Needed so that sending to the broadcast address is allowed.
        _discoverySocket.EnableBroadcast = true;

        _discoveryInProcess = true;
        var endpoint = new SystemNet.IPEndPoint(SystemNet.IPAddress.Parse(DiscoveryAddress), DISCOVERY_PORT);

        var jsonCmd = Encoding.UTF8.GetBytes(DISCOVERY_JSON_COMMAND);

        _discoverySocket.Send(jsonCmd, jsonCmd.Length, endpoint);
        _discoverySocket.BeginReceive(CreateCallback(), string.Empty);

        _discoveryTimer = new Timer(DISCOVERY_TIME);
        _discoveryTimer.Elapsed += OnTimedEvent;
        _discoveryTimer.Enabled = true;
    }

    private void OnTimedEvent(object source, ElapsedEventArgs e) {
        // Disabling the timer on its first tick makes it fire once per scan.
        _discoveryTimer.Enabled = false;
        lock (_discoveredDevices)
        {
            OnWIFIScanEnded(_discoveredDevices);
        }

        _discoveryInProcess = false;
    }

    protected override void CoreDisconnect() {
        if (_discoveryTimer != null) {
            _discoveryTimer.Enabled = false;
        }

        // Cleared before the socket is closed so that a callback still running does not start
        // another receive.
        _discoveryInProcess = false;
        if (_discoverySocket != null)
        {
            _discoverySocket.Close();
        }
    }

    void ReceiveCallback(IAsyncResult ar) {
        if (_discoveryInProcess) {
            // Only a placeholder: EndReceive replaces it with the sender's address and port, whose
            // string is passed to FromJSON with the reply bytes.
            var endpoint = new SystemNet.IPEndPoint(SystemNet.IPAddress.Broadcast, DISCOVERY_PORT);
            var data = _discoverySocket.EndReceive(ar, ref endpoint);
            var endpointStr = endpoint.ToString();

            // A malformed reply is logged as a warning and skipped, and the loop continues. Any
            // other exception is logged and rethrown before the next BeginReceive, which ends the
            // loop.
            try {
                var device = RemoteDeviceDescription.FromJSON(endpointStr, data);
                lock (_discoveredDevices)
                {
                    _discoveredDevices.Add(device);
                }
            } catch (InvalidRemoteDeviceDecriptionException e) { Debug.LogWarning(e); } catch (Exception e) { // logging and re-throw...
                Debug.LogError(e); throw e; }

            _discoverySocket.BeginReceive(CreateCallback(), string.Empty);
        }
    }

    protected internal SocketDiscoveryChannel(UIntPtr dummy) : base(dummy) { }
    public static unsafe long DisconnectExport(long instance, long* args)
    {
        ((SocketDiscoveryChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreDisconnect();
        return -1L;
    }

    public static unsafe long InitializeExport(long instance, long* args)
    {
        ((SocketDiscoveryChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CoreInitialize();
        return -1L;
    }

    public static unsafe long CreateCallbackExport(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((SocketDiscoveryChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).CreateCallback());
    }

    public static unsafe long OnTimedEventExport(long instance, long* args)
    {
        ((SocketDiscoveryChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).OnTimedEvent(
            WinRTBridge.GCHandledObjects.GCHandleToObject(*args),
            (ElapsedEventArgs)WinRTBridge.GCHandledObjects.GCHandleToObject(*(args + 1)));
        return -1L;
    }

    public static unsafe long ReceiveCallbackExport(long instance, long* args)
    {
        ((SocketDiscoveryChannel)WinRTBridge.GCHandledObjects.GCHandleToObject(instance)).ReceiveCallback((IAsyncResult)WinRTBridge.GCHandledObjects.GCHandleToObject(*args));
        return -1L;
    }
}
