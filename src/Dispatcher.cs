/*
 * Lets any thread hand actions to one chosen thread. Calls made on that thread run at once, while
 * others are queued under a lock and run when Update drains the queue. Invoke also blocks its
 * caller until the queued action has finished.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public class Dispatcher
{
    class Job
    {
        private Action          _action;
        private ManualResetEvent _signal;

        public Job(Action action)
        {
            _action = action;
            _signal = new ManualResetEvent(false);
        }

        public void Do()
        {
            // The caller waiting in Invoke is released even when the action throws.
            try
            {
                _action();
            }
            finally
            {
                _signal.Set();
            }
        }
        public void Wait()
        {
            _signal.WaitOne();
        }
    }


    private     Thread      _thread;

    private     Queue<Job>  _jobs = new Queue<Job>();


    public Dispatcher(Thread thread)
    {
        _thread = thread;
    }

    protected internal Dispatcher(UIntPtr dummy) { }

    public Thread           Thread
    {
        get { return _thread; }
    }

    private void            QueueJob(Job job)
    {
        lock (_jobs)
        {
            _jobs.Enqueue(job);
        }
    }
    private Job             DequeueJob()
    {
        lock (_jobs)
        {
            if (_jobs.Count == 0)
            {
                return null;
            }
            return _jobs.Dequeue();
        }
    }

    public void BeginInvoke(Action action)
    {
        if (Thread.CurrentThread == _thread)
        {
            action();
            return;
        }
       
        QueueJob(new Job(action));
    }
    /// <summary>
    /// Blocks until some call to Update runs this job, so it never returns if Update is not called.
    /// </summary>
    public void Invoke(Action action)
    {
        if (Thread.CurrentThread == _thread)
        {
            action();
            return;
        }

        Job job = new Job(action);
        QueueJob(job);
        job.Wait();
    }

    /// <summary>
    /// Each job runs outside the lock, so actions may queue more jobs, and those run in the same
    /// loop. An action that throws leaves the remaining jobs queued for the next call.
    /// </summary>
    public void Update()
    {
        Job job;
        while ((job = DequeueJob()) != null)
        {
            job.Do();
        }
    }
}
