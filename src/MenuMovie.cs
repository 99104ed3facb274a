/*
 * Wraps a Scaleform movie for menus. A caller registers a MenuManager, and once the movie reports
 * its root clip through RegisterMovie, the wrapped clip is kept in RootMovieClip and
 * OnMovieRegistered fires. IsReady reports whether that clip is held, and Dispose releases it.
 * Input is accepted only while the base movie accepts it and the movie has focus. Update rebuilds
 * the render texture after a device reset.
 */
using System;
using Scaleform;


public class MenuMovie : Movie, IDisposable
{
    public MenuMovie(SFManager sfmgr, SFMovieCreationParams cp) : base(sfmgr, cp)
    {
        // The empty handler lets RegisterMovie raise the event even when nothing has subscribed.
        OnMovieRegistered += () => { };
    }

    protected internal MenuMovie(UIntPtr dummy) : base(dummy) { }

    // Events
    public event System.Action OnMovieRegistered;

    // Properties
    public Value RootMovieClip { get; private set; }

    // Registration
    public void RegisterMenuManager(MenuManager menuManager)
    {
        _menuManager = menuManager;

        OnMenuManagerRegistered();
    }

    protected virtual void OnMenuManagerRegistered()
    {
    }

    public void RegisterMovie(Value movieClip)
    {
        RootMovieClip = new Value(movieClip, "MenuMovie::RootMovieClip(" + MovieName + ")");

        OnMovieRegistered();
    }

    // State Reporting
    public bool IsReady()
    {
        return RootMovieClip != null;
    }

    public virtual void Dispose()
    {
        // Nulling the clip makes IsReady false again and turns a second Dispose into a no-op.
        if (RootMovieClip != null)
        {
            RootMovieClip.Dispose();
            RootMovieClip = null;
        }
    }

    public override bool AcceptMouseEvents()
    {
        return (base.AcceptMouseEvents() && IsFocused);
    }

    public override bool AcceptTouchEvents()
    {
        return (base.AcceptTouchEvents() && IsFocused);
    }
    
    public override bool AcceptCharEvents()
    {
        return (base.AcceptCharEvents() && IsFocused);
    }

    public override bool AcceptKeyEvents()
    {
        return (base.AcceptKeyEvents() && IsFocused);
    }

    public override void Update()
    {
        base.Update();

        // After a device reset the render texture is recreated and applied again.
        if (RenderToTexture && SFRTT.sf_wasDeviceReset())
        {
            RenderTextureRes.Create();
            ApplyRenderTexture(RenderTextureRes);
        }
    }

    // Privates Variables
    protected MenuManager   _menuManager;
}
