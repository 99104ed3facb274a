// Stand-in for the phone host's UI framework (System.Windows of Windows Phone 8, not rebuilt):
// elements with the layout values they are given, the application's content size and a Dispatcher
// that runs work on a UI thread of its own.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Collapsed = 1
    }

    public enum HorizontalAlignment
    {
        Left = 0
    }

    public enum VerticalAlignment
    {
        Top = 0
    }

    public class DependencyObject
    {
        private static readonly Dispatcher _uiDispatcher = new Dispatcher();

        /// <summary>
        /// Every element belongs to the one UI thread.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return _uiDispatcher; }
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public class Application
    {
        private static readonly Application _current = new Application();

        private readonly SilverlightHost _host = new SilverlightHost();

        public static Application Current
        {
            get { return _current; }
        }

        public SilverlightHost Host
        {
            get { return _host; }
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        private readonly Content _content = new Content();

        public Content Content
        {
            get { return _content; }
        }
    }

    /// <summary>
    /// The page's size in device-independent pixels; the host sets it (a phone in portrait is 480
    /// by 800 unless told otherwise).
    /// </summary>
    public class Content
    {
        public double ActualWidth { get; set; } = 480;

        public double ActualHeight { get; set; } = 800;
    }
}

namespace System.Windows.Controls
{
    public class DrawingSurfaceBackgroundGrid : FrameworkElement
    {
        private readonly List<UIElement> _children = new List<UIElement>();

        public List<UIElement> Children
        {
            get { return _children; }
        }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// Runs queued work in order on a background thread of its own.
    /// </summary>
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        public Dispatcher()
        {
            new Thread(Run) { IsBackground = true, Name = "UI" }.Start();
        }

        public void BeginInvoke(Action work)
        {
            _work.Add(work);
        }

        private void Run()
        {
            foreach (Action work in _work.GetConsumingEnumerable())
            {
                work();
            }
        }
    }
}
