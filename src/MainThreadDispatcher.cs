/*
 * Singleton that owns a Dispatcher bound to whichever thread calls Init, lets any code hand
 * actions to it through static methods, and drives it from Update each frame. The dispatcher
 * exists only between Init and DoDestroy.
 */
using UnityEngine;
using System;
using System.Threading;

public class MainThreadDispatcher : ManagerSingleton<MainThreadDispatcher>
{
    #region Dispatcher

    private Dispatcher _dispatcher = null;

    public MainThreadDispatcher() { }

    protected internal MainThreadDispatcher(UIntPtr dummy) : base(dummy) { }

    public Thread MainThread
    {
        // Throws NullReferenceException if read before Init or after DoDestroy, when _dispatcher
        // is null.
        get { return _dispatcher.Thread; }
    }

    protected override void Init()
    {
        _dispatcher = new Dispatcher(Thread.CurrentThread);
    }

    protected override void DoDestroy()
    {
        _dispatcher = null;
    }

    public static void BeginInvoke(Action action)
    {
        // If the singleton is missing or its dispatcher is gone, the action is dropped without
        // running or reporting.
        if (ManagerSingleton<MainThreadDispatcher>.IsValid() && ManagerSingleton<MainThreadDispatcher>.Instance._dispatcher != null)
        {
            ManagerSingleton<MainThreadDispatcher>.Instance._dispatcher.BeginInvoke(action);
        }
    }

    public static void Invoke(Action action)
    {
        if (ManagerSingleton<MainThreadDispatcher>.IsValid() && ManagerSingleton<MainThreadDispatcher>.Instance._dispatcher != null)
        {
            ManagerSingleton<MainThreadDispatcher>.Instance._dispatcher.Invoke(action);
        }
    }

    public void Update()
    {
        if (ManagerSingleton<MainThreadDispatcher>.IsValid())
        {
            ManagerSingleton<MainThreadDispatcher>.Instance._dispatcher.Update();
        }
    }
    #endregion
}
