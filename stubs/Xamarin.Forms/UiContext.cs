// Stand-in for Xamarin.Forms: the phone's UI thread. The host and the tests run the app on it, and wait
// until the app is idle (nothing queued and no async handler still running, or an alert waits for an answer)
// before they read the screen.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Xamarin.Forms
{
    public sealed class UiSynchronizationContext : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
        int running;

        UiSynchronizationContext()
        {
        }

        public static UiSynchronizationContext Start()
        {
            var context = new UiSynchronizationContext();
            var thread = new Thread(context.Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
            Xamarin.Essentials.MainThread.Context = context;
            return context;
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                KeyValuePair<SendOrPostCallback, object> work;
                lock (gate)
                {
                    while (queue.Count == 0)
                        Monitor.Wait(gate);
                    work = queue.Peek();
                }
                try
                {
                    work.Key(work.Value);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
                lock (gate)
                {
                    queue.Dequeue();
                    Monitor.PulseAll(gate);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                Monitor.PulseAll(gate);
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref running);

        public override void OperationCompleted()
        {
            lock (gate)
            {
                running--;
                Monitor.PulseAll(gate);
            }
        }

        bool Idle => queue.Count == 0 && (running == 0 || Alert.Open.Count > 0);

        // Waits until the app is idle; false when it is still busy after the timeout.
        public bool WaitIdle(int timeoutMs = 60000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (gate)
            {
                while (!Idle)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(gate, left < TimeSpan.FromMilliseconds(100) ? left : TimeSpan.FromMilliseconds(100));
                }
                return true;
            }
        }

        // Runs the action on the UI thread, then waits until the app is idle.
        public void Run(Action action)
        {
            Exception error = null;
            Post(_ =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            }, null);
            WaitIdle();
            if (error != null)
                throw error;
        }
    }
}
