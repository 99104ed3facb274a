/*
 * Opens and closes menus as the flow state machine changes state. FlowManager transitions reach
 * OnTransitioned, which first destroys the menus registered for the state being left. It then
 * opens every transition whose predicate passes for the new state. While the current menu
 * disallows transitions, matching ones wait in a queue that Update drains once the menu allows
 * them. Update also routes Escape to the current menu, firing the flow BackButton trigger when
 * nothing consumes it.
 */
using System;
using System.Collections.Generic;
using Stateless;
using UnityEngine;

public class PipboyMenuManager : MenuManager
{
    /// <summary>
    /// Holds menus opened with DestroyUponLeavingState, keyed by the state they were opened in. On
    /// leaving a state, its list is emptied but stays in the dictionary.
    /// </summary>
    private Dictionary<FlowState, List<MenuBase>> _menusToDestroyUponLeavingState = new Dictionary<FlowState, List<MenuBase>>();

    /// <summary>
    /// Holds transitions deferred because the current menu disallowed them; they run in the order
    /// they were queued.
    /// </summary>
    private Queue<eMenuTransition> _queuedTransitions = new Queue<eMenuTransition>();

    protected override void DoAwake()
    {
        base.DoAwake();
        ManagerSingleton<FlowManager>.Instance.OnTransitioned += OnTransitioned;
    }

    /// <summary>
    /// Escape goes to the current menu first. BackButton fires only if the menu reports the press
    /// unconsumed, or if there is no menu.
    /// </summary>
    protected void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (CurrentMenu != null)
            {
                CurrentMenu.HandleBackButton(delegate(bool backButtonConsumed)
                {
                    if (!backButtonConsumed)
                    {
                        FlowTrigger.BackButton.Fire();
                    }
                });
            }
            else
            {
                FlowTrigger.BackButton.Fire();
            }
        }
        if (_queuedTransitions.Count > 0)
        {
            AttemptQueuedTransitions();
        }
    }

    protected void OnDestroy()
    {
        if (ManagerSingleton<FlowManager>.IsValid())
        {
            ManagerSingleton<FlowManager>.Instance.OnTransitioned -= OnTransitioned;
        }
    }

    /// <summary>
    /// Self-transitions are skipped, so re-entering the same state neither destroys nor reopens its
    /// menus.
    /// </summary>
    private void OnTransitioned(StateMachine<FlowState, FlowTrigger>.Transition transition)
    {
        if (transition.Source != transition.Destination)
        {
            RequestMenuTransition(transition.Source, transition.Destination);
        }
    }

    private void RequestMenuTransition(FlowState sourceState, FlowState destinationState)
    {
        // Destruction runs first, so the old state's menus are closed before the new state's menus
        // open.
        DestroyMenusUponLeavingState(sourceState);
        CheckForMenuTransitions(destinationState);
    }

    private void CheckForMenuTransitions(FlowState state)
    {
        List<eMenuTransition> transitions;
        if (!eMenuTransition.TryGetByFlowState(state, out transitions))
        {
            return;
        }
        // A blocking menu drops any earlier queue, so only transitions for the newest state remain
        // pending.
        if (CurrentMenu != null && !CurrentMenu.IsTransitionAllowed)
        {
            _queuedTransitions.Clear();
        }
        for (int i = 0; i < transitions.Count; i++)
        {
            eMenuTransition transition = transitions[i];
            if (transition.Predicate(this))
            {
                // CurrentMenu is checked again for each matching transition, not once for the
                // whole loop.
                if (CurrentMenu == null || CurrentMenu.IsTransitionAllowed)
                {
                    ExecuteTransition(state, transition);
                    // Running any transition empties the queue, which holds only entries from an
                    // earlier blocked attempt.
                    _queuedTransitions.Clear();
                }
                else
                {
                    QueueTransition(transition);
                }
            }
        }
    }

    private void AttemptQueuedTransitions()
    {
        // Nothing runs while the menu still blocks. Once it allows transitions, the whole queue
        // runs in one pass.
        if (CurrentMenu != null && !CurrentMenu.IsTransitionAllowed)
        {
            return;
        }
        while (_queuedTransitions.Count > 0)
        {
            eMenuTransition transition = _queuedTransitions.Dequeue();
            // A queued transition's menu is registered under the state the transition belongs to.
            ExecuteTransition(transition.FlowState, transition);
        }
    }

    private void ExecuteTransition(FlowState state, eMenuTransition transition)
    {
        // Popup transitions open as submenus. A null state skips registration, so such a menu is
        // never destroyed by a state exit.
        bool openAsSubmenu = transition.TransitionType == eMenuTransitionType.Popup;
        MenuBase menu = OpenMenu(transition.MenuName, transition.ContextFactory(this), openAsSubmenu);
        if (state != null && transition.Persistence == eMenuPersistence.DestroyUponLeavingState)
        {
            AddMenuToDestroyUponLeavingState(menu, state);
        }
    }

    private void QueueTransition(eMenuTransition transition)
    {
        _queuedTransitions.Enqueue(transition);
    }

    private void AddMenuToDestroyUponLeavingState(MenuBase menu, FlowState state)
    {
        List<MenuBase> menus;
        if (!_menusToDestroyUponLeavingState.TryGetValue(state, out menus))
        {
            menus = new List<MenuBase>();
            _menusToDestroyUponLeavingState.Add(state, menus);
        }
        menus.Add(menu);
    }

    /// <summary>
    /// Each menu is closed, then disposed, then its GameObject is destroyed.
    /// </summary>
    private void DestroyMenusUponLeavingState(FlowState state)
    {
        List<MenuBase> menus;
        if (_menusToDestroyUponLeavingState.TryGetValue(state, out menus))
        {
            for (int i = 0; i < menus.Count; i++)
            {
                MenuBase menu = menus[i];
                menu.Close();
                menu.Dispose();
                UnityEngine.Object.Destroy(menu.gameObject);
            }
            menus.Clear();
        }
    }
}
