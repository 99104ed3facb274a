/*
 * Base for a menu component that a MenuManager instantiates, attaches under itself with Init,
 * opens with a context object and later closes and disposes. Subclasses override the virtual
 * hooks. The defaults allow transitions, expose no context data and leave the back button
 * unhandled.
 */
using UnityEngine;
using System;

public class MenuBase : MonoBehaviour, IDisposable
{
    [SerializeField]
    protected string         _name;

    protected MenuManager   _manager;

    public    MenuBase       Parent
    {
        get;
        set;
    }
    protected object         Context
    {
       get;
       private set;
    }

    public virtual bool      IsTransitionAllowed
    {
        get { return true; }
    }
 
    public virtual void Init(MenuManager manager)
    {
        transform.parent = manager.transform;
        _manager = manager;
    }
    public virtual void Open(object context)
    {
        Context = context;
    }
    /// <summary>
    /// Relies on _manager, which Init sets and Dispose clears, so it must run after Init and before
    /// Dispose.
    /// </summary>
    public virtual void Close()
    {
        Context = null;
        // A sub-menu is taken off the manager's sub-menu list, even one opened with no menu as its
        // Parent; the manager ignores a menu that is not on it.
        _manager.RemoveSubMenu(this);
    }
    public virtual object GetContextData()
    {
        return null;
    }

    // IDisposable
    public     string       MenuName
    {
        get { return _name; }
    }
    public     bool         Disposed
    {
        get { return _disposed; }
    }
    public void             Dispose()
    {
        if (_disposed)
        {
            return;
        }

        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Also reached from the finalizer with disposing false, and it only clears fields.
    /// </summary>
    protected virtual void  Dispose(bool disposing)
    {
        _disposed = true;
        _manager = null;
    }
    private     bool        _disposed;

    public MenuBase()
    {
    }

    protected internal MenuBase(System.UIntPtr dummy) : base(dummy)
    {
    }

    /// <summary>
    /// Reports false to the callback, meaning the back press was not handled here.
    /// </summary>
    public virtual void HandleBackButton(Action<bool> backButtonHandledCallback)
    {
        if ( backButtonHandledCallback != null )
        {
            backButtonHandledCallback( false );
        }
    }

    ~MenuBase()
    {
        Dispose(false);
    }
}
