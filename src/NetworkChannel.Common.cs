using System;
using System.Collections.Generic;
using System.Diagnostics;
using LitJson;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using System.IO;
using System.Linq;

#if UNITY_WP8_SMART_GLASS
using Intel.SmartGlass.Core.Networking;
using System.Net.NetworkInformation;
#endif // UNITY_WP8_SMART_GLASS

public abstract class NetworkChannel : NetworkChannelBase
{
    private const int MAX_FILECOUNT_TO_DUMP = 120;
    private const bool WRITE_TO_DISK = false;
    private const string DUMP_FOLDER_NAME = "CommDump";
    private const string COMM_FILE_NAME_FORMAT = "CommDump/Mess{0}.bin";
    private const string RECORD_FILE_NAME = "CommDump/RecordFile.txt";

    protected RemoteDeviceDescription _device;

    private Thread _listenThread;
    private Thread _sendThread;

    protected IPAddress _targetEndPoint;
    private List<byte[]> _messageQueue = new List<byte[]>();
    private Dictionary<long, Action<JsonData>> _callbackMap = new Dictionary<long, Action<JsonData>>();
    private readonly Stopwatch _keepAliveTimer = new Stopwatch();

    private int _messageCount;
    private FileStream _recordFile;
    private long _initialTime;

    private uint _requestCount;
    private uint MAX_OUTGOING_MESSAGE_SIZE = 1000000;
    private uint MAX_INCOMING_MESSAGE_SIZE = 1000000;
    private eGameConnectionStatus _gameConnectionStatus = eGameConnectionStatus.Unknown;

    private string _recorderRootFolder;

    protected long _receivedBytes = 0;

#region Messaging

    private const int NETWORK_HEADER_SIZE = 5;
    private const int NETWORK_HEADER_FORMAT_TYPE_INDEX = 4;
    private const int NETWORK_HEADER_DATA_LENGTH_INDEX = 0;

    protected enum eMessageType : int
    {
        KeepAlive = 0,
        ConnectionAccepted,
        ConnectionRefused,
        DataUpdate,
        LocalMapUpdate,
        Command,
        CommandResult,
        Count
    }

#endregion // Messaging

    private enum eGameConnectionStatus : int
    {
        Unknown = 0,
        Accepted,
        Refused,
        ProtocolError
    }

    public long ReceivedBytes
    {
        get { return _receivedBytes; }
        private set
        {
            if(_receivedBytes != value)
            {
                _receivedBytes = value;
                CoreUpdateState();
            }
        }
    }

    public NetworkChannel()
    {
    }

    protected internal NetworkChannel(UIntPtr dummy) : base(dummy)
    {
    }

    private eState _state = eState.Initialized;
    
    public override eState State
    {
        get { return _state; }
        protected set
        {
            if(_state != value)
            {
                eState prevState = _state;
                _state = value;
                
                FireConnectionStatusChanged(_state);
                
                switch(_state)
                {
                case eState.Connected:
                    FlowTrigger.ConnectionSuccessful.Fire();
                    break;

                case eState.Disconnected:
                    if(prevState == eState.Connected)
                    {
                        FlowTrigger.ConnectionLost.Fire();
                    }
                    else
                    {
                        FlowTrigger.ConnectionFailed.Fire();
                    }
                    break;

                case eState.Rejected:
                    FlowTrigger.ConnectionRejected.Fire();
                    break;
                }
            }
        }
    }

#region platform specific
    protected abstract void CoreInitialize();
    protected abstract void CoreUpdateState();
    protected abstract bool CoreIsMessageChannelConnected();
    protected abstract void CoreConnect();
    protected abstract void CoreDisconnect();
    protected abstract bool CoreByteBufferRead(ByteBuffer byteBuffer, int toReadCount);
    protected abstract void CoreSendMessage(byte[] dataToSend);
#endregion

#region JNI method detach attach

    private static void JNIAttachCurrentThread()
    {
    }
    
    private static void JNIDetachCurrentThread()
    {
    }

#endregion

    public override void Initialize(RemoteDeviceDescription deviceDescription)
    {
        _device = deviceDescription;

        _recorderRootFolder = Path.GetDirectoryName(Application.dataPath) + "\\";

        CoreInitialize();
        
        _targetEndPoint = IPAddress.Parse(deviceDescription.IP);
        ReceivedBytes = 0;

        _listenThread = new Thread(Listen);
        _listenThread.Start();

        _keepAliveTimer.Start();
    }

