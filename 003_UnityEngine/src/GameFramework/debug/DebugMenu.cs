using GameFramework.debug.control;
using System;
using UnityEngine;

namespace GameFramework.debug
{

public class DebugMenu : ManagerSingleton<DebugMenu>, IPageStack
{
    private const int kDefaultFontSize = 15;
    private const float kDpiToFontSizeFactor = 0.12f;

    /// <summary>
    /// Starts as an empty handler so raising the event never needs a null check.
    /// </summary>
    public event Action OnHidden = () => {};

    private Page _rootPage;
    private UI.Container _root;
    private UI.Panel _background;
    private UI.ScrollView _pageHolder;

    private UI.Button _backButton;
    private UI.Button _closeButton;

    private bool _firstUpdate = false;

    protected override void Init()
    {
        // Keeps the menu object alive across scene loads, so one instance serves every scene.
        DontDestroyOnLoad(gameObject);
    }

    public void OnUp()
    {
    }

    public void OnDown()
    {
    }

    public void OnEnter()
    {
    }

    public void OnBack()
    {
    }

    public void Add(Page page)
    {
    }

    public void Remove(Page page)
    {
    }

    public void OnGUI()
    {
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    public bool IsVisible()
    {
        return false;
    }

    public void SetTop(Page page)
    {
    }

    public void Push(Page page)
    {
    }

    public void Pop()
    {
    }

    private Page TopPage
    {
        get { return null; }
    }

}

} // namespace
