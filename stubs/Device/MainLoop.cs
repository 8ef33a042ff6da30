// Device stand-in: the phone's main (UI) thread. One thread runs queued work in order; it is the
// MAUI dispatcher, the SynchronizationContext that awaits return to, and MainThread's target.
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace MellaLio.Device;

sealed class MainLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> _queue = new();
    readonly Thread _thread;
    int _pending, _requests;
    long _lastActivity = Stopwatch.GetTimestamp();

    public MainLoop()
    {
        _thread = new Thread(Run) { IsBackground = true, Name = "main" };
        _thread.Start();
        // Outgoing HTTP requests count as work in progress, so Idle waits for the server's answers.
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name != "HttpHandlerDiagnosticListener") return;
            listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
            {
                if (e.Key == "System.Net.Http.Request") Interlocked.Increment(ref _requests);
                else if (e.Key == "System.Net.Http.Response") Interlocked.Decrement(ref _requests);
                Touch();
            }), name => name is "System.Net.Http.Request" or "System.Net.Http.Response");
        }));
    }

    /// <summary>Unhandled exceptions of queued work go here (the app's own crash handling is a stand-in).</summary>
    public Action<Exception> Error { get; set; } = e => Console.WriteLine("[crash] " + e);

    public bool IsOnThread => Thread.CurrentThread == _thread;

    void Run()
    {
        SetSynchronizationContext(this);
        foreach (var action in _queue.GetConsumingEnumerable())
        {
            try { action(); }
            catch (Exception e) { Error(e); }
            finally { Interlocked.Decrement(ref _pending); Touch(); }
        }
    }

    void Touch() => Interlocked.Exchange(ref _lastActivity, Stopwatch.GetTimestamp());

    public override void Post(SendOrPostCallback d, object state)
    {
        Interlocked.Increment(ref _pending);
        Touch();
        _queue.Add(() => d(state));
    }

    public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>Runs the function on the main thread and waits for it (and for the task it returns).</summary>
    public T Invoke<T>(Func<T> func)
    {
        if (IsOnThread) return func();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(_ => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } }, null);
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() => { action(); return 0; });

    /// <summary>
    /// Waits until the app is quiet: nothing queued, no request in flight, not busy (for a few seconds at
    /// most), and no activity for a short while (so that short delays and timers after a navigation, such as
    /// a popup's 300 ms wait before its message, have run).
    /// </summary>
    public void Idle(Func<bool> busy, int quietMs = 350, int timeoutMs = 20000)
    {
        var watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < timeoutMs)
        {
            Thread.Sleep(20);
            if (Volatile.Read(ref _pending) > 0 || Volatile.Read(ref _requests) > 0 || (busy() && watch.ElapsedMilliseconds < 6000)) continue;
            if (Stopwatch.GetElapsedTime(Interlocked.Read(ref _lastActivity)).TotalMilliseconds >= quietMs) return;
        }
    }

    public bool IsDispatchRequired => !IsOnThread;

    public bool Dispatch(Action action)
    {
        Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new LoopTimer(this);

    IDispatcher IDispatcherProvider.GetForCurrentThread() => this;

    sealed class LoopTimer(MainLoop loop) : IDispatcherTimer
    {
        Timer _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => loop.Dispatch(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    sealed class Observer<T>(Action<T> next) : IObserver<T>
    {
        public void OnNext(T value) => next(value);
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }
}
