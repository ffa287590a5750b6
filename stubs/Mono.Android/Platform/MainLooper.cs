// Stand-in for Android's main looper (Xamarin.Forms.Platform.Android host): written for the text
// screen and tests; not the real platform. One thread runs everything the app posts to the UI.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The app's main thread: a queue of work, timers, and a SynchronizationContext that sends
    /// await continuations back to it. Forms.Init makes the calling thread the main thread; work
    /// runs only while that thread calls RunUntilIdle.
    /// </summary>
    public static class MainLooper
    {
        // How long nothing must happen before the app counts as idle: covers the gap between an
        // HTTP reply arriving on the thread pool and its continuation being posted here.
        private static readonly TimeSpan QuietPeriod = TimeSpan.FromMilliseconds(40);

        // A timer due this soon is waited for (a short delay before an update), one due later is not
        // (a recurring clock would otherwise keep the app busy for ever).
        private static readonly TimeSpan TimerHorizon = TimeSpan.FromMilliseconds(250);

        private static readonly object Gate = new object();
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static Queue<Action> queue = new Queue<Action>();
        private static List<Timer> timers = new List<Timer>();
        private static int pendingOperations;
        private static int pendingRequests;
        private static IDisposable httpWatch;

        public static Thread Thread { get; private set; }

        public static bool IsMainThread => Thread.CurrentThread == Thread;

        /// <summary>Asked when the queue is empty: true when async work may wait on the user (an open alert).</summary>
        internal static Func<bool> WaitingForUser = () => false;

        /// <summary>Runs when the queue is empty, as a renderer would after a frame; it may post more work.</summary>
        internal static Action Render = () => { };

        /// <summary>Makes the calling thread the main thread, with a fresh queue.</summary>
        internal static void Prepare()
        {
            lock (Gate)
            {
                queue = new Queue<Action>();
                timers = new List<Timer>();
                pendingOperations = 0;
                Thread = Thread.CurrentThread;
            }
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
            httpWatch ??= DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public static void Post(Action action)
        {
            lock (Gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(Gate);
            }
        }

        internal static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (Gate)
            {
                timers.Add(new Timer { Due = Clock.Elapsed + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(Gate);
            }
        }

        /// <summary>
        /// Runs posted work and due timers on the calling thread until the app is idle: nothing
        /// queued, no timer due within 250 ms, no HTTP request out, no async command (async void) still running
        /// unless it waits on the user, and all of that for a short quiet period. False if the
        /// timeout came first.
        /// </summary>
        public static bool RunUntilIdle(TimeSpan timeout)
        {
            var deadline = Clock.Elapsed + timeout;
            var quietSince = TimeSpan.MinValue;
            while (Clock.Elapsed < deadline)
            {
                var work = Next();
                if (work != null)
                {
                    work();
                    quietSince = TimeSpan.MinValue;
                    continue;
                }
                Render();
                lock (Gate)
                {
                    if (queue.Count > 0)
                    {
                        continue;
                    }
                    var busy = pendingRequests > 0 || (pendingOperations > 0 && !WaitingForUser())
                        || timers.Exists(t => t.Due - Clock.Elapsed < TimerHorizon);
                    if (busy)
                    {
                        quietSince = TimeSpan.MinValue;
                    }
                    else if (quietSince == TimeSpan.MinValue)
                    {
                        quietSince = Clock.Elapsed;
                    }
                    else if (Clock.Elapsed - quietSince >= QuietPeriod)
                    {
                        return true;
                    }
                    var wait = TimeSpan.FromMilliseconds(10);
                    foreach (var timer in timers)
                    {
                        wait = TimeSpan.FromTicks(Math.Min(wait.Ticks, Math.Max(0, (timer.Due - Clock.Elapsed).Ticks)));
                    }
                    Monitor.Wait(Gate, wait);
                }
            }
            return false;
        }

        private static Action Next()
        {
            lock (Gate)
            {
                if (queue.Count > 0)
                {
                    return queue.Dequeue();
                }
                foreach (var timer in timers)
                {
                    if (timer.Due <= Clock.Elapsed)
                    {
                        timers.Remove(timer);
                        return () => Fire(timer);
                    }
                }
                return null;
            }
        }

        private static void Fire(Timer timer)
        {
            if (timer.Callback())
            {
                lock (Gate)
                {
                    timer.Due = Clock.Elapsed + timer.Interval;
                    timers.Add(timer);
                }
            }
        }

        private class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        /// <summary>Sends continuations to the queue and counts async void methods started here.</summary>
        private class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLooper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    MainLooper.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
            }

            public override void OperationStarted() => Interlocked.Increment(ref pendingOperations);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref pendingOperations);
                lock (Gate)
                {
                    Monitor.PulseAll(Gate);
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Counts HTTP requests in flight through HttpClient's diagnostic events.</summary>
        private class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
                }
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref pendingRequests);
                }
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref pendingRequests);
                    lock (Gate)
                    {
                        Monitor.PulseAll(Gate);
                    }
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
