// Stand-in for the tablet: starts the app as Android would, prints what the screen shows and acts out typed touches.
using System.Globalization;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Host;
using Android.Runtime;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;

namespace Device;

public static class Program
{
    private static readonly object outLock = new();
    private static readonly TextWriter stdout = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
    private static ManualResetEventSlim settleRequest;
    private static bool forcePrint;

    public static void Print(params IEnumerable<string> lines)
    {
        lock (outLock)
            foreach (var line in lines)
                stdout.WriteLine(line);
    }

    public static void PrintError(Exception e)
    {
        while (e is TargetInvocationException or AggregateException && e.InnerException != null)
            e = e.InnerException;
        Print("error: " + e.Message);
    }

    public static int Main()
    {
        var screen = new Screen();
        MainLoop.Error += PrintError;
        Toast.Shown += text => Print("toast: " + text);
        Snackbar.Shown += text => Print("snackbar: " + text);
        Android.Views.Window.BrightnessChanged += value => Print("brightness: " + value.ToString(CultureInfo.InvariantCulture));
        FileLauncher.Opened += path => Print("opened: " + path);
        Popup.Opened += popup =>
        {
            popup.Closed += (s, e) => MainLoop.Post(() => screen.PopupClosed(popup));
            MainLoop.Post(() => screen.Refresh(false));
        };

        // Started as Android does: the application through its handle constructor, then the launcher activity.
        var types = Assembly.Load("Daldemex.JALVIREL.App").GetTypes();
        var appType = types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
        var activityType = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        var app = (MauiApplication)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        app.OnCreate();
        var activity = Activator.CreateInstance(activityType);
        activityType.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, [null]);

        var started = new ManualResetEventSlim();
        settleRequest = started;
        new Thread(() => ReadCommands(screen, started)) { IsBackground = true }.Start();

        // The main thread pumps the loop; after 300 ms without work the screen is printed if it changed.
        var lastWork = DateTime.UtcNow;
        var dirty = true;
        while (!MainLoop.Quitting)
        {
            if (MainLoop.RunOne(50))
            {
                lastWork = DateTime.UtcNow;
                dirty = true;
                continue;
            }
            if ((dirty || settleRequest != null) && DateTime.UtcNow - lastWork >= TimeSpan.FromMilliseconds(300))
            {
                dirty = false;
                try
                {
                    screen.Refresh(forcePrint);
                }
                catch (Exception e)
                {
                    PrintError(e);
                }
                forcePrint = false;
                settleRequest?.Set();
                settleRequest = null;
            }
        }
        Print("bye");
        Environment.Exit(0);
        return 0;
    }

    private static void ReadCommands(Screen screen, ManualResetEventSlim started)
    {
        started.Wait();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            var (command, rest) = Split(line);
            if (command == "wait")
            {
                if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                else
                    Print("error: wait needs seconds");
                continue;
            }
            var done = new ManualResetEventSlim();
            MainLoop.Post(() =>
            {
                try
                {
                    if (command == "show")
                        forcePrint = true;
                    else
                        screen.Execute(command, rest);
                }
                catch (Exception e)
                {
                    PrintError(e);
                }
                settleRequest = done;
            });
            done.Wait();
        }
        MainLoop.Quit();
    }

    public static (string Head, string Tail) Split(string text)
    {
        var space = text.IndexOf(' ');
        return space < 0 ? (text, "") : (text[..space], text[(space + 1)..]);
    }
}
