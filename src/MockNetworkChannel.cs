/*
 * Replays recorded messages as if a device were connected. Initialize loads a master file holding
 * one number per line, and line N requests message file N. Once every message file has arrived,
 * the channel reports Connected and starts a chain of timers that pass each message to
 * FireDataUpdate at its recorded offset. Authenticate fires AuthSuccess directly. Disconnect stops
 * the pending timer and reports Disconnected.
 */
using System;
using System.Text;
using LitJson;
using LegacySystem.Timers;

public class MockNetworkChannel : NetworkChannelBase 
{
	private const string DUMP_FOLDER = "CommDump";
	private const string RECORD_MASTER_FILE = "CommDump/RecordFile.txt";
	private const string MESSAGE_FILE_FORMAT = "CommDump/Mess{0}.bin";

	private Timer _timer;
	private byte[][] _files;
	private long[] _timestamps;
	private int _fileLoaded;
	private long _timeElasped;
	private int _messageToSend;

	private eState _state;

	public MockNetworkChannel() : base()
	{
	}

	protected internal MockNetworkChannel(UIntPtr dummy) : base(dummy) { }

	public override void Initialize(RemoteDeviceDescription deviceDescription)
	{
		// The counters are reset so that a second Initialize replays from the first message.
		State = eState.Connecting;
		_fileLoaded = 0;
		_timeElasped = 0;
		_messageToSend = 0;

		FileLoader.LoadFile(RECORD_MASTER_FILE, OnMasterFileLoaded, 0);
	}

	public override void Authenticate()
	{
		FlowTrigger.AuthSuccess.Fire();
	}

	private void OnMasterFileLoaded(object indexMetadata, byte[] fileBytes)
	{	
		string timeStamps = Encoding.UTF8.GetString(fileBytes, 0, fileBytes.Length);
		string[] stampLines = timeStamps.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
		
		_files = new byte[stampLines.Length][];
		_timestamps = new long[stampLines.Length];
		
		for (int index = 0; index < stampLines.Length; ++index) {
			// Each stamp is divided before it becomes a timer interval; for example, a line of
			// 25000000 gives 2500. A line that is not a number makes long.Parse throw.
			_timestamps [index] = long.Parse(stampLines [index]) / 10000;
			FileLoader.LoadFile(String.Format(MESSAGE_FILE_FORMAT, index), OnFileLoaded, index);			
		}	
	}

	private void OnFileLoaded(object indexMetadata, byte[] fileBytes)
	{
		// The index passed as metadata puts each file in its own slot whatever order the files
		// arrive in, and only the count decides when loading is complete.
		_files[(int)indexMetadata] = fileBytes;
		_fileLoaded++;
		// With an empty master file no message file is ever requested, so this block never runs
		// and the state stays Connecting.
		if (_fileLoaded == _timestamps.Length && _fileLoaded > 0) {
			GameVersion = ManagerSingleton<NetworkManager>.Instance.GetSupportedVersion(ePlatform.PC);
			// The recording holds no settings, and the flow applies the game's language.
			GameLang = eLanguage.English;
			State = eState.Connected;
			FlowTrigger.ConnectionSuccessful.Fire();

			// The first wait equals the first stamp, because stamps are offsets from the start of
			// playback and later waits are differences between them.
			_timer = new Timer(Math.Max(1, _timestamps[0]));
			_timer.Elapsed += OnTimedEvent;
			_timer.Start();
		}
	}

	private void OnTimedEvent(System.Object source, ElapsedEventArgs e)
	{
		byte[] message = _files [_messageToSend];
		_timeElasped = _timestamps[_messageToSend];
		++_messageToSend;

		FireDataUpdate(message);

		_timer.Stop();

		//Set up the timer for the next event.
		if (_messageToSend < _timestamps.Length) {
			// Waits only the gap to the next stamp, e.g. 2500 then 4000 waits 1500 ms; a timer takes
			// no less than 1 ms, so stamps that are equal or zero still play.
			_timer = new Timer(Math.Max(1, _timestamps[_messageToSend] - _timeElasped));
			_timer.Elapsed += OnTimedEvent;
			_timer.Start();
		}
	}

	public override eState State
	{
		protected set
		{
			// Setting the state to its current value raises no status change event.
			if (_state == value) {
				return;
			}
			
			_state = value;
			FireConnectionStatusChanged(_state);			
		}
		get
		{
			return _state;
		}
	}

	public override void Disconnect()
	{
		if (_timer != null) {
			_timer.Enabled = false;
		}
		State = eState.Disconnected;
	}
	public override void QueueMessage(string message, long messageID, Action<JsonData> onResponse)
	{

	}
	public override uint RequestMessageID()
	{
		return 0;
	}
}
