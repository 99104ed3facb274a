/*
 * Shows a connection-status popup in the intro menu movie, driven by a context that each subclass
 * builds in Open. Open stores the context, decides whether menu transitions may run and plays the
 * matching audio cue. OnFlashReady turns the context's button labels into a Scaleform array, sends
 * it with the state to the movie and makes the popup visible. The selection and animation-finished
 * handlers allow transitions again and forward to the context's callbacks. All of these read the
 * context without a null check, so Open must run first.
 */
using UnityEngine;
using System;

public class ConnectionPopupMenu : CompanionFlashMenu<IntroMenuMovie>
{
    #region Inner Types

    /// <summary>
    /// The state that subclasses pass in; it chooses the audio cue in Open and is sent to the movie
    /// in OnFlashReady.
    /// </summary>
    public enum eConnectionPopupState
    {
        Success,
        Failed,
        Busy,
        Connecting,
        Discovering
    }

    public class ConnectionPopupMenuContext
    {
        public ConnectionPopupMenuContext(eConnectionPopupState state, String[] buttons, Action<int> selectionCallback, Action animCallback)
        {
            State = state;
            Buttons = buttons;
            PopupSelectionCallback = selectionCallback;
            PopupAnimCallback = animCallback;
        }

        protected internal ConnectionPopupMenuContext(UIntPtr dummy) { }

        public eConnectionPopupState State { get; private set; }

        public String[] Buttons { get; private set; }

        public Action<int> PopupSelectionCallback { get; private set; }

        public Action PopupAnimCallback { get; private set; }
    }

    #endregion
    // Scaleform copy
    // -- ENTRY VALUES
    private const string    SCALEFORM_ENTRY_ID_KEY      = "id";
    private const string    SCALEFORM_ENTRY_LABEL_KEY   = "label";

    /// <summary>
    /// This flag holds menu transitions back while a Success popup is showing; Open sets it, and
    /// the two popup handlers reset it to true.
    /// </summary>
    private bool _isTransitionAllowed           = false;
    private ConnectionPopupMenuContext _currentContext;

    public ConnectionPopupMenu() { }

    protected internal ConnectionPopupMenu(UIntPtr dummy) : base(dummy) { }

    //--------------------------------------------------------------------------
    // IBasicUI interface
    //--------------------------------------------------------------------------
    public override bool IsTransitionAllowed 
    { 
        get
        {
            return _isTransitionAllowed;
        }
    }
 
    public override void Open(object context)
    {
        // The context is stored before base.Open, so any callback that base.Open triggers already
        // sees it. A context of another type throws here, and a null context throws at the State
        // read below.
        _currentContext = (ConnectionPopupMenuContext)context;
        base.Open(context);

        // Success gives false, so transitions wait for a popup selection or the end of the
        // animation; Busy, for example, gives true at once.
        _isTransitionAllowed = (_currentContext.State != eConnectionPopupState.Success);

        // Failed and Busy share the failure sound, while Connecting and Discovering play nothing.
        switch(_currentContext.State)
        {
        case eConnectionPopupState.Failed :
        case eConnectionPopupState.Busy :
            ManagerSingleton<AudioManager>.Instance.AudioEvents.ConnectionFailed.PlayOneShot();
            break;

        case eConnectionPopupState.Success :
            ManagerSingleton<AudioManager>.Instance.AudioEvents.ConnectionSuccessful.PlayOneShot();
            break;

        case eConnectionPopupState.Connecting :
        case eConnectionPopupState.Discovering :
            break;
        }
    }

    protected override void OnFlashReady()
    {
        base.OnFlashReady();

        // Init buttons
        using (Scaleform.Value buttonArray = _movie.CreateArray("ConnectionPopupMenu::ButtonArray"))
        {
            // When Buttons is null, as it is for Connecting and Success, an empty array is still
            // sent, so the popup shows with no buttons.
            if (_currentContext.Buttons != null)
            {
                for (int i = 0; i < _currentContext.Buttons.Length; i++)
                {
                    using (Scaleform.Value buttonEntry = _movie.CreateObject("Object", "ConnectionPopupMenu::Button", new object[0]))
                    {
                        // The id is the button's position in Buttons. A one-label array gives a
                        // single entry with id 0.
                        buttonEntry.SetMember(SCALEFORM_ENTRY_ID_KEY, i);
                        buttonEntry.SetMember(SCALEFORM_ENTRY_LABEL_KEY, _currentContext.Buttons[i]);
                        buttonArray.PushBack(buttonEntry);
                    }
                }
            }

            // The data is set before the popup is made visible, so it shows with its state and
            // buttons already in place.
            _movie.SetConnectionPopupData(_currentContext.State, buttonArray);
            _movie.SetConnectionPopupVisibility(true);
        }
    }

    public override void Close()
    {
        // The popup is hidden in the movie before the base close runs.
        _movie.SetConnectionPopupVisibility(false);
        base.Close();
    }

    public void OnPopupItemSelected(int index)
    {
        // Any selection allows transitions again, even when no callback is set.
        _isTransitionAllowed = true;

        if (_currentContext.PopupSelectionCallback != null)
        {
            _currentContext.PopupSelectionCallback(index);
        }
    }

    public void OnPopupAnimFinished()
    {
        // Allows transitions again, which is how a Success popup with no buttons releases them.
        _isTransitionAllowed = true;

        if (_currentContext.PopupAnimCallback != null)
        {
            _currentContext.PopupAnimCallback();
        }
    }
}
