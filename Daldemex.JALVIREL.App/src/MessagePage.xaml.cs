/*
 * Displays a message page bound to its view model, adding header and menu views on first
 * appearance and passing attachment taps, beep events and swipes to the view model or Shell
 * navigation.
 */
using Daldemex.JALVIREL.App.ViewModels;

namespace Daldemex.JALVIREL.App;

public partial class MessagePage : ContentPage
{
    private MessagePageViewModel _viewModel;
    private readonly IServiceProvider _serviceProvider;

    public MessagePage(IServiceProvider serviceProvider, MessagePageViewModel viewModel)
    {
        InitializeComponent();
        DeviceDisplay.KeepScreenOn = true;

        _serviceProvider = serviceProvider;

        BindingContext = _viewModel = viewModel;
        // The page starts in the Loading state before the view model finishes its work.
        _viewModel.CurrentState = Shared.Enums.LoadingStatus.Loading;
    }


    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Views are added only while Header is empty, so returning to the page does not add
        // duplicates.
        if (Header.Children.Count == 0)
        {
            Header.Add(new HeaderView(_serviceProvider));
            Menu.Add(new MenuView(_serviceProvider, null, null));
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }


    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // The tapped Frame's BindingContext must be an attachment DTO, or the cast throws.
        _viewModel.DownloadAndOpenFile((Shared.Models.Messages.MessagesAttachmentDTO)((Frame)sender).BindingContext);
    }

    private void Beep(object sender, EventArgs e)
    {
        _viewModel.Beep();
    }


    private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
    {
        // ".." goes back one level in the Shell stack.
        Shell.Current.GoToAsync("..");
    }
}
