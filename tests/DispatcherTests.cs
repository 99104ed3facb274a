/*
 * Checks that Dispatcher runs queued work only on the thread it was built with, inside Update.
 * Work queued from other threads runs when Update is called. Invoke from another thread blocks
 * until Update runs the action or the action throws. Calls made on the owner thread itself run at
 * once.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

public class DispatcherTests
{
    /// <summary>
    /// Background threads cannot keep the test process alive if a dispatcher call never returns.
    /// </summary>
    static Thread Start(ThreadStart work)
    {
        Thread thread = new Thread(work) { IsBackground = true };
        thread.Start();
        return thread;
    }

    [Fact]
    public void UpdateRunsWorkQueuedFromAnotherThreadOnItsOwnThread()
    {
        Dispatcher dispatcher = new Dispatcher(Thread.CurrentThread);
        Thread ranOn = null;
        Assert.True(Start(() => dispatcher.BeginInvoke(() => ranOn = Thread.CurrentThread)).Join(5000));
        // BeginInvoke from another thread only queues the action; nothing runs until Update.
        Assert.Null(ranOn);

        dispatcher.Update();

        Assert.Same(Thread.CurrentThread, ranOn);
    }

    [Fact]
    public void InvokeFromAnotherThreadWaitsUntilUpdateRunsIt()
    {
        Dispatcher dispatcher = new Dispatcher(Thread.CurrentThread);
        Thread ranOn = null;
        Thread caller = Start(() => dispatcher.Invoke(() => ranOn = Thread.CurrentThread));
        // The caller is still blocked in Invoke 200 ms later, because no Update has run.
        Assert.False(caller.Join(200));

        // Runs up to 500 Updates about 10 ms apart, stopping as soon as the blocked caller
        // returns.
        for (int i = 0; i < 500 && caller.IsAlive; i++)
        {
            dispatcher.Update();
            caller.Join(10);
        }

        Assert.False(caller.IsAlive);
        Assert.Same(Thread.CurrentThread, ranOn);
    }

    [Fact]
    public void InvokeReturnsWhenItsActionThrows()
    {
        Dispatcher dispatcher = new Dispatcher(Thread.CurrentThread);
        Thread caller = Start(() => dispatcher.Invoke(() => throw new System.InvalidOperationException()));
        System.Exception thrown = null;
        for (int i = 0; i < 500 && thrown == null; i++)
        {
            caller.Join(10);
            // The action's exception comes out of Update on the owner thread, and the caller in
            // Invoke is still released.
            thrown = Record.Exception(() => dispatcher.Update());
        }

        Assert.IsType<System.InvalidOperationException>(thrown);
        Assert.True(caller.Join(5000));
    }

    [Fact]
    public void UpdateAlsoRunsWorkQueuedWhileItDrains()
    {
        Dispatcher dispatcher = new Dispatcher(Thread.CurrentThread);
        List<string> log = new List<string>();
        // The first action, while running inside Update, queues the second action from yet another
        // thread and waits for that thread. The single Update then runs both, in queue order.
        Start(() => dispatcher.BeginInvoke(() =>
        {
            Start(() => dispatcher.BeginInvoke(() => log.Add("second"))).Join();
            log.Add("first");
        })).Join();

        dispatcher.Update();

        Assert.Equal(new[] { "first", "second" }, log);
    }

    [Fact]
    public void CallsOnItsOwnThreadRunAtOnce()
    {
        List<string> log = new List<string>();
        Thread owner = Start(() =>
        {
            // On its owner thread, BeginInvoke and Invoke both run inline, so "begin" is logged
            // before Invoke and "returned" comes last.
            Dispatcher dispatcher = new Dispatcher(Thread.CurrentThread);
            dispatcher.BeginInvoke(() => log.Add("begin"));
            dispatcher.Invoke(() => log.Add("invoke"));
            log.Add("returned");
        });

        Assert.True(owner.Join(5000));
        Assert.Equal(new[] { "begin", "invoke", "returned" }, log);
    }
}
