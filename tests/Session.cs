using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Daldemex.JALVIREL.Tests;

/// <summary>
/// The server stand-in on a free loopback port and the device running the app, driven by typed
/// lines as a user would; each session has its own device data folder.
/// </summary>
public sealed class Session : IDisposable
{
    public static readonly string Root = FindRoot();
    static readonly string Config = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/')));

    Process _server;
    readonly List<string> _lines = new();
    Process _device;
    int _mark;

    public string Url { get; }
    public string DataDir { get; } = Directory.CreateTempSubdirectory("jalvirel-").FullName;

    public Session(bool device = true)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        StartServer();
        if (device)
            StartDevice();
    }

    /// <summary>
    /// Starts the server (again) on the session's address, with its seeded state, and waits until it answers.
    /// </summary>
    public void StartServer()
    {
        _server = Start(Path.Combine(Root, "stubs/Server/bin", Config, "net10.0/Server.dll"), $"--urls {Url.TrimEnd('/')}");
        using var http = new HttpClient();
        for (var i = 0; i < 100; i++)
        {
            try { http.GetAsync(Url + "api/user/refresh").Wait(); break; }
            catch { Thread.Sleep(100); }
        }
    }

    /// <summary>
    /// Takes the server away, as a dropped network does.
    /// </summary>
    public void StopServer()
    {
        _server.Kill(true);
        _server.WaitForExit();
    }

    /// <summary>
    /// Starts the device (again), as switching the tablet on does; the data folder stays.
    /// </summary>
    public void StartDevice()
    {
        _device = Start(Path.Combine(Root, "stubs/Device/bin", Config, "net10.0/Device.dll"), "");
        _device.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) { _lines.Add(e.Data); Monitor.PulseAll(_lines); } };
        _device.BeginOutputReadLine();
    }

    public void Type(string line) => _device.StandardInput.WriteLine(line);

    /// <summary>
    /// Waits for the next line that contains the text, and returns it.
    /// </summary>
    public string Expect(string text, int seconds = 20)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        lock (_lines)
        {
            while (true)
            {
                for (; _mark < _lines.Count; _mark++)
                    if (_lines[_mark].Contains(text))
                        return _lines[_mark++];
                var left = end - DateTime.Now;
                if (left <= TimeSpan.Zero || !Monitor.Wait(_lines, left))
                    throw new Xunit.Sdk.XunitException($"'{text}' not shown; the device printed:\n{string.Join("\n", _lines)}");
            }
        }
    }

    /// <summary>
    /// The lines printed from now until the text shows.
    /// </summary>
    public List<string> Until(string text, int seconds = 20)
    {
        int from;
        lock (_lines) from = _mark;
        Expect(text, seconds);
        lock (_lines) return _lines.GetRange(from, _mark - from);
    }

    public void Quit()
    {
        Type("quit");
        Expect("bye");
        _device.WaitForExit(10000);
    }

    /// <summary>
    /// What the session's operator does from the server's admin endpoints.
    /// </summary>
    public void Admin(string path)
    {
        using var http = new HttpClient();
        http.PostAsync(Url + "admin/" + path, null).Result.EnsureSuccessStatusCode();
    }

    public void LogIn(string login = "anna", string password = "anna123")
    {
        Type($"type LoginEntry {login}");
        Type($"type PasswordEntry {password}");
        Type("tap LoginButton");
        Expect("page: MainPage");
    }

    public void Dispose()
    {
        foreach (var p in new[] { _device, _server }.Where(p => p != null))
        {
            try { p.Kill(true); } catch { }
            p.Dispose();
        }
        try { Directory.Delete(DataDir, true); } catch { }
    }

    Process Start(string dll, string args)
    {
        var info = new ProcessStartInfo("dotnet", $"\"{dll}\" {args}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            WorkingDirectory = Path.GetDirectoryName(dll)
        };
        info.Environment["JALVIREL_API_URL"] = Url;
        info.Environment["JALVIREL_DATA_DIR"] = DataDir;
        return Process.Start(info);
    }

    static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "JALVIREL.sln")))
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return dir;
    }
}
