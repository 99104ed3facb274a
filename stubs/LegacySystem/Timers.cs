// Stand-in for Unity's WP8 compatibility library (LegacySystem.dll): a timer that raises Elapsed
// on a worker thread, handing on to .NET's timer.
using System;

namespace LegacySystem.Timers
{
    public class ElapsedEventArgs : EventArgs
    {
        public ElapsedEventArgs(DateTime signalTime)
        {
            SignalTime = signalTime;
        }

        public DateTime SignalTime { get; private set; }
    }

    public delegate void ElapsedEventHandler(object sender, ElapsedEventArgs e);

    public class Timer
    {
        private readonly System.Timers.Timer _timer;

        public Timer(double interval)
        {
            _timer = new System.Timers.Timer(interval);
            _timer.Elapsed += (s, e) =>
            {
                ElapsedEventHandler handler = Elapsed;
                if (handler != null)
                {
                    handler(this, new ElapsedEventArgs(e.SignalTime));
                }
            };
        }

        public event ElapsedEventHandler Elapsed;

        public bool Enabled
        {
            get { return _timer.Enabled; }
            set { _timer.Enabled = value; }
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }
    }
}