    protected void BaseUpdateState()
    {
        switch(_gameConnectionStatus)
        {
        case eGameConnectionStatus.Accepted: State = eState.Connected; break;
        case eGameConnectionStatus.Refused: State = eState.Rejected; break;
        case eGameConnectionStatus.Unknown: State = eState.Connecting; break;
        case eGameConnectionStatus.ProtocolError: State = eState.Disconnected; break;
        }
    }

    #region Listen
    protected void Connect()
    {
        CoreConnect();
    }

    private void Listen()
    {
        try
        {
            JNIAttachCurrentThread();
            
            try
            {         
                Connect();
            }
            catch(Exception)
            {
                if(State != eState.Disconnected && State != eState.Rejected)
                {
                    FlowTrigger.ConnectionFailed.Fire();
                }

                Disconnect();
                return;
            }
            
            CoreUpdateState();
            
            if(!CoreIsMessageChannelConnected())
            {
                return;
            }

            try
            {
                _sendThread = new Thread(Send);
                _sendThread.Start();
                HandleNetworkInput();
            }
            catch(Exception)
            {
                Disconnect();
            }
        }
        finally
        {
            JNIDetachCurrentThread();
        }
    }

    // This should only be called by the listen thread
    private void HandleNetworkInput()
    {
        bool channelConnected = false;

        ByteBuffer byteBuffer = new ByteBuffer(ManagerSingleton<NetworkManager>.Instance.ReceiveBufferInitialSize, "NetworkChannelReceive");

        channelConnected = ByteBufferRead(byteBuffer, NETWORK_HEADER_SIZE);
        
        if(channelConnected)
        {
            byte[] header = byteBuffer.GetDataCopy();

            eMessageType messageType = (eMessageType)header[NETWORK_HEADER_FORMAT_TYPE_INDEX];

            switch(messageType)
            {
                case eMessageType.ConnectionAccepted:
                {
                    byteBuffer.Clear();

                    int length = (int)BitConverter.ToUInt32(header, NETWORK_HEADER_DATA_LENGTH_INDEX);

                    if(length > 0 && ByteBufferRead(byteBuffer, length))
                    {
                        ParseSettings(byteBuffer.GetString());
                        _gameConnectionStatus = eGameConnectionStatus.Accepted;
                    }
                    else
                    {
                        channelConnected = false;
                        _gameConnectionStatus = eGameConnectionStatus.ProtocolError;
                    }

                    break;
                }

                case eMessageType.ConnectionRefused:
                    _gameConnectionStatus = eGameConnectionStatus.Refused;
                    channelConnected = false;
                    break;

                default:
                    _gameConnectionStatus = eGameConnectionStatus.ProtocolError;
                    channelConnected = false;
                    break;
            }
        }

        byteBuffer.Clear();

        CoreUpdateState();
        
        while(channelConnected && CoreIsMessageChannelConnected())
        {
            if(!ByteBufferRead(byteBuffer, NETWORK_HEADER_SIZE))
            {
                break;
            }

            byte[] header = byteBuffer.GetDataCopy();
            byteBuffer.Clear();

            int length = (int)BitConverter.ToUInt32(header, NETWORK_HEADER_DATA_LENGTH_INDEX);
            byte messageType = header[NETWORK_HEADER_FORMAT_TYPE_INDEX];

            if(length > 0)
            {
                if(!ByteBufferRead(byteBuffer, length))
                {
                    break;
                }

                HandleMessage(byteBuffer, (eMessageType)messageType);
                byteBuffer.Clear();
            }
        }
    }

    private bool ByteBufferRead(ByteBuffer byteBuffer, int toReadCount)
    {
        if(toReadCount > MAX_INCOMING_MESSAGE_SIZE)
        {
            Disconnect();
            return false;
        }

        bool read = CoreByteBufferRead(byteBuffer, toReadCount);
        if(read)
        {
            ReceivedBytes += toReadCount;
        }
        else
        {
            Disconnect();
        }

        return read;
    }

    private void HandleMessage(ByteBuffer byteBuffer, eMessageType type)
    {
        switch(type)
        {
            case eMessageType.DataUpdate:
            {
                HandleDataUpdate(byteBuffer);
                break;
            }

            case eMessageType.LocalMapUpdate:
            {
                HandleLocalMapUpdate(byteBuffer);
                break;
            }
            
            case eMessageType.CommandResult:
            {
                HandleCommandResult(byteBuffer);
                break;
            }
        }
    }

