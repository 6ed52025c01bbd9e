// Stand-in for MAUI's Android host classes (MauiApplication, MauiAppCompatActivity): the platform's part of starting the app.
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views.InputMethods;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui;

public abstract class MauiApplication : IPlatformApplication
{
    /// <summary>
    /// The handle and ownership are ignored, so no Java object backs this instance.
    /// </summary>
    protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
    {
    }

    public IServiceProvider Services { get; private set; }
    public IApplication Application { get; private set; }

    protected abstract MauiApp CreateMauiApp();

    // Runs on the thread that then pumps MainLoop.
    public virtual void OnCreate()
    {
        MainLoop.Attach();
        DispatcherProvider.SetCurrent(new LoopDispatcher());

        var dataDir = Environment.GetEnvironmentVariable("JALVIREL_DATA_DIR");
        if (string.IsNullOrEmpty(dataDir))
            dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jalvirel-device");
        var platform = MauiApp.CreateBuilder();
        platform.Services.AddSingleton<ISecureStorage>(new FileSecureStorage(dataDir));
        platform.Services.AddSingleton<IFileSystem>(new AppFileSystem(dataDir));
        platform.Services.AddSingleton<ILauncher>(new FileLauncher());
        platform.Services.AddSingleton<IDeviceDisplay>(new TabletDisplay());
        platform.Build();

        Services = CreateMauiApp().Services;
        IPlatformApplication.Current = this;
        Application = Services.GetRequiredService<IApplication>();
        ((Element)Application).Handler = new ContextHandler(new MauiContext(Services));
    }
}

public class MauiAppCompatActivity
{
    public Intent Intent { get; } = new();
    public Android.Views.Window Window { get; } = new();
    /// <summary>
    /// This is always null, and GetSystemService gives only an InputMethodManager and null for any
    /// other name, unlike an Android activity.
    /// </summary>
    public Android.Views.View CurrentFocus => null;

    public object GetSystemService(string name) => name == Context.InputMethodService ? new InputMethodManager() : null;

    protected virtual void OnCreate(Bundle savedInstanceState)
    {
        var context = new MauiContext(IPlatformApplication.Current.Services);
        var window = (Controls.Window)IPlatformApplication.Current.Application.CreateWindow(new ActivationState(context));
        window.Handler = new ContextHandler(context);

        // As the platform's fragments do, the Shell's current page is built after OnCreate, and again when the current item changes.
        var shell = (Shell)window.Page;
        void Watch(Element element) => element.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(Shell.CurrentItem))
                BuildPage(shell);
        };
        Watch(shell);
        foreach (var item in shell.Items)
        {
            Watch(item);
            foreach (var section in item.Items)
                Watch(section);
        }
        MainLoop.Post(() => BuildPage(shell));
    }

    protected virtual void OnNewIntent(Intent intent)
    {
    }

    private static void BuildPage(Shell shell)
    {
        if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
            content.GetOrCreateContent();
    }
}
