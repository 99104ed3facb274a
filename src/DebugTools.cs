/*
 * Wraps Unity logging and assertions behind conditional-compilation symbols, so that calls to them
 * are dropped from builds that do not define those symbols. A failed assert takes the stack trace
 * on the calling thread. It then hands the rest of the work to the main thread: logging, pausing
 * the editor, clearing NeverAsserted and raising OnAssert.
 */
using System.Diagnostics;
using System;
using UnityEngine;

public class DebugTools
{
	protected internal DebugTools(UIntPtr dummy) { }

	/// <summary>
	/// Starts with an empty handler, so raising the event never needs a null check.
	/// </summary>
	public static event Action<string> OnAssert = (s) => { };

	private static bool _neverAsserted = true;
	public static bool NeverAsserted {
		get {
			return _neverAsserted;
		}
	}

	[Conditional("ENABLE_ASSERTS")]
	public static void Assert(bool condition, string message = "Assertion check failed") {
		if ( ! condition) 
		{
			// The trace is taken here rather than inside the callback, which would record the
			// dispatcher's stack instead of the caller's.
			string trace = System.Environment.StackTrace;
			MainThreadDispatcher.Invoke( () =>
			{
				UnityEngine.Debug.LogError(message + "\nTrace:\n" + trace + "\n");
				UnityEngine.Debug.Break();
				_neverAsserted = false;
				OnAssert(message);
			});
		}
	}

	[Conditional("ENABLE_ASSERTS")]
	public static void Assert(bool condition, Func<string> messageSource) {
		if (!condition) {
			string trace = System.Environment.StackTrace;
			MainThreadDispatcher.Invoke(() =>
			{
				// The message is built only after the check fails, and it runs on the main thread.
				string message = messageSource();
				UnityEngine.Debug.LogError(message + "\nTrace:\n" + trace + "\n");
				UnityEngine.Debug.Break();
				_neverAsserted = false;
				OnAssert(message);
			});
		}
	}

	[Conditional("ENABLE_LOGS")]
	public static void Log(object message) {
		UnityEngine.Debug.Log(message);	
	}

	[Conditional("ENABLE_WARNINGS")]
    public static void LogWarning(object message) {
		UnityEngine.Debug.LogWarning(message);	
	}

	[Conditional("ENABLE_ERRORS")]
	public static void LogError(object message) {
		UnityEngine.Debug.LogError(message);	
	}
}
