/*
 * Provides a persistent debug menu drawn with immediate-mode GUI. It keeps a stack of pages, and
 * the top page fills a scroll view under Back and Close buttons. Init builds the layout and pushes
 * the root page; other code adds subpages to that root, and clicking a subpage's button pushes it
 * through IPageStack. Showing and hiding switch the component's enabled flag, which also decides
 * whether OnGUI runs. Each push or pop unfocuses the page leaving the top and focuses the page
 * arriving, and Pop and OnBack never remove the root page.
 */
using GameFramework.debug.control;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework.debug
{

public class DebugMenu : ManagerSingleton<DebugMenu>, IPageStack
{
    private const int kDefaultFontSize = 15;
    private const float kDpiToFontSizeFactor = 0.12f;

    public event Action OnHidden = () => {};

    private Page _rootPage;
    private UI.Container _root;
    private UI.Panel _background;
    private UI.ScrollView _pageHolder;

    private UI.Button _backButton;
    private UI.Button _closeButton;

    private bool _firstUpdate = false;

    private Stack<Page> _pages = new Stack<Page>();

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);

        _rootPage = new Page("Debug Menu");
        // The stack is set before any subpages are added, so each added page inherits it.
        _rootPage.Stack = this;
        _background = new UI.Panel(0, 0, Screen.width, Screen.height, _rootPage.Title);
        _backButton = new UI.Button(10, 25, 100, 40, "Back", b => OnBack());
        _closeButton = new UI.Button(120, 25, 100, 40, "Close", b => Hide());
        _pageHolder = new UI.ScrollView(10, 75, Screen.width - 20, Screen.height - 85);
        _root = new UI.Container(0, 0);
        _root.Add(_background, _backButton, _closeButton, _pageHolder);
        Push(_rootPage);

        // The menu starts hidden; OnGUI runs only while it is shown.
        enabled = false;
    }

    /// <summary>
    /// These forward to the top page and rely on Init having pushed one, because TopPage is null
    /// before that.
    /// </summary>
    public void OnUp()
    {
        TopPage.OnUp();
    }

    public void OnDown()
    {
        TopPage.OnDown();
    }

    public void OnEnter()
    {
        TopPage.OnEnter();
    }

    /// <summary>
    /// Goes back one page; on the root page it closes the menu.
    /// </summary>
    public void OnBack()
    {
        if (_pages.Count > 1)
        {
            Pop();
        }
        else
        {
            Hide();
        }
    }

    public void Add(Page page)
    {
        _rootPage.Add(page);
    }

    public void Remove(Page page)
    {
        _rootPage.Remove(page);
    }

    public void OnGUI()
    {
        if (!_firstUpdate)
        {
            // The font follows the screen's density; a screen that reports none keeps the default.
            _firstUpdate = true;
            // For example, a 160 dpi screen gives (int)(160 * 0.12) = 19.
            int fontSize = Screen.dpi > 0f ? (int)(Screen.dpi * kDpiToFontSizeFactor) : kDefaultFontSize;
            GUI.skin.label.fontSize = fontSize;
            GUI.skin.button.fontSize = fontSize;
            GUI.skin.box.fontSize = fontSize;
        }
        // The title and content come from the current top page on every GUI pass, so a push or pop
        // shows on the next draw.
        _background.Title = TopPage.Title;
        _pageHolder.Control = TopPage;
        _root.Layout();
        _root.Render();
    }

    public void Show()
    {
        enabled = true;
    }

    public void Hide()
    {
        enabled = false;
        // This is raised on every call, even when the menu was already hidden.
        OnHidden();
    }

    public bool IsVisible()
    {
        return enabled;
    }

    /// <summary>
    /// Replaces the top page without growing the stack; on an empty stack it acts as a plain push.
    /// </summary>
    public void SetTop(Page page)
    {
        if (_pages.Count > 0)
        {
            _pages.Pop().OnUnfocus();
        }
        Push(page);
    }

    public void Push(Page page)
    {
        // When the stack is empty, the new page is focused without anything being unfocused.
        if (TopPage != null)
        {
            TopPage.OnUnfocus();
        }
        _pages.Push(page);
        page.OnFocus();
    }

    /// <summary>
    /// The root page is never popped.
    /// </summary>
    public void Pop()
    {
        if (_pages.Count > 1)
        {
            _pages.Pop().OnUnfocus();
            TopPage.OnFocus();
        }
    }

    private Page TopPage
    {
        // Null only while the stack is empty.
        get { return _pages.Count > 0 ? _pages.Peek() : null; }
    }

}

} // namespace
