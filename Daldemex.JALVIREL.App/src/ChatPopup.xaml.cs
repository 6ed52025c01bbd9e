/*
 * Popup that binds to a view model from the service provider, then, when LoadData runs, sizes
 * itself to the main display and has the view model load the chat for the given id.
 */
namespace Daldemex.JALVIREL.App;

public partial class ChatPopup : CommunityToolkit.Maui.Views.Popup
{
    private readonly ViewModels.ChatPopupViewModel _viewModel;

    public ChatPopup(IServiceProvider serviceProvider)
    {
        InitializeComponent();

        BindingContext = _viewModel = serviceProvider.GetService<ViewModels.ChatPopupViewModel>();
        _viewModel.SetTexts();
        _viewModel.ChatListView = ChatListView;
    }

    public void LoadData(int id)
    {
        // Pixels divided by density gives device-independent units; for example, 2400 px at
        // density 3 gives 800, minus 50 leaves 750.
        mainViewGrid.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 50;
        mainViewGrid.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density - 200;
        _viewModel.GetChat(id);
    }

    private void ChatListView_Scrolled(object sender, ScrolledEventArgs e)
    {
        // Runs on every scroll event of the list.
        _viewModel.Beep();
    }
}
