// Stand-in for the console companion SDK (Microsoft.Xbox.SmartGlass, not rebuilt): the platform
// that holds the discovery, session and token managers, the client's description and results.
using System;

namespace Microsoft.Xbox.SmartGlass
{
    public static class SGPlatform
    {
        public static DiscoveryManager DiscoveryManager { get; private set; }

        public static SessionManager SessionManager { get; private set; }

        public static TokenManager TokenManager { get; private set; }

        /// <summary>
        /// Starts fresh managers; events subscribed on earlier ones are not carried over.
        /// </summary>
        public static void Initialize(ClientInformation clientInformation)
        {
            DiscoveryManager = new DiscoveryManager();
            SessionManager = new SessionManager();
            TokenManager = new TokenManager();
        }

        /// <summary>
        /// Ends the session, if any, and drops the managers.
        /// </summary>
        public static void Uninitialize()
        {
            if (SessionManager != null)
            {
                SessionManager.Disconnect();
            }
            DiscoveryManager = null;
            SessionManager = null;
            TokenManager = null;
        }
    }

    public class ClientInformation
    {
        public string Configuration { get; set; }

        public DeviceCapabilities Capabilities { get; set; }

        public string DisplayName { get; set; }

        public uint Version { get; set; }

        public uint OsMajorVersion { get; set; }

        public uint OsMinorVersion { get; set; }
    }

    [Flags]
    public enum DeviceCapabilities
    {
    }

    public enum Environment
    {
        Retail
    }

    /// <summary>
    /// Raises AuthTicketError when a token cannot be had; the stand-in's sign-in never fails that way.
    /// </summary>
    public class TokenManager
    {
        public event Action<AuthError> AuthTicketError;
    }

    public enum AuthError
    {
    }

    public enum SGError : uint
    {
        Success = 0x00000000,
        NotConnected = 0x80060003,
        ConsoleNotResponding = 0x80060004,
        ConsoleDisconnecting = 0x80060005,
        ChannelAlreadyStarted = 0x80080001
    }

    public struct SGResult
    {
        public SGResult(SGError error)
        {
            Error = error;
        }

        public SGError Error { get; private set; }
    }
}
