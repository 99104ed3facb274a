// Stand-in for Unity's WP8 compatibility library (LegacySystem.dll): a thread started with a
// handler and a priority, handing on to .NET's threads.
namespace LegacySystem.Threading
{
    public enum ThreadPriority
    {
        Lowest,
        BelowNormal,
        Normal,
        AboveNormal,
        Highest
    }

    public class Thread
    {
        public delegate void DispatchedHandler();

        private readonly System.Threading.Thread _thread;

        public Thread(DispatchedHandler handler)
        {
            _thread = new System.Threading.Thread(() => handler()) { IsBackground = true };
        }

        public ThreadPriority Priority
        {
            get { return (ThreadPriority)_thread.Priority; }
            set { _thread.Priority = (System.Threading.ThreadPriority)value; }
        }

        public void Start()
        {
            _thread.Start();
        }
    }
}
