// Stand-in for the Android head: the main thread. Work posted to it runs in order on one thread;
// it counts the app's running async handlers and web requests, so a caller can wait until the
// app has nothing left to do.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace SchoolSafety.Droid
{
    public class MainLoop : SynchronizationContext, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        readonly List<IDisposable> subscriptions = new List<IDisposable>();
        int busy;
        public Exception Failure { get; private set; }

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
            subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));
        }

        public void Stop()
        {
            subscriptions.ForEach(s => s.Dispose());
            queue.CompleteAdding();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Failure ??= e; Console.WriteLine("[crash] " + e); }
                finally { Interlocked.Decrement(ref busy); }
            }
        }

        public void Invoke(Action action)
        {
            if (queue.IsAddingCompleted)
                return;
            Interlocked.Increment(ref busy);
            try { queue.Add(action); }
            catch (InvalidOperationException) { }
        }

        public override void Post(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Invoke(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        // Async void handlers report their start and end here.
        public override void OperationStarted() => Interlocked.Increment(ref busy);
        public override void OperationCompleted() => Interlocked.Decrement(ref busy);

        /// <summary>
        /// Waits until no posted work, async handler or web request is left, and the app has
        /// stayed so for a moment.
        /// </summary>
        public void WaitIdle(TimeSpan timeout)
        {
            var limit = DateTime.UtcNow + timeout;
            int quiet = 0;
            while (quiet < 5)
            {
                if (DateTime.UtcNow > limit)
                    throw new TimeoutException("the app is still busy: " + Volatile.Read(ref busy));
                Thread.Sleep(2);
                quiet = Volatile.Read(ref busy) == 0 ? quiet + 1 : 0;
            }
            if (Failure != null)
                throw new Exception("the app crashed", Failure);
        }

        // Web requests of the app's HttpClient, seen through its diagnostic events.
        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                subscriptions.Add(listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut")));
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref busy);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref busy);
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }
}
