// Stand-in for the Android implementations of the MAUI Essentials the app uses: secure storage, file system, launcher, display.
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace Android.Host;

// Kept as JSON in <data dir>/securestorage.json, so saved values survive a restart.
internal class FileSecureStorage(string dataDir) : ISecureStorage
{
    /// <summary>
    /// Values are written to disk as plain JSON, unlike MAUI's Android SecureStorage, which stores
    /// them encrypted.
    /// </summary>
    private readonly string path = Path.Combine(dataDir, "securestorage.json");
    private readonly object gate = new();

    public Task<string> GetAsync(string key)
    {
        lock (gate)
            return Task.FromResult(Load().GetValueOrDefault(key));
    }

    public Task SetAsync(string key, string value)
    {
        lock (gate)
        {
            var values = Load();
            values[key] = value;
            Save(values);
        }
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        lock (gate)
        {
            var values = Load();
            var removed = values.Remove(key);
            Save(values);
            return removed;
        }
    }

    public void RemoveAll()
    {
        lock (gate)
            Save(new());
    }

    private Dictionary<string, string> Load() =>
        File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();

    private void Save(Dictionary<string, string> values)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonSerializer.Serialize(values));
    }
}

internal class AppFileSystem(string dataDir) : IFileSystem
{
    public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(dataDir, "files")).FullName;
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataDir, "cache")).FullName;
    /// <summary>
    /// Package files never exist here: opening one throws and the check gives false, unlike MAUI,
    /// which reads the app's bundled assets.
    /// </summary>
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}

public class FileLauncher : ILauncher
{
    // Raised with the full path of each file opened.
    public static event Action<string> Opened;

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        var path = request.File.FullPath;
        if (!File.Exists(path))
            throw new FileNotFoundException("No file to open", path);
        Opened?.Invoke(path);
        return Task.FromResult(true);
    }

    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(false);
    public Task<bool> OpenAsync(Uri uri) => Task.FromResult(false);
    public Task<bool> TryOpenAsync(Uri uri) => Task.FromResult(false);
}

// A landscape tablet.
internal class TabletDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo { get; } = new(1920, 1200, 1.5, DisplayOrientation.Landscape, DisplayRotation.Rotation0);

    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged
    {
        add { }
        remove { }
    }
}
