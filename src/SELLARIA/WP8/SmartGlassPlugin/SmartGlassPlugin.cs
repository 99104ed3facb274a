/*
 * Bridges a Unity game to the Xbox SmartGlass SDK on Windows Phone: Unity calls the static
 * underscore-prefixed methods, and SDK events come back as strings through one Unity-supplied
 * delegate together with the matching callback field. The expected order is _SetUIElements (page,
 * grid, dispatcher), _SetUnityMessageDelegate, then _Initialize, which subscribes the SDK events
 * and builds the MSA sign-in view on the UI thread before reporting _OnInitComplete; after that
 * come _Authenticate, _Discover, _Connect and channel or auxiliary-stream calls. All state is
 * static and shared by every call. Structured event data is serialized to JSON, while the
 * auxiliary stream reads use byte counts recorded by its receive handler.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Threading;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Xbox.SmartGlass;
using Microsoft.Xbox.SmartGlass.Controls;
using Windows.Graphics.Display;

namespace SELLARIA.WP8.SmartGlassPlugin
{
    using Dispatcher = System.Windows.Threading.Dispatcher;
    using Environment = System.Environment;
    /// <summary>
    /// Holds no instance state; every member is static, so a single plugin state exists per
    /// process.
    /// </summary>
    public class SmartGlassPlugin
    {
        /// <summary>
        /// The argument is ignored and the constructor does nothing.
        /// </summary>
        public SmartGlassPlugin(UIntPtr dummy) { }
        /// <summary>
        /// Unity gets both the callback identifying the event and its string payload, and
        /// dispatches on the callback itself.
        /// </summary>
        public delegate void UnityMessageDelegate(SmartGlassCallback callback, string message);
        /// <summary>
        /// Set by _SetUnityMessageDelegate; SendUnityMessage invokes it directly, so it must be set
        /// before _Initialize or any SDK event.
        /// </summary>
        public static UnityMessageDelegate _unityMessageDelegate = null;
        public delegate void SmartGlassCallback(string message);

        /// <summary>
        /// Created on the UI thread inside _Initialize; _Authenticate, _ShowAuthenticatorView and
        /// _Logout touch it only through the dispatcher, so they must run after _OnInitComplete has
        /// been reported.
        /// </summary>
        private static MsaAuthenticatorView _msaView = null;

        /// <summary>
        /// Built by InitClientResolution during _Initialize and passed to every _Connect; it is
        /// still null if initialization never got that far.
        /// </summary>
        private static ClientResolution _clientResolution = null;

        // UI Thread properties
        private static Dispatcher _uiDispatcher = null;
        /// <summary>
        /// The page is only used to obtain its Dispatcher.
        /// </summary>
        private static PhoneApplicationPage _applicationPage = null;
        /// <summary>
        /// Parent grid that receives the sign-in view in _Initialize.
        /// </summary>
        private static DrawingSurfaceBackgroundGrid _surfaceGrid = null;
        /// <summary>
        /// Gate checked by _Initialize; it is set only after the dispatcher was read successfully.
        /// </summary>
        private static bool _isUIInitialized = false;

        // Auxiliary Stream properties
        private static AuxiliaryStream _auxiliaryStream = null;

        // Callback Ids
        public static SmartGlassCallback _OnInitComplete = null;
        public static SmartGlassCallback _OnAuthenticateComplete = null;
        public static SmartGlassCallback _OnDiscoveryComplete = null;
        public static SmartGlassCallback _OnConnectionStateChanged = null;
        public static SmartGlassCallback _OnAuthTicketError = null;
        public static SmartGlassCallback _OnChannelEstablished = null;
        public static SmartGlassCallback _OnMessageReceivedTitleId = null;
        public static SmartGlassCallback _OnMessageReceivedMessage = null;
        public static SmartGlassCallback _OnAuxiliaryStreamConnected = null;
        public static SmartGlassCallback _OnAuxiliaryStreamMessageReceived = null;
        public static SmartGlassCallback _OnAuxiliaryStreamMessageSent = null;
        public static SmartGlassCallback _OnAuxiliaryStreamError = null;
        public static SmartGlassCallback _OnTitleChanged = null;

        // Need this because OnAuxiliaryStreamMessageReceived doesn't get the binary data for some reason. 
        // Store the totalReceivedBytes value in OnAuxiliaryStreamMessageReceived so we can get the message from ReadBytes
        private static UInt64 totalReceivedBytes = 0;
        // Also store how many bytes we have read through ReadBytes
        private static UInt64 totalReadBytes = 0;

        #region DLLExports

        /// <summary>
        /// Must run before _Initialize. A null page makes the Dispatcher access throw, the
        /// exception is swallowed, and _isUIInitialized stays false, so _Initialize returns without
        /// doing anything.
        /// </summary>
        public static void _SetUIElements(PhoneApplicationPage applicationPage, DrawingSurfaceBackgroundGrid surfaceGrid)
        {
            try
            {
                _applicationPage = applicationPage;
                _surfaceGrid = surfaceGrid;

                _uiDispatcher = _applicationPage.Dispatcher;
                _isUIInitialized = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stored as given; a later call replaces the earlier delegate.
        /// </summary>
        public static void _SetUnityMessageDelegate(UnityMessageDelegate unityMessageDelegate)
        {
            _unityMessageDelegate = unityMessageDelegate;
        }

        /// <summary>
        /// Runs in two phases: SDK setup and event subscription on the calling thread, then view
        /// creation queued to the UI thread, so the method returns before _OnInitComplete is sent.
        /// </summary>
        public static void _Initialize(string configuration, string clientId, uint appVersion, string displayName)
        {
            // Without the dispatcher and grid the sign-in view cannot be built, so the call is
            // silently ignored.
            if (!_isUIInitialized)
            {
                return;
            }

            // Casting -1 to DeviceCapabilities sets every bit of the flags value; the OS version
            // comes from the running system.
            ClientInformation clientInformation = new ClientInformation
            {
                Configuration = configuration,
                Capabilities = unchecked((DeviceCapabilities)(-1)),
                DisplayName = displayName,
                Version = appVersion,
                OsMajorVersion = (uint)Environment.OSVersion.Version.Major,
                OsMinorVersion = (uint)Environment.OSVersion.Version.Minor
            };

            // An initialization failure is swallowed and the event subscriptions below still run.
            try
            {
                SGPlatform.Initialize(clientInformation);
            }
            catch (Exception)
            {
            }

            // These subscriptions are removed in _Uninitialize; calling _Initialize twice without
            // it adds each handler again, so every event would reach Unity twice.
            SGPlatform.DiscoveryManager.DiscoverCompleted += OnDiscoverCompleted;
            SGPlatform.SessionManager.ConnectionStateChanged += OnConnectionStateChanged;
            SGPlatform.SessionManager.TitleChanged += OnTitleChange;
            SGPlatform.SessionManager.ChannelEstablished += OnChannelEstablished;
            SGPlatform.SessionManager.MessageReceived += OnMessageReceived;
            SGPlatform.TokenManager.AuthTicketError += OnAuthTicketError;

            // XAML elements can only be created and changed on the UI thread, hence the
            // dispatcher.
            GetUIDispatcher().BeginInvoke(() =>
            {
                // Initialize view on UI thread
                try
                {
                    _msaView = new MsaAuthenticatorView();
                    _msaView.Visibility = Visibility.Collapsed;
                    _msaView.Name = "msaView";
                    _msaView.HorizontalAlignment = HorizontalAlignment.Left;
                    // Sized to the host content at creation time; later size changes are not
                    // tracked.
                    _msaView.Height = Application.Current.Host.Content.ActualHeight;
                    _msaView.VerticalAlignment = VerticalAlignment.Top;
                    _msaView.Width = Application.Current.Host.Content.ActualWidth;
                    // Index 0 makes the view the first child, so children added after it in the
                    // same cell draw on top of it.
                    GetDrawingSurfaceGrid().Children.Insert(0, _msaView);

                    // Only the Retail environment is mapped to the client ID.
                    var environmentToClientId = new Dictionary<Microsoft.Xbox.SmartGlass.Environment, string>()
                    {
                        { Microsoft.Xbox.SmartGlass.Environment.Retail, clientId }
                    };

                    try
                    {
                        _msaView.Initialize(environmentToClientId, AuthInfo.DefaultPolicy);
                    }
                    catch (Exception)
                    {
                    }

                    // Runs here because it reads Application.Current.Host.Content, which needs the
                    // UI thread.
                    InitClientResolution();

                    // Sent with an empty payload; if anything earlier in this block throws, the
                    // outer catch swallows it and Unity gets no init notification.
                    SendUnityMessage(_OnInitComplete, "");
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Each call subscribes the completion handler, and OnAuthenticationComplete unsubscribes
        /// it, so one pending login holds one subscription.
        /// </summary>
        public static void _Authenticate()
        {
            GetUIDispatcher().BeginInvoke(() =>
            {
                _msaView.AuthenticationComplete += OnAuthenticationComplete;
                _msaView.Login();
            });
        }

        /// <summary>
        /// Only toggles visibility; the view stays in the grid either way.
        /// </summary>
        public static void _ShowAuthenticatorView(bool show)
        {
            GetUIDispatcher().BeginInvoke(() =>
            {
                _msaView.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Results arrive later through OnDiscoverCompleted.
        /// </summary>
        public static void _Discover()
        {
            SGPlatform.DiscoveryManager.Discover();
        }

        /// <summary>
        /// Uses the resolution captured during _Initialize; progress is reported through
        /// OnConnectionStateChanged.
        /// </summary>
        public static void _Connect(string ipAddress)
        {
            SGPlatform.SessionManager.Connect(ipAddress, _clientResolution, ReconnectPolicy.Default);
        }

        /// <summary>
        /// The outcome comes back through OnChannelEstablished; exceptions thrown by StartChannel
        /// are swallowed.
        /// </summary>
        public static void _StartChannel(uint titleId)
        {
            try
            {
                SGPlatform.SessionManager.StartChannel(new MessageTarget(titleId), 0u);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Not wrapped in a try, so SDK exceptions reach the caller.
        /// </summary>
        public static void _SendMessage(uint titleId, string message)
        {
            SGPlatform.SessionManager.SendTitleMessage(message, new MessageTarget(titleId));
        }

        public static void _StopChannel(uint titleId)
        {
            SGPlatform.SessionManager.StopChannel(new MessageTarget(titleId));
        }

        /// <summary>
        /// Replaces any previous stream reference; the four handlers report connect, receive, send
        /// and error to Unity. Failures are swallowed, leaving _auxiliaryStream as whatever
        /// GetAuxiliaryStream returned or its earlier value.
        /// </summary>
        public static void _OpenAuxiliaryStream(uint titleId)
        {
            try
            {
                _auxiliaryStream = SGPlatform.SessionManager.GetAuxiliaryStream(titleId);
                _auxiliaryStream.Open(AuxiliaryStreamOnConnectHandler, AuxiliaryStreamOnReceiveHandler, AuxiliaryStreamOnSendHandler, AuxiliaryStreamOnErrorHandler);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// titleId is not used; reads from the current stream only the bytes not yet consumed.
        /// Example: received 100, read 40, maxSize 50 gives min(50, 60) = 50 and read becomes 90;
        /// the next call gives min(50, 10) = 10.
        /// </summary>
        public static byte[] _ReadAuxiliaryStream(uint titleId, uint maxSize)
        {
            uint sizeToRead = Math.Min(maxSize, (uint)(totalReceivedBytes - totalReadBytes));

            AuxiliaryStreamReadStats readStats = new AuxiliaryStreamReadStats();
            	
            IList<byte> readData = _auxiliaryStream.Read(sizeToRead, out readStats);
            
            // Copies the returned list so it can be turned into an array for the caller.
            List<byte> byteList = new List<byte>(readData);

            // Advances by the requested size, not by readData.Count.
            totalReadBytes += sizeToRead;

            return byteList.ToArray();
        }

        /// <summary>
        /// titleId is not used; the write stats are discarded.
        /// </summary>
        public static void _WriteAuxiliaryStream(uint titleId, byte[] data)
        {
            AuxiliaryStreamWriteStats writeStats = new AuxiliaryStreamWriteStats();

            _auxiliaryStream.Write(new List<byte>(data), out writeStats);
        }

        /// <summary>
        /// The null check makes repeated calls harmless.
        /// </summary>
        public static void _CloseAuxiliaryStream(uint titleId)
        {
            if(_auxiliaryStream != null)
            {
                _auxiliaryStream.Close();
                _auxiliaryStream = null;
            }
        }

        /// <summary>
        /// Clears the stream reference without calling Close on it.
        /// </summary>
        public static void _Disconnect()
        {
            SGPlatform.SessionManager.Disconnect();
            _auxiliaryStream = null;
        }

        /// <summary>
        /// Logout failures are swallowed on the UI thread.
        /// </summary>
        public static void _Logout()
        {
            GetUIDispatcher().BeginInvoke(() =>
            {
                try
                {
                    _msaView.Logout();
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Removes the same six handlers _Initialize added, then shuts down the SDK; the sign-in
        /// view stays in the grid.
        /// </summary>
        public static void _Uninitialize()
        {
            SGPlatform.DiscoveryManager.DiscoverCompleted -= OnDiscoverCompleted;
            SGPlatform.SessionManager.ConnectionStateChanged -= OnConnectionStateChanged;
            SGPlatform.SessionManager.TitleChanged -= OnTitleChange;
            SGPlatform.SessionManager.ChannelEstablished -= OnChannelEstablished;
            SGPlatform.SessionManager.MessageReceived -= OnMessageReceived;
            SGPlatform.TokenManager.AuthTicketError -= OnAuthTicketError;

			SGPlatform.Uninitialize();
        }
        #endregion

        #region Unity Messages
        /// <summary>
        /// Every SDK event funnels through here; the callback travels with the message so Unity
        /// knows which event it is.
        /// </summary>
        static void SendUnityMessage(SmartGlassCallback callback, string message)
        {
            _unityMessageDelegate.Invoke(callback, message);
        }

        static DrawingSurfaceBackgroundGrid GetDrawingSurfaceGrid()
        {
            return _surfaceGrid;
        }

        static Dispatcher GetUIDispatcher()
        {
            return _uiDispatcher;
        }
        #endregion

        #region ClientResolution Methods
        /// <summary>
        /// Sizes and logical DPI are cast to UInt16; on any exception _clientResolution keeps its
        /// previous value.
        /// </summary>
        static void InitClientResolution()
        {
            try
            {
                _clientResolution = new ClientResolution
                {
                    NativeHeight = (UInt16)Application.Current.Host.Content.ActualHeight,
                    NativeWidth = (UInt16)Application.Current.Host.Content.ActualWidth,
                	DpiX = (UInt16)DisplayProperties.LogicalDpi,
               		DpiY = (UInt16)DisplayProperties.LogicalDpi
                };
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region SmartGlass callback methods

        // Json classes for passing through data to Unity

        [DataContract]
        private class DiscoveryListenerJson
        {
            /// <summary>
            /// Field names become the JSON keys Unity parses; status, type and flags carry the SDK
            /// enum values as integers.
            /// </summary>
            [DataMember]
            public string id;
            [DataMember]
            public string name;
            [DataMember]
            public string host;
            [DataMember]
            public string service;
            [DataMember]
            public int status;
            [DataMember]
            public int type;
            [DataMember]
            public int flags;
        }

        [DataContract]
        private class ConnectionStateChangedJson
        {
            /// <summary>
            /// state holds the enum member name rather than its number.
            /// </summary>
            [DataMember]
            public string state;
            [DataMember]
            public int error;
        }

        [DataContract]
        private class ChannelEstablishedJson
        {
            /// <summary>
            /// error holds the SDK error code as an integer.
            /// </summary>
            [DataMember]
            public uint titleId;
            [DataMember]
            public int error;
        }

        [DataContract]
        private class TitleChangedJson
        {
            /// <summary>
            /// location is the title location enum as an integer; productId is its string form.
            /// </summary>
            [DataMember]
            public uint titleId;
            [DataMember]
            public int location;
            [DataMember]
            public bool hasFocus;
            [DataMember]
            public string productId;
            [DataMember]
            public string aumId;
        }

        /// <summary>
        /// Builds a JSON object with the state name and error code and passes it to
        /// _OnConnectionStateChanged.
        /// </summary>
        static private void OnConnectionStateChanged(ConnectionState connectionState, SGResult result)
        {
            var connectionStateChanged = new ConnectionStateChangedJson();

            connectionStateChanged.state = Enum.GetName(connectionState.GetType(), connectionState);
            connectionStateChanged.error = (int)result.Error;

            var serializer = new DataContractJsonSerializer(connectionStateChanged.GetType());
            var stream = new MemoryStream();

            serializer.WriteObject(stream, connectionStateChanged);

            // WriteObject leaves the position at the end; without rewinding, ReadToEnd would
            // return an empty string.
            stream.Position = 0;

            SendUnityMessage(_OnConnectionStateChanged, (new StreamReader(stream)).ReadToEnd());
        }

        static private void OnTitleChange(ActiveTitleState titleState)
        {
            var titleChanged = new TitleChangedJson();

            titleChanged.titleId = titleState.TitleId;
            titleChanged.location = (int)titleState.TitleLocation;
            titleChanged.hasFocus = titleState.HasFocus;
            // ToString gives Unity a text form it can parse without knowing the SDK type.
            titleChanged.productId = titleState.ProductId.ToString();
            titleChanged.aumId = titleState.AumId;

            var serializer = new DataContractJsonSerializer(titleChanged.GetType());
            var stream = new MemoryStream();

            serializer.WriteObject(stream, titleChanged);

            stream.Position = 0;

            SendUnityMessage(_OnTitleChanged, (new StreamReader(stream)).ReadToEnd());
        }

        /// <summary>
        /// Reads the manager's device list when discovery ends; with no devices Unity receives an
        /// empty JSON array.
        /// </summary>
        static private void OnDiscoverCompleted()
        {
            IList<PrimaryDevice> discoveredDevices = SGPlatform.DiscoveryManager.Devices;

            List<DiscoveryListenerJson> deviceList = new List<DiscoveryListenerJson>();

            foreach(PrimaryDevice device in discoveredDevices)
            {
                DiscoveryListenerJson deviceJson = new DiscoveryListenerJson();
                deviceJson.id = device.Id;
                deviceJson.name = device.Name;
                deviceJson.host = device.Host;
                deviceJson.service = device.Service;
                deviceJson.status = (int)device.Status;
                deviceJson.type = (int)device.Type;
                deviceJson.flags = (int)device.Flags;
                deviceList.Add(deviceJson);
            }

            var serializer = new DataContractJsonSerializer(deviceList.GetType());
            var stream = new MemoryStream();

            serializer.WriteObject(stream, deviceList);

            stream.Position = 0;

            SendUnityMessage(_OnDiscoveryComplete, (new StreamReader(stream)).ReadToEnd());
        }

        /// <summary>
        /// The error enum is sent as its decimal integer value.
        /// </summary>
        static private void OnAuthTicketError(AuthError error)
        {
            SendUnityMessage(_OnAuthTicketError, ((int)error).ToString());
        }

        static private void OnChannelEstablished(MessageTarget messageTarget, SGResult result)
        {
            var channelEstablished = new ChannelEstablishedJson();

            channelEstablished.titleId = messageTarget.TitleId;
            channelEstablished.error = (int)result.Error;
                
            var serializer = new DataContractJsonSerializer(channelEstablished.GetType());
            var stream = new MemoryStream();

            serializer.WriteObject(stream, channelEstablished);

            stream.Position = 0;

            SendUnityMessage(_OnChannelEstablished, (new StreamReader(stream)).ReadToEnd());
        }

        /// <summary>
        /// Each received message becomes two Unity messages in order: title id, then text. The cast
        /// assumes a JsonMessage; any other message type makes it throw.
        /// </summary>
        static private void OnMessageReceived(IMessage message)
        {
            SendUnityMessage(_OnMessageReceivedTitleId, message.Target.TitleId.ToString());
            SendUnityMessage(_OnMessageReceivedMessage, ((JsonMessage)message).Text);
        }

        /// <summary>
        /// Unsubscribes first so the next _Authenticate starts with a single handler.
        /// </summary>
        static private void OnAuthenticationComplete(object sender, AuthenticationEventArgs eventArgs)
        {
            try
            {
                _msaView.AuthenticationComplete -= OnAuthenticationComplete;
            }
            catch (Exception)
            {
            }
            // Two characters, IsAuthenticated then Failed: "10" means signed in, "01" means the
            // attempt failed.
            SendUnityMessage(_OnAuthenticateComplete, (eventArgs.IsAuthenticated ? "1" : "0") + (eventArgs.Failed ? "1" : "0"));
        }

        /// <summary>
        /// Counters restart on each connect so reads for a new stream do not use counts from the
        /// previous one.
        /// </summary>
        static private void AuxiliaryStreamOnConnectHandler()
        {
            totalReceivedBytes = 0;
            totalReadBytes = 0;
            SendUnityMessage(_OnAuxiliaryStreamConnected, "");
        }

        static private void AuxiliaryStreamOnReceiveHandler(AuxiliaryStreamReadStats readStats)
        {
            // Assigned rather than added, so receivedBytes is treated as a running total that
            // _ReadAuxiliaryStream compares with totalReadBytes.
            totalReceivedBytes = readStats.receivedBytes;
            // The payload is a constant "0"; Unity must call _ReadAuxiliaryStream to get the
            // bytes.
            SendUnityMessage(_OnAuxiliaryStreamMessageReceived, "0");
        }

        static private void AuxiliaryStreamOnSendHandler(AuxiliaryStreamWriteStats writeStats)
        {
            // Reports the sent byte count as a decimal string.
            SendUnityMessage(_OnAuxiliaryStreamMessageSent, writeStats.sentBytes.ToString());
        }

        static private void AuxiliaryStreamOnErrorHandler(SGResult error)
        {
            // Sends the numeric error code as a string.
            SendUnityMessage(_OnAuxiliaryStreamError, ((int)error.Error).ToString());
        }
        #endregion
    }
}
