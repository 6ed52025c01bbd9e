/*
 * A reusable message list whose title, items and loading state are bindable properties set by the
 * containing page. Tapping a row beeps through the current page's view model, then navigates to
 * MessagePage and passes the tapped MessageDTO as the "Message" query value.
 */
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.Shared.Models.Messages;

namespace Daldemex.JALVIREL.App;

public partial class MessagesList : ContentView
{
    /// <summary>
    /// No default values are given, so each property stays null until it is bound or set.
    /// </summary>
    public static readonly BindableProperty ListTitleProperty = BindableProperty.Create(nameof(ListTitle), typeof(string), typeof(MessagesList));
    public static readonly BindableProperty ListItemsProperty = BindableProperty.Create(nameof(ListItems), typeof(IEnumerable<MessageDTO>), typeof(MessagesList));
    // The view model's LoadingStatus arrives as its name ("Loading", "Finished"), the state keys of the XAML.
    public static readonly BindableProperty CurrentStateProperty = BindableProperty.Create(nameof(CurrentState), typeof(string), typeof(MessagesList));

    public MessagesList()
    {
        InitializeComponent();
    }

    public string ListTitle
    {
        get => (string)GetValue(ListTitleProperty);
        set => SetValue(ListTitleProperty, value);
    }

    public IEnumerable<MessageDTO> ListItems
    {
        get => (IEnumerable<MessageDTO>)GetValue(ListItemsProperty);
        set => SetValue(ListItemsProperty, value);
    }

    public string CurrentState
    {
        get => (string)GetValue(CurrentStateProperty);
        set => SetValue(CurrentStateProperty, value);
    }

    private void Message_Tapped(object sender, TappedEventArgs e)
    {
        (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel).Beep();
        // Each row's BindingContext is the message it was templated from.
        var message = (MessageDTO)((View)sender).BindingContext;
        // "Message" is the name under which MessagePageViewModel declares its query property.
        Shell.Current.GoToAsync(nameof(MessagePage), new Dictionary<string, object> { { "Message", message } });
    }
}
