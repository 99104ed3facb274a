using System;
using UnityEngine;

/// <summary>
/// Unsigned 32-bit result codes. Success and SuccessFalse are the only values below 0x80000000;
/// every failure code has the top bit set.
/// </summary>
public enum eSmartGlassError : uint
{
	Success = 0x00000000,
	SuccessFalse = 0x00000001,

	/// <summary>
	/// The generic failures run as a contiguous block from 0x80000004 to 0x8000001F.
	/// </summary>
	Abort = 0x80000004,
	AccessDenied = 0x80000005,
	Fail = 0x80000006,
	InvalidHandle = 0x80000007,
	InvalidArgument = 0x80000008,
	NoInterface = 0x80000009,
	NotImplemented = 0x8000000A,
	OutOfMemory = 0x8000000B,
	InvalidPointer = 0x8000000C,
	Unexpected = 0x8000000D,
	Pending = 0x8000000E,

	InvalidData = 0x8000000F,
	Cancelled = 0x80000010,
	InvalidState = 0x80000011,
	NotFound = 0x80000012,
	NoMoreCapacity = 0x80000013,
	FailedToStartThread = 0x80000014,   //! Failed to start thread
	MessageExpired = 0x80000015,   //Expired message.
	TimedOut = 0x80000016,   //Timed out.
	NotInitialized = 0x80000017,
	JsonLengthExceeded = 0x80000018,   //! Json string too large
	MessageLengthExceeded = 0x80000019,   //! Message length exceeds session limit
	InvalidConfiguration = 0x8000001A,   //! The configuration assets are invalid
	ExpiredConfiguration = 0x8000001B,   //! The configuration assets are out of date
	JniCallError = 0x8000001C,   //! JNI has returned an error
	AuthRequired = 0x8000001D,   //! Auth needs to be performed on this user
	TimedOutPresence = 0x8000001E,   //! Presence timeout
	TimedOutConnect = 0x8000001F,   //! Connect timeout

	/// <summary>
	/// The second 16 bits group related failures: socket 0x8001, HTTP 0x8002 and crypto 0x8003.
	/// </summary>
	SocketError = 0x80010001,   //! Socket returned an error
	HttpError = 0x80020001,   //! HTTP client encountered internal error
	CancelShutdown = 0x80020002,
	HttpStatus = 0x80020003,   //! Http client received a non-success status code

	CryptoUnexpectedError = 0x80030001,   //! Crypto encountered unexpected error
	CryptoInvalidArguments = 0x80030002,   //! One of the arguments was invalid
	CryptoInvalidSignature = 0x80030003,   //! The signature was not valid
	CryptoInvalidCertificate = 0x80030004,   //! The certificate was not valid

	/// <summary>
	/// Channel join and console link failures share the 0x8006 group.
	/// </summary>
	FailedToJoin = 0x80060001, //failed to join Channel due to an error
	AlreadyConnected = 0x80060002, //already connected
	NotConnected = 0x80060003, //Smartglass is not connected to console
	ConsoleNotResponding = 0x80060004, //console is not responding
	ConsoleDisconnecting = 0x80060005, //console is notifying that we should disconnect

	/// <summary>
	/// The 0x8007 group covers string decoding and the 0x8008 group covers channel start-up.
	/// </summary>
	BigEndianStringNotTerminated = 0x80070001, //Big Endian String message is not terminated with a 0
	ChannelAlreadyStarted = 0x80080001, //Channel already started
	ChannelFailedToStart = 0x80080002, //Channel failed to start
	MaximumChannelsStarted = 0x80080003, //There is a maximum number of started channels
}
