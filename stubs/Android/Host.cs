// Stand-in for the Android main looper: a single-threaded loop that is the app's dispatcher, pumped by the device program.
using System.Collections.Concurrent;
using Microsoft.Maui;
using Microsoft.Maui.Dispatching;

namespace Android.Host;

public static class MainLoop
{
    private static readonly BlockingCollection<Action> queue = new();

    internal static Thread Thread { get; private set; }
    public static bool Quitting { get; private set; }

    // Raised on the loop with an exception thrown by posted work; without a handler it is rethrown.
    public static event Action<Exception> Error;

    internal static void Attach()
    {
        Thread = Thread.CurrentThread;
        SynchronizationContext.SetSynchronizationContext(new LoopContext());
    }

    public static void Post(Action action) => queue.Add(action);

    // Runs one posted item, waiting up to timeoutMs for one; false when none came.
    public static bool RunOne(int timeoutMs)
    {
        if (!queue.TryTake(out var action, timeoutMs))
            return false;
        try
        {
            action();
        }
        catch (Exception e) when (Error != null)
        {
            Error(e);
        }
        return true;
    }

    public static void Quit()
    {
        Quitting = true;
        Post(() => { });
    }
}

internal class LoopContext : SynchronizationContext
{
    public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (Thread.CurrentThread == MainLoop.Thread)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Exception error = null;
        MainLoop.Post(() =>
        {
            try { d(state); }
            catch (Exception e) { error = e; }
            finally { done.Set(); }
        });
        done.Wait();
        if (error != null)
            throw error;
    }

    public override SynchronizationContext CreateCopy() => this;
}

internal class LoopDispatcher : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => Thread.CurrentThread != MainLoop.Thread;

    public IDispatcher GetForCurrentThread() => this;

    public bool Dispatch(Action action)
    {
        MainLoop.Post(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => MainLoop.Post(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new LoopTimer();
}

internal class LoopTimer : IDispatcherTimer
{
    private Timer timer;

    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning => timer != null;
    public event EventHandler Tick;

    public void Start()
    {
        Stop();
        timer = new Timer(_ => MainLoop.Post(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
    }

    public void Stop()
    {
        timer?.Dispose();
        timer = null;
    }

    private void OnTick()
    {
        if (!IsRunning)
            return;
        if (!IsRepeating)
            Stop();
        Tick?.Invoke(this, EventArgs.Empty);
    }
}

// The platform's handler for the Application and the Window: it only carries the MauiContext, and ends the loop on "Terminate".
internal class ContextHandler(IMauiContext mauiContext) : IElementHandler
{
    public IMauiContext MauiContext { get; private set; } = mauiContext;
    public IElement VirtualView { get; private set; }
    /// <summary>
    /// No platform view is made and UpdateValue ignores every property, unlike MAUI's handlers,
    /// which build a native view and map properties onto it.
    /// </summary>
    public object PlatformView => null;

    public void SetMauiContext(IMauiContext context) => MauiContext = context;
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void DisconnectHandler() => VirtualView = null;

    public void Invoke(string command, object args)
    {
        if (command == "Terminate")
            MainLoop.Quit();
    }
}
