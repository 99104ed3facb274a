/*
 * Each frame, while the network channel is online and any touch or key is active, sends a
 * clear-idle request, throttled to at most one per configured number of seconds.
 */
using UnityEngine;

public class PipboyIdleManager : MonoBehaviour
{
    [SerializeField]
    protected int _minimumSecondsDelayBetweenUpdates;

    float _lastUpdateTime;

    void Update()
    {
        if (!NetworkManager.Instance.CurrentNetworkChannel.IsOffline)
        {
            if (Input.touchCount > 0 || Input.anyKey)
            {
                if ((Time.realtimeSinceStartup - _lastUpdateTime) > _minimumSecondsDelayBetweenUpdates)
                {
                    PipboyMenuBase.SendClearIdleRequest();
                    _lastUpdateTime = Time.realtimeSinceStartup;
                }
            }
        }
    }
}
