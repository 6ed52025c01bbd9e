// Stand-in for CommunityToolkit.Maui (not served here): snackbar; Show() reports the text through Shown.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Alerts;

public class Snackbar
{
    public static event Action<string> Shown;

    string text;

    public static Snackbar Make(string message, string actionButtonText = "OK", TimeSpan? duration = null, View view = null) => new() { text = message };

    public Task Show()
    {
        Shown?.Invoke(text);
        return Task.CompletedTask;
    }
}
