/*
 * Holds a Stopwatch and a name for timing a block of code and logging the elapsed milliseconds.
 */
using UnityEngine;
using System.Diagnostics;
using System;

public class ProfileScope : IDisposable
{
    Stopwatch _timer;
    string _name;

    public ProfileScope(string name)
    {
        
    }

	void IDisposable.Dispose()
	{

	}

    /// <summary>
    /// Because of Conditional, calls to Start and Stop are compiled in only when ENABLE_PROFILE is
    /// defined.
    /// </summary>
    [Conditional("ENABLE_PROFILE")]
    void Start(string name)
    {
        _timer = new Stopwatch();
        _name = name;
        _timer.Start();
    }

    [Conditional("ENABLE_PROFILE")]
    void Stop()
    {
        _timer.Stop();
        UnityEngine.Debug.Log(string.Format("ProfileScope '{0}' took {1}ms", _name, _timer.Elapsed.TotalMilliseconds));
    }
}
