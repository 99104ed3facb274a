/*
 * Suppresses repeats of the same message string within a time window, remembering only when each
 * message was last let through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MessageThrottler
{
    private readonly float _throttleTime;
    private Dictionary<string, DateTime> LastDisplayTimes;

    public MessageThrottler(float throttleTimeSeconds)
    {
        _throttleTime = throttleTimeSeconds;
        LastDisplayTimes = new Dictionary<string, DateTime>();
    }

    public bool ThrottleMessage(string message)
    {
        bool shouldThrottle;
        DateTime currentTime = DateTime.Now;
        DateTime lastDisplayTime;
        if(LastDisplayTimes.TryGetValue(message, out lastDisplayTime))
        {
            shouldThrottle = (currentTime - lastDisplayTime).TotalSeconds < _throttleTime;
        }
        else
        {
            shouldThrottle = false;
        }
        if (!shouldThrottle)
        {
            // Throttled calls leave the stored time unchanged, so the window counts from the last
            // shown instance; e.g. with 2 s, calls at 0, 1 and 2.5 s return false, true, false.
            LastDisplayTimes[message] = currentTime;
        }
        Cleanup(currentTime);
        return shouldThrottle;
    }

    void Cleanup(DateTime currentTime)
    {
        // Iterates a copy because removing from a dictionary while enumerating it throws; entries
        // aged at least _throttleTime would no longer throttle anyway.
        List<KeyValuePair<string, DateTime>> lastDisplayTimesList = LastDisplayTimes.ToList();
        for (int i = 0; i < lastDisplayTimesList.Count; ++i)
        {
            if ((currentTime - lastDisplayTimesList[i].Value).TotalSeconds >= _throttleTime)
            {
                LastDisplayTimes.Remove(lastDisplayTimesList[i].Key);
            }
        }
    }
}
