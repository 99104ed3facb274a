/*
 * Shows average frames per second on a debug menu page, refreshed every _updateInterval seconds by
 * averaging the per-frame rates.
 */
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;

public class FPS : MonoBehaviour
{
    [SerializeField]
    protected float _updateInterval = 0.5f;

    float _accum;
    int _frames;
    float _timeleft;
    [DebugMenuInspect]
    string _fps;

    ObjectPage _debugPage;

    public FPS() { }

    protected internal FPS(System.UIntPtr dummy) : base(dummy) { }

    void Start()
    {
        this._timeleft = this._updateInterval;
    }

    void Update()
    {
        // Retried each frame until the DebugMenu singleton exists; the null page check makes sure
        // only one page is registered.
        if (_debugPage == null && ManagerSingleton<DebugMenu>.Instance != null)
        {
            _debugPage = new ObjectPage("FPS", this);
            ManagerSingleton<DebugMenu>.Instance.Add(_debugPage);
        }

        this._timeleft -= Time.deltaTime;
        // Sums instantaneous rates; e.g. a deltaTime of 0.02 at timeScale 1 adds 50, so 25 such
        // frames average 50.00.
        this._accum += Time.timeScale / Time.deltaTime;
        ++this._frames;

        // Interval ended - update the displayed text and start new interval
        if (this._timeleft <= 0.0f)
        {
            // display two fractional digits (f2 format)
            float fps = this._accum / this._frames;
            this._fps = string.Format("{0:F2}", fps);

            // Resetting all three starts a fresh window, so each reading covers only the latest
            // interval.
            this._timeleft = this._updateInterval;
            this._accum = 0.0f;
            this._frames = 0;
        }
    }
}
