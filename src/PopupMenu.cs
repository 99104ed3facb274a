/*
 * Shows a popup built from a PopupMenuContext passed in as the menu's context. When Flash is ready
 * it turns each button label into a Scaleform object and sends them with the title and
 * description. The selected index goes back to the context's callback, and Close hides the popup
 * before the base close.
 */
using System;
using UnityEngine;

public class PopupMenu : CompanionFlashMenu<IntroMenuMovie>
{
    private const string SCALEFORM_ENTRY_ID_KEY = "id";
    private const string SCALEFORM_ENTRY_LABEL_KEY = "label";

    public class PopupMenuContext
    {
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string[] Buttons { get; private set; }
        public Action<int> PopupCallback { get; private set; }

        public PopupMenuContext(string title, string description, string[] buttons, Action<int> callback)
        {
            Title = title;
            Description = description;
            Buttons = buttons;
            PopupCallback = callback;
        }
    }

    private PopupMenuContext _currentContext;

    protected override void OnFlashReady()
    {
        base.OnFlashReady();

        // The as-cast yields null for any other context type, so the Buttons loop below would then
        // throw.
        _currentContext = Context as PopupMenuContext;
        using ( var buttonArray = _movie.CreateArray("PopupMenu::ButtonArray") )
        {
            for ( int i = 0; i < _currentContext.Buttons.Length; i++ )
            {
                using ( var buttonObject = _movie.CreateObject("Object", "PopupMenu::Button") )
                {
                    // The id is the label's index in Buttons; for example, the third label gets id
                    // 2.
                    buttonObject.SetMember(SCALEFORM_ENTRY_ID_KEY, i);
                    buttonObject.SetMember(SCALEFORM_ENTRY_LABEL_KEY, _currentContext.Buttons[i] );

                    buttonArray.PushBack(buttonObject);
                }
            }

            _movie.SetPopupData(_currentContext.Title, _currentContext.Description, buttonArray);
            _movie.SetPopupVisibility(true);
        }
    }

	public override void Close()
	{
		_movie.SetPopupVisibility(false);
	    base.Close();
	}

    public void OnPopupItemSelected(int index)
    {
        _currentContext.PopupCallback.Invoke(index);
    }
}
