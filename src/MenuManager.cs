/*
 * Keeps one main menu and a list of sub-menus, each made by instantiating a linked template found
 * by name. Opening a different main menu tears down all sub-menus and the old main menu before the
 * new one is instantiated, initialised and opened. Sub-menus are added on top, with the current
 * main menu as their Parent. Awake registers the manager on a debug page, which can call
 * GoToStartMenu.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework.debug;
using GameFramework.debug.control;

public class MenuManager : MonoBehaviour
{
    [SerializeField]
    protected List<MenuBase>                _menus = new List<MenuBase>();


    public    MenuBase                      CurrentMenu
    {
        get;
        private set;
    }

    private     List<MenuBase>              _currentSubMenus = new List<MenuBase>();

    public MenuManager() { }

    protected internal MenuManager(System.UIntPtr dummy) : base(dummy) { }

    protected virtual void                  DoAwake()
    {
        
    }
    /// <summary>
    /// DoAwake runs after the debug page is registered.
    /// </summary>
    protected virtual void                  Awake()
    {
        ManagerSingleton<DebugMenu>.Instance.Add(new ObjectPage("Menu Manager", this));

        DoAwake();
    }

    protected MenuBase                      OpenMenu(string menuName, object data = null,bool openAsSubmenu = false)
    {
        // Linear search of the linked templates, where the first one with a matching MenuName
        // wins.
        MenuBase menuModel = FindMenu(menuName);
        if (menuModel == null)
        {
            Debug.LogError("Menu <" + menuName + "> was not found. Did you link it ?");
            return null;
        }

        if (!openAsSubmenu)
        {
            // Asking again for the current menu's name reuses it: nothing is reopened and data is
            // ignored.
            if (CurrentMenu == null || CurrentMenu.MenuName != menuName)
            {
                ClearSubMenus();
                if (CurrentMenu != null)
                {
                    CurrentMenu.Close();
                    CurrentMenu.Dispose();
                    Destroy(CurrentMenu.gameObject);
                }
                CurrentMenu = Instantiate(menuModel);
                // Init must come before Open and Close, since it gives the menu the manager that
                // Close calls.
                CurrentMenu.Init(this);
                CurrentMenu.Open(data);
            }
            return CurrentMenu;
        }
        else
        {
            MenuBase instance = Instantiate(menuModel);
            instance.Init(this);
            instance.Parent = CurrentMenu;
            instance.Open(data);
            instance.name = "SubMenu:" + instance.name;
            _currentSubMenus.Add(instance);

            return instance;
        }
    }

    public void RemoveSubMenu(MenuBase menuBase)
    {
        if (_currentSubMenus.Contains(menuBase))
        {
            _currentSubMenus.Remove(menuBase);
        }
    }

    /// <summary>
    /// Tears down the newest sub-menu first. Each is taken off the list before Close, so its
    /// RemoveSubMenu call finds nothing to remove.
    /// </summary>
    private void ClearSubMenus()
    {
        while (_currentSubMenus.Count > 0)
        {
            MenuBase instance = _currentSubMenus[_currentSubMenus.Count - 1];
            _currentSubMenus.RemoveAt(_currentSubMenus.Count - 1);
            instance.Close();
            instance.Dispose();
            Destroy(instance.gameObject);
        }
    }

    private MenuBase FindMenu(string menuName)
    {
        for (int i = 0; i < _menus.Count; i++)
        {
            if (_menus[i].MenuName == menuName)
            {
                return _menus[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a new list each time, in opening order. CurrentSubMenus is likewise an array copy.
    /// </summary>
    public List<string> CurrentSubMenusName
    {
        get
        {
            List<string> menuName = new List<string>(_currentSubMenus.Count);
            for (int i = 0; i < _currentSubMenus.Count; i++)
            {
                menuName.Add(_currentSubMenus[i].MenuName);
            }
            return menuName;
        }
    }
    public MenuBase[] CurrentSubMenus
    {
        get { return _currentSubMenus.ToArray(); }
    }

    [DebugMenuInvoke("Go To Start Menu")]
    public void GoToStartMenu()
    {
        OpenMenu("Start");
    }
}
