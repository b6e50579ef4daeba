// Part of the Android stand-in: the UI thread's message queue (Android's Looper/Handler) as a
// SynchronizationContext. It counts outstanding async-void operations so the device can wait until the
// app has settled after each command.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.StandIn
{
    public sealed class UiThreadContext : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback cb, object state)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<(DateTime due, Action action)> delayed = new List<(DateTime, Action)>();
        int outstanding;
        long lastActivity = Stopwatch.GetTimestamp();
        // Work the app starts without awaiting it (a Task, not async void) is invisible here; its
        // continuation usually comes back within this time, so an empty queue must stay empty this long.
        const int GraceMs = 150;

        /// <summary>Exceptions thrown by queued work (the app would crash on Android); the device prints them.</summary>
        public List<Exception> Errors { get; } = new List<Exception>();
        public int Outstanding { get { lock (gate) return outstanding; } }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate) { queue.Enqueue((d, state)); Touch(); Monitor.PulseAll(gate); }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Current == this) d(state);
            else { using (var done = new ManualResetEventSlim()) { Post(s => { try { d(s); } finally { done.Set(); } }, state); done.Wait(); } }
        }

        public override void OperationStarted() { lock (gate) { outstanding++; Touch(); } }
        public override void OperationCompleted() { lock (gate) { outstanding--; Touch(); Monitor.PulseAll(gate); } }
        public override SynchronizationContext CreateCopy() => this;

        public void PostDelayed(Action action, long delayMillis)
        {
            lock (gate) { delayed.Add((DateTime.UtcNow.AddMilliseconds(delayMillis), action)); Monitor.PulseAll(gate); }
        }

        void Touch() { lastActivity = Stopwatch.GetTimestamp(); }

        /// <summary>Runs <paramref name="action"/> with this context current on the calling thread.</summary>
        public void RunHere(Action action)
        {
            var old = Current;
            SetSynchronizationContext(this);
            try { action(); }
            catch (Exception e) { lock (gate) Errors.Add(e is System.Reflection.TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
            finally { SetSynchronizationContext(old); }
        }

        /// <summary>
        /// Runs queued work until the queue is empty and no async-void operation is outstanding. Work that
        /// waits on nothing the device can see (an open dialog, a request that never completes) stops the wait
        /// after <paramref name="quietMs"/> without activity; the whole wait is capped at <paramref name="capMs"/>.
        /// </summary>
        public void Pump(int quietMs, int capMs, Func<bool> waitingForUser)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < capMs)
            {
                (SendOrPostCallback cb, object state) item = default;
                bool have = false;
                lock (gate)
                {
                    var now = DateTime.UtcNow;
                    for (int i = 0; i < delayed.Count; i++)
                        if (delayed[i].due <= now) { var a = delayed[i].action; delayed.RemoveAt(i--); queue.Enqueue((_ => a(), null)); }
                    if (queue.Count > 0) { item = queue.Dequeue(); have = true; }
                    else
                    {
                        var quiet = (Stopwatch.GetTimestamp() - lastActivity) * 1000 / Stopwatch.Frequency;
                        if (outstanding <= 0 && delayed.Count == 0 && quiet >= GraceMs) return;
                        int limit = waitingForUser() ? Math.Min(quietMs, 1500) : quietMs;
                        if (outstanding > 0 && delayed.Count == 0 && quiet >= limit) return;
                        Monitor.Wait(gate, 20);
                    }
                }
                if (have) { RunHere(() => item.cb(item.state)); lock (gate) Touch(); }
            }
        }
    }
}
