/*
 * Login screen that keeps the display awake and starts initialization on the main thread: it
 * applies German texts, loads the stored user and, if one exists, switches culture to that user's
 * language, refreshes, calls GetAndSendFcmToken and navigates to MainPage; otherwise the page
 * stays open.
 */
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.App.ViewModels;
using ZXing.Net.Maui.Controls;
using System.Globalization;
using CommunityToolkit.Maui.Behaviors;

namespace Daldemex.JALVIREL.App;

public partial class LoginPage : ContentPage
{
    private LoginPageViewModel _viewModel;
    private readonly IUserService _userService;
    public CameraBarcodeReaderView CameraBarcodeReaderView { get; set; }
    
    public LoginPage(IUserService userService, LoginPageViewModel viewModel)
    {
        InitializeComponent();

        DeviceDisplay.KeepScreenOn = true;
        _userService = userService;
        BindingContext = _viewModel = viewModel;
        // The view model gets the XAML layout named qr directly.
        _viewModel.QrCodeStackLayout = qr;
        // Not awaited, so the constructor returns before initialization finishes.
        MainThread.InvokeOnMainThreadAsync(async () =>
        {
            SetCulture("de-DE");
            _viewModel.SetTexts();

            await _userService.Initialize();

            if (_userService.User != null)
            {
                // Substring match on lowercased Lang, checked in order: "en-GB" gives en-US, "pl"
                // gives pl-PL, anything else de-DE.
                SetCulture(
                    _userService.Lang.ToLower().Contains("pl") ? "pl-PL" : 
                    _userService.Lang.ToLower().Contains("en") ? "en-US" : "de-DE");
                _viewModel.SetTexts();
                _viewModel.ShowLoadingPopup();
                await _userService.Refresh();
                _viewModel.GetAndSendFcmToken();
                // Cleared before navigating, so the form is reset for a later visit.
                _viewModel.ClearView();
                await Shell.Current.GoToAsync(nameof(MainPage), animate: true);
            }
            else
            {
                await Task.Delay(100);
            }
        });
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }

    private void SetCulture(string culture)
    {
        Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);

        CultureInfo.CurrentCulture = new CultureInfo(culture);
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
    }
}