    private void HandleCommandResult(ByteBuffer byteBuffer)
    {
        JsonData data = JsonMapper.ToObject(byteBuffer.GetString());

        JsonData messageData = data[INCOMING_MESSAGE_ID];
        long messageID = (messageData.GetJsonType() == JsonType.Long ? (long)messageData : (int)messageData);

        lock(_callbackMap)
        {
            Action<JsonData> callback;
            if(_callbackMap.TryGetValue(messageID, out callback))
            {
                _callbackMap.Remove(messageID);
                MainThreadDispatcher.BeginInvoke(() => callback(data));
            }
        }
    }

    private void HandleDataUpdate(ByteBuffer byteBuffer)
    {
        FireDataUpdate(byteBuffer.GetDataCopy());
    }

    private void HandleLocalMapUpdate(ByteBuffer byteBuffer)
    {
        FireMapChanged(byteBuffer.GetDataCopy());
    }

    private void Send()
    {
        try
        {
            JNIAttachCurrentThread();

            while(CoreIsMessageChannelConnected())
            {
                byte[] storeData = null;

                lock(_messageQueue)
                {
                    if(_messageQueue.Count > 0)
                    {
                        storeData = _messageQueue[0];
                        _messageQueue.RemoveAt(0);
                    }
                }

                if(storeData != null)
                {
                    SendMessage(storeData, eMessageType.Command);
                }

                Thread.Sleep(ManagerSingleton<NetworkManager>.Instance.SleepTimeBetweendSendMs);

                // We need to still send data to notify the server the mobile's still there.
                // If the keep alive delay has elapsed, send something to keep the connection alive
                if(_keepAliveTimer.Elapsed.TotalMilliseconds > ManagerSingleton<NetworkManager>.Instance.KeepAliveSendDelayMs)
                {
                    SendMessage(new byte[0], eMessageType.KeepAlive);
                }
            }
        }
        catch(Exception)
        {
            Disconnect();
            return;
        }
        finally
        {
            JNIDetachCurrentThread();
        }
    }

    private void SendMessage(byte[] data, eMessageType format)
    {
        byte[] header = BuildHeader(Convert.ToUInt32(data.Length), format);

        // Send header
        CoreSendMessage(header);

        // Send data
        if(data.Length > 0)
        {
            CoreSendMessage(data);
        }
        
        _keepAliveTimer.Reset();
        _keepAliveTimer.Start();
    }

    private byte[] BuildHeader(uint length, eMessageType format)
    {
        byte[] dataPacket = new byte[NETWORK_HEADER_SIZE];

        dataPacket[NETWORK_HEADER_FORMAT_TYPE_INDEX] = (byte)format;

//      Format the message size
        uint messageSize = length;
        uint byteMask = 0xff;
        for(int i = 0; i < 4; ++i)
        {
            dataPacket[NETWORK_HEADER_DATA_LENGTH_INDEX + i] = (byte)(messageSize & byteMask);
            messageSize >>= 8;
        }

        return dataPacket;
    }
#endregion
    
    #region Kill Channel
    
    public override void Disconnect()
    {
        if(CoreIsMessageChannelConnected())
        {
            CoreDisconnect();
        }
        
        CoreUpdateState();
    }
    
    public override void QueueMessage(string message, long messageID, Action<JsonData> onResponse)
    {
        if(onResponse != null)
        {
            lock(_callbackMap)
            {
                _callbackMap.Add(messageID, onResponse);
            }
        }

        lock(_messageQueue)
        {
            _messageQueue.Add(Encoding.UTF8.GetBytes(message));
        }
    }
    
    #endregion
    
    public override uint RequestMessageID()
    {
        return ++_requestCount;
    }
    
    protected void ParseSettings(string settingsString)
    {
        JsonData settings = JsonMapper.ToObject(settingsString);

        JsonData version = settings[SETTINGS_VERSION_KEY];
        JsonData language = settings[SETTINGS_LANG_KEY];

        GameVersion = new Version((string)version);
        GameLang = eLanguage.GetLanguageFromCode((string)language);
    }
    protected override void Dispose(bool disposing)
    {
        if(disposing)
        {
            if(_listenThread != null)
            {
                _listenThread.Join();
            }

            if(_sendThread != null)
            {
                _sendThread.Join();
            }
        }

        base.Dispose(disposing);
    }
}
