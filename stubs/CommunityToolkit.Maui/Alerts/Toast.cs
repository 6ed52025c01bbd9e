// Stand-in for CommunityToolkit.Maui (not served here): toast; Show() reports the text through Shown.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Toast
{
    public static event Action<string> Shown;

    string text;

    public static Toast Make(string text, ToastDuration duration = ToastDuration.Short, double textSize = 14) => new() { text = text };

    public Task Show()
    {
        Shown?.Invoke(text);
        return Task.CompletedTask;
    }
}
