/*
 * Carries a NetworkChannel over a SmartGlass auxiliary stream. CoreConnect subscribes to the
 * manager's events, connects once the manager is initialized, then blocks on a semaphore. The
 * chain continues in the event handlers: Connected while connecting starts the game channel,
 * channel-established opens the auxiliary stream, and opening the stream releases the semaphore.
 * CoreDisconnect also releases it. Sends go straight to WriteAuxiliaryStream. Received data comes
 * through SmartGlassStream, which waits for the message-received signal and pulls chunks from the
 * manager. CoreUpdateState maps the SmartGlass status onto the channel state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

public class SmartglassNetworkChannel : NetworkChannel
{
	/// <summary>
	/// A read-only stream without seeking that turns chunk pulls from the manager into ordinary
	/// Read calls.
	/// </summary>
	private class SmartGlassStream : Stream
	{
		private readonly SmartglassNetworkChannel _channel;

		private int _bytesReadInCurrentDataChunk;

		/// <summary>
		/// Null means no chunk is held; the next Read fetches a new one.
		/// </summary>
		private byte[] _currentChunk;

		/// <summary>
		/// Starts unset. SignalDataAvailable sets it, and TryGetData resets it before each pull.
		/// </summary>
		private ManualResetEvent _dataAvailable = new ManualResetEvent(false);

		private static readonly uint MAX_CHUNK_SIZE = 1000000u;

		private int RemainingInCurrentChunk
		{
			get
			{
				return _currentChunk.Length - _bytesReadInCurrentDataChunk;
			}
		}

		public override long Position
		{
			get;
			set;
		}

		public override long Length
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		public SmartGlassStream(SmartglassNetworkChannel channel)
		{
			_channel = channel;
		}

		/// <summary>
		/// Never copies across two chunks. With a 10-byte chunk and count 4, calls return 4, 4 and
		/// 2, and the following call fetches a new chunk. It returns 0 when no data arrives in
		/// time, which Stream callers read as end of stream.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (_currentChunk == null)
			{
				byte[] data = null;
				if (!TryGetData(out data))
				{
					return 0;
				}
				_currentChunk = data;
				_bytesReadInCurrentDataChunk = 0;
			}
			int toCopy = Math.Min(count, RemainingInCurrentChunk);
			for (int i = 0; i < toCopy; i++)
			{
				buffer[i + offset] = _currentChunk[_bytesReadInCurrentDataChunk + i];
			}
			_bytesReadInCurrentDataChunk += toCopy;
			if (RemainingInCurrentChunk <= 0)
			{
				_currentChunk = null;
			}
			return toCopy;
		}

		/// <summary>
		/// Loops while the channel is not cleaned up. It returns false if one wait reaches
		/// SmartglassReceiveTimeoutMs without a signal, or if total time passes that limit after a
		/// read with no data.
		/// </summary>
		private bool TryGetData(out byte[] outData)
		{
			byte[] data = null;
			outData = null;
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			while (_channel.CoreIsMessageChannelConnected())
			{
				if (!_dataAvailable.WaitOne(ManagerSingleton<NetworkManager>.Instance.SmartglassReceiveTimeoutMs))
				{
					return false;
				}
				// Reset happens before the read, so a signal that arrives during the read stays
				// set for the next wait.
				_dataAvailable.Reset();
				if (!_channel.Disposed)
				{
					data = ManagerSingleton<SmartGlassManager>.Instance.ReadAuxiliaryStream(GAME_TITLE_ID, MAX_CHUNK_SIZE);
				}
				if (data != null && data.Length > 0)
				{
					outData = data;
					return true;
				}
				if (stopwatch.Elapsed.TotalMilliseconds > ManagerSingleton<NetworkManager>.Instance.SmartglassReceiveTimeoutMs)
				{
					return false;
				}
			}
			return false;
		}

		public void SignalDataAvailable()
		{
			_dataAvailable.Set();
		}

		public override void Flush()
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}
	}

	// Title id registered for the game at the console service.
	private const int GAME_TITLE_ID = 0;

	private eSmartGlassConnectionState _currentSmartglassStatus;

	private bool _auxiliaryStreamConnected;

	/// <summary>
	/// Starts at zero with a maximum of one, so CoreConnect's WaitOne blocks until it is released
	/// by OnAuxiliaryStreamOpened or CoreDisconnect.
	/// </summary>
	private Semaphore _connectSempahore = new Semaphore(0, 1);

	private SmartGlassStream _dataStream;

	/// <summary>
	/// CoreIsMessageChannelConnected reports the opposite of this flag, so setting it ends
	/// TryGetData's loop and makes CoreByteBufferRead fail.
	/// </summary>
	private bool _connectionCleanedUp;

	public SmartglassNetworkChannel()
	{
		CurrentPlaform = ePlatform.XboxOne;
	}

	/// <summary>
	/// Runs the action at once if the manager is initialized; otherwise it runs from a handler that
	/// removes itself. The handler variable is assigned null first so the lambda can refer to
	/// itself.
	/// </summary>
	private void HandleAfterSmartGlassInit(Action action)
	{
		if (!ManagerSingleton<SmartGlassManager>.Instance.Initialized)
		{
			Action onInitComplete = null;
			onInitComplete = delegate
			{
				ManagerSingleton<SmartGlassManager>.Instance.OnInitComplete -= onInitComplete;
				action();
			};
			ManagerSingleton<SmartGlassManager>.Instance.OnInitComplete += onInitComplete;
			ManagerSingleton<SmartGlassManager>.Instance.Initialize();
		}
		else
		{
			action();
		}
	}

	protected override void CoreInitialize()
	{
		_currentSmartglassStatus = eSmartGlassConnectionState.None;
		_auxiliaryStreamConnected = false;
		// A fresh stream on each initialization drops any partly read chunk.
		_dataStream = new SmartGlassStream(this);
	}

	public override void Authenticate()
	{
		HandleAfterSmartGlassInit(StartAuthentication);
	}

	/// <summary>
	/// The outcome reaches the rest of the app only through FlowTrigger.
	/// </summary>
	private void OnAuthenticateComplete(bool authenticated, bool failed)
	{
		RemoveAuthenticationListeners();
		if (authenticated)
		{
			FlowTrigger.AuthSuccess.Fire();
		}
		else
		{
			FlowTrigger.AuthFailure.Fire();
		}
	}

	private void OnAuthenticateCancelled()
	{
		RemoveAuthenticationListeners();
		FlowTrigger.AuthCancelled.Fire();
	}

	/// <summary>
	/// Both listeners are removed after either outcome, so the next Authenticate call does not
	/// subscribe twice.
	/// </summary>
	private void RemoveAuthenticationListeners()
	{
		ManagerSingleton<SmartGlassManager>.Instance.OnAuthenticateComplete -= OnAuthenticateComplete;
		ManagerSingleton<SmartGlassManager>.Instance.OnAuthenticationCancelled -= OnAuthenticateCancelled;
	}

	/// <summary>
	/// Connected counts as connected only once the auxiliary stream is open; until then the channel
	/// stays Connecting. A Rejected state is kept through disconnection states.
	/// </summary>
	protected override void CoreUpdateState()
	{
		switch (_currentSmartglassStatus)
		{
		case eSmartGlassConnectionState.None:
			State = NetworkChannelBase.eState.Initialized;
			break;
		case eSmartGlassConnectionState.Connecting:
		case eSmartGlassConnectionState.Reconnecting:
			State = NetworkChannelBase.eState.Connecting;
			break;
		case eSmartGlassConnectionState.Connected:
			if (_auxiliaryStreamConnected)
			{
				BaseUpdateState();
			}
			else
			{
				State = NetworkChannelBase.eState.Connecting;
			}
			break;
		case eSmartGlassConnectionState.Disconnected:
		case eSmartGlassConnectionState.Error:
		case eSmartGlassConnectionState.Disconnecting:
			if (State != NetworkChannelBase.eState.Rejected)
			{
				State = NetworkChannelBase.eState.Disconnected;
			}
			break;
		}
	}

	protected override bool CoreIsMessageChannelConnected()
	{
		return !_connectionCleanedUp;
	}

	/// <summary>
	/// Handlers are attached before connecting so that early events are seen. The calling thread
	/// blocks until the stream opens or a disconnect releases it.
	/// </summary>
	protected override void CoreConnect()
	{
		_connectionCleanedUp = false;
		ManagerSingleton<SmartGlassManager>.Instance.OnConnectionStateChanged += OnConnectionStateChanged;
		ManagerSingleton<SmartGlassManager>.Instance.OnChannelEstablished += OnChannelEstablished;
		ManagerSingleton<SmartGlassManager>.Instance.OnTitleChanged += OnTitleChanged;
		ManagerSingleton<SmartGlassManager>.Instance.OnAuxiliaryStreamMessageReceived += OnMessageReceived;
		_currentSmartglassStatus = eSmartGlassConnectionState.Connecting;
		HandleAfterSmartGlassInit(ConnectToTarget);
		_connectSempahore.WaitOne();
	}

	protected override void CoreDisconnect()
	{
		ManagerSingleton<SmartGlassManager>.Instance.OnChannelEstablished -= OnChannelEstablished;
		ManagerSingleton<SmartGlassManager>.Instance.OnConnectionStateChanged -= OnConnectionStateChanged;
		ManagerSingleton<SmartGlassManager>.Instance.OnTitleChanged -= OnTitleChanged;
		ManagerSingleton<SmartGlassManager>.Instance.OnAuxiliaryStreamMessageReceived -= OnMessageReceived;
		ManagerSingleton<SmartGlassManager>.Instance.CloseAuxiliaryStream(GAME_TITLE_ID);
		ManagerSingleton<SmartGlassManager>.Instance.Disconnect();
		// Releasing the semaphore lets a CoreConnect still waiting return.
		_connectSempahore.Release();
		_connectionCleanedUp = true;
		_currentSmartglassStatus = eSmartGlassConnectionState.Disconnecting;
	}

	protected override bool CoreByteBufferRead(ByteBuffer byteBuffer, int toReadCount)
	{
		return CoreIsMessageChannelConnected() && byteBuffer.ReadFrom(_dataStream, toReadCount);
	}

	protected override void CoreSendMessage(byte[] dataToSend)
	{
		ManagerSingleton<SmartGlassManager>.Instance.WriteAuxiliaryStream(GAME_TITLE_ID, dataToSend);
	}

	/// <summary>
	/// Disconnecting or Disconnected reports during Connecting are dropped, so neither the stored
	/// status nor the channel state leave Connecting. The Connecting-to-Connected step opens the
	/// game's channel.
	/// </summary>
	private void OnConnectionStateChanged(eSmartGlassConnectionState status, eSmartGlassError error)
	{
		if (_currentSmartglassStatus == eSmartGlassConnectionState.Connecting && (status == eSmartGlassConnectionState.Disconnecting || status == eSmartGlassConnectionState.Disconnected))
		{
			return;
		}
		if (_currentSmartglassStatus == eSmartGlassConnectionState.Connecting && status == eSmartGlassConnectionState.Connected)
		{
			ManagerSingleton<SmartGlassManager>.Instance.StartChannel(GAME_TITLE_ID);
		}
		_currentSmartglassStatus = status;
		CoreUpdateState();
	}

	private void OnChannelEstablished(int titleId, eSmartGlassError error)
	{
		// Opens the auxiliary stream only for the game title and only while it is not already
		// open.
		if (titleId == GAME_TITLE_ID && !_auxiliaryStreamConnected)
		{
			ManagerSingleton<SmartGlassManager>.Instance.OpenAuxiliaryStream(GAME_TITLE_ID, OnAuxiliaryStreamOpened, OnAuxiliaryStreamFailed);
		}
	}

	private void OnTitleChanged(int titleID, eSmartGlassTitleLocation titleLocation, bool hasFocus)
	{
		if (titleID == GAME_TITLE_ID && titleLocation == eSmartGlassTitleLocation.Closed)
		{
			Disconnect();
		}
	}

	/// <summary>
	/// The byte count is ignored; the reader pulls whatever is available when it wakes.
	/// </summary>
	private void OnMessageReceived(uint bytesAvailable)
	{
		_dataStream.SignalDataAvailable();
	}

	private void StartAuthentication()
	{
		ManagerSingleton<SmartGlassManager>.Instance.OnAuthenticateComplete += OnAuthenticateComplete;
		ManagerSingleton<SmartGlassManager>.Instance.OnAuthenticationCancelled += OnAuthenticateCancelled;
		ManagerSingleton<SmartGlassManager>.Instance.Authenticate();
	}

	private void ConnectToTarget()
	{
		ManagerSingleton<SmartGlassManager>.Instance.Connect(_targetEndPoint.ToString());
	}

	private void OnAuxiliaryStreamOpened()
	{
		_auxiliaryStreamConnected = true;
		_connectSempahore.Release();
		CoreUpdateState();
	}

	private void OnAuxiliaryStreamFailed()
	{
		// Tears down the connection, which also releases a CoreConnect still waiting.
		CoreDisconnect();
		CoreUpdateState();
	}
}
