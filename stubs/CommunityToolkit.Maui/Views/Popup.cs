// Stand-in for CommunityToolkit.Maui (not served here): popups, shown on a page and tracked in OpenPopups.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Views;

public class Popup : ContentView
{
    static readonly List<Popup> open = new();

    public static readonly BindableProperty ColorProperty =
        BindableProperty.Create(nameof(Color), typeof(Color), typeof(Popup));

    public static IReadOnlyList<Popup> OpenPopups
    {
        get { lock (open) return open.ToArray(); }
    }

    public static event Action<Popup> Opened;

    public event EventHandler Closed;

    public Color Color
    {
        get => (Color)GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }

    internal void Show(Page page)
    {
        Parent = page;
        lock (open)
        {
            if (open.Contains(this))
                return;
            open.Add(this);
        }
        Opened?.Invoke(this);
    }

    public void Close()
    {
        lock (open)
        {
            if (!open.Remove(this))
                return;
        }
        Closed?.Invoke(this, EventArgs.Empty);
    }
}

public static class PopupExtensions
{
    public static void ShowPopup(this Page page, Popup popup) => popup.Show(page);

    public static Task<object> ShowPopupAsync(this Page page, Popup popup)
    {
        var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The task always ends with null, whereas the toolkit's version gives the result passed to
        // Close.
        popup.Closed += (s, e) => done.TrySetResult(null);
        popup.Show(page);
        return done.Task;
    }
}
