/*
 * A reusable meeting list whose title, items and loading state are bindable properties set by the
 * containing page. Tapping a row beeps through the current page's view model, then navigates to
 * MeetingPage and passes the tapped MeetingDTO as the "Meeting" query value.
 */
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.Shared.Models.Meeting;

namespace Daldemex.JALVIREL.App;

public partial class MeetingsList : ContentView
{
    /// <summary>
    /// No default values are given, so each property stays null until it is bound or set.
    /// </summary>
    public static readonly BindableProperty ListTitleProperty = BindableProperty.Create(nameof(ListTitle), typeof(string), typeof(MeetingsList));
    public static readonly BindableProperty ListItemsProperty = BindableProperty.Create(nameof(ListItems), typeof(IEnumerable<MeetingDTO>), typeof(MeetingsList));
    // The view model's LoadingStatus arrives as its name ("Loading", "Finished"), the state keys of the XAML.
    public static readonly BindableProperty CurrentStateProperty = BindableProperty.Create(nameof(CurrentState), typeof(string), typeof(MeetingsList));

    public MeetingsList()
    {
        InitializeComponent();
    }

    public string ListTitle
    {
        get => (string)GetValue(ListTitleProperty);
        set => SetValue(ListTitleProperty, value);
    }

    public IEnumerable<MeetingDTO> ListItems
    {
        get => (IEnumerable<MeetingDTO>)GetValue(ListItemsProperty);
        set => SetValue(ListItemsProperty, value);
    }

    public string CurrentState
    {
        get => (string)GetValue(CurrentStateProperty);
        set => SetValue(CurrentStateProperty, value);
    }

    private void Meeting_Tapped(object sender, TappedEventArgs e)
    {
        (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel).Beep();
        // Each row's BindingContext is the meeting it was templated from.
        var meeting = (MeetingDTO)((View)sender).BindingContext;
        // Navigation is by route name; the dictionary carries the DTO object itself rather than a
        // string.
        Shell.Current.GoToAsync(nameof(MeetingPage), new Dictionary<string, object> { { "Meeting", meeting } });
    }
}
