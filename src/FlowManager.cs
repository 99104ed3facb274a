using System;
using System.Collections.Generic;
using GameFramework.debug;
using GameFramework.debug.control;
using Stateless;
using UnityEngine;
using StateMachine = Stateless.StateMachine<FlowState, FlowTrigger>;

public class FlowManager : ManagerSingleton<FlowManager>, IUnitySerializable
{
    /// <summary>
    /// Set while a trigger is being processed, so that triggers fired during that time are queued
    /// rather than fired recursively.
    /// </summary>
    private bool _processingTrigger;
    /// <summary>
    /// Holds triggers that arrive during processing; they are drained in first-in, first-out order
    /// after the current trigger.
    /// </summary>
    private Queue<FlowTrigger> _nestedTriggers = new Queue<FlowTrigger>();

    private StateMachine _stateMachine;
    private Dispatcher _dispatcher;

    [DebugMenuInspect("", "")]
    private string _debugState = FlowState.NotStarted.Name;

    public event Action<StateMachine.Transition> OnTransitioned = (t) => { };

    public FlowManager() { }

    protected internal FlowManager(UIntPtr dummy) : base(dummy) { }
    
    public FlowState State
    {
        get { return _stateMachine.State; }
    }

    protected override void Init()
    {
        _dispatcher = new Dispatcher(System.Threading.Thread.CurrentThread);
        // Every state's configuration and both callbacks are set here, before Start fires
        // AppStart.
        _stateMachine = new StateMachine(FlowState.NotStarted);
        foreach (FlowState state in FlowState.All)
        {
            state.Setup(_stateMachine.Configure(state));
        }
        _stateMachine.OnUnhandledTrigger(OnUnhandledTrigger);
        _stateMachine.OnTransitioned(DoTransition);

        DebugTools.OnAssert += OnAssert;
    }

    protected override void DoDestroy()
    {
        DebugTools.OnAssert -= OnAssert;

        _dispatcher = null;
        _stateMachine = null;
    }

    private void OnAssert(string message)
    {
    }

    private void Start()
    {
        // Start fires AppStart, which goes through the dispatcher like any other trigger.
        DebugMenu.Instance.Add(new ObjectPage("Flow Manager", this));

        FlowTrigger.AppStart.Fire();
    }

    private void Update()
    {
        // Work queued by Fire runs only when this Update pumps the dispatcher.
        _dispatcher.Update();
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            FlowTrigger.AppSuspend.Fire();
        }
        else
        {
            FlowTrigger.AppResume.Fire();
        }
    }

    public void Fire(FlowTrigger trigger)
    {
        // The trigger is handed to the dispatcher rather than fired at once, so the caller returns
        // before any state changes.
        _dispatcher.BeginInvoke(() =>
        {
            if (_processingTrigger)
            {
                _nestedTriggers.Enqueue(trigger);
            }
            else
            {
                _processingTrigger = true;
                DoFire(trigger);
                // Triggers fired from transition or entry callbacks are queued during the current
                // trigger and run here in order until none remain.
                while (_nestedTriggers.Count > 0)
                {
                    DoFire(_nestedTriggers.Dequeue());
                }
                _processingTrigger = false;
            }
        });
    }

    private void DoFire(FlowTrigger trigger)
    {
        _stateMachine.Fire(trigger);
    }

    private void OnUnhandledTrigger(FlowState state, FlowTrigger trigger)
    {
    }

    private void DoTransition(StateMachine.Transition transition)
    {
        // Transition listeners are notified before the destination state's entry callbacks run,
        // and the debug name is updated last.
        OnTransitioned(transition);
        transition.Destination.InvokeEntered();
        _debugState = transition.Destination.Name;
    }

    #region Functions for DebugMenuInvoke
    [DebugMenuInvoke("ConnectionLost")]
    public void FireConnectionLost()
    {
        FlowTrigger.ConnectionLost.Fire();
    }
    
    [DebugMenuInvoke("PipboyDataError")]
    public void FirePipboyDataError()
    {
        FlowTrigger.PipboyDataError.Fire();
    }

    [DebugMenuInvoke("DemoModeSelected")]
    public void FireDemoModeSelected()
    {
        FlowTrigger.DemoModeSelected.Fire();
    }

    [DebugMenuInvoke("Crash!")]
    public void Crash()
    {
        // Calling a method on a null reference throws NullReferenceException.
        object o = null;
        o.GetType();
    }
    #endregion 
}
