/*
 * Shows the main page: it keeps the screen on, adds header and menu views built from the service
 * provider, and forwards scroll, tap and pan events to the view model as beeps. Each navigation to
 * the page refreshes the texts of the view model and the menu.
 */
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.App.ViewModels;

namespace Daldemex.JALVIREL.App;

public partial class MainPage : ContentPage
{
	private readonly MainPageViewModel _viewModel;
	private readonly IUserService _userService;

	public MainPage(IServiceProvider serviceProvider, IUserService userService, MainPageViewModel viewModel)
	{
		InitializeComponent();
		_userService = userService;
		DeviceDisplay.KeepScreenOn = true;

		Header.Add(new HeaderView(serviceProvider));
		Menu.Add(new MenuView(serviceProvider));
		BindingContext = _viewModel = viewModel;
	}

	public async Task ShowBackButtonMessage()
	{
		await _viewModel.ShowBackButtonMessage();
	}

	protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);

        _viewModel.SetTexts();
		(Menu.Children.FirstOrDefault() as MenuView)?.SetTexts();
	}

    private void Body_Scrolled(object sender, ScrolledEventArgs e)
    {
		_viewModel.Beep();
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
		_viewModel.Beep();
    }

    private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
    {
		_viewModel.Beep();
    }
}
