/*
 * Drives a login screen where the user signs in either by typing credentials or by scanning a code
 * with the camera. Typing into the fields recomputes CanLogin, which enables or disables the login
 * command. The scan button toggles a camera reader placed inside a host layout, and each detection
 * passes the first decoded value on. Both paths end in TryLogin, which lets only one attempt run
 * at a time and shows a loading popup. On success it navigates to the main page, and on failure it
 * shows a toast; either way it then closes the popup, empties the fields and hides the camera.
 */
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;
using Daldemex.JALVIREL.App.Resources;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.App.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Alerts;
using Daldemex.JALVIREL.Shared.Models.User;
using Daldemex.JALVIREL.App.Helpers;
using CommunityToolkit.Maui.Views;

namespace Daldemex.JALVIREL.App.ViewModels
{
    public partial class LoginPageViewModel(IUserService userService, IWakeLockService wakeLockService, IKeyboardHelper keyboardHelper) : ObservableObject, IWakeLockViewModel
    {
        private readonly IUserService _userService = userService;
        private readonly LoadingPopup _loadingPopup;
        private readonly IWakeLockService _wakeLockService = wakeLockService;
        private readonly IKeyboardHelper _keyboardHelper = keyboardHelper;
        /// <summary>
        /// Popup opened by ShowLoadingPopup; ClearView closes it and sets this back to null.
        /// </summary>
        public LoadingPopup CurrentLoadingPopup { get; set; }
        /// <summary>
        /// Host layout for the camera reader. QrCodeClick clears and refills it, so it must be set
        /// before that command runs.
        /// </summary>
        public StackLayout QrCodeStackLayout { get; set; }
        [ObservableProperty]
        string login;
        [ObservableProperty]
        string password;
        [ObservableProperty]
        string loginText;
        [ObservableProperty]
        string passwordText;
        [ObservableProperty]
        bool qrCodeCameraIsVisible;
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(LoginClickCommand))]
        bool canLogin;

        /// <summary>
        /// Set while an attempt is running; TryLogin ignores calls made in the meantime, such as
        /// repeated barcode detections.
        /// </summary>
        bool loginInProgress = false;
        bool loginFinished = false;

        private bool CanExecuteLogin() => CanLogin;

        [RelayCommand(CanExecute = nameof(CanExecuteLogin))]
        private void LoginClick()
        {
            Beep();
            TryLogin();
        }

        [RelayCommand]
        private async Task QrCodeClick()
        {
            Beep();
            // Each press flips visibility and the layout is emptied either way, so a second press
            // removes the reader and a third builds a new one.
            QrCodeCameraIsVisible = !QrCodeCameraIsVisible;

            QrCodeStackLayout.Children.Clear();

            if (QrCodeCameraIsVisible == true)
            {
                // Accepts every barcode format, rotated codes and several codes per frame, though
                // only the first result is used.
                var readerView = new CameraBarcodeReaderView
                {
                    Options = new BarcodeReaderOptions
                    {
                        Formats = BarcodeFormats.All,
                        AutoRotate = true,
                        Multiple = true
                    }
                };

                readerView.BarcodesDetected += BarcodesDetected;

                QrCodeStackLayout.Add(readerView);
            }
        }

        protected void BarcodesDetected(object sender, BarcodeDetectionEventArgs e)
        {
            // With no results the value passed on is null, the same as a button press.
            TryLogin(e.Results?.FirstOrDefault()?.Value);
        }

        public async Task TryLogin(string qrcode = null)
        {
            if (loginInProgress == false)
            {
                // Attempts are also skipped once the user service already holds a user.
                if (_userService.User == null)
                {
                    loginInProgress = true;
                    // The attempt runs on the main thread because it touches the popup, keyboard,
                    // bound properties and Shell navigation. The task is not awaited, so TryLogin
                    // returns before the login finishes.
                    _ = MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        _ = ShowLoadingPopup();
                        _keyboardHelper.HideKeyboard();
                        var loginResponse = await _userService.Login(new LoginViewModel { Login = Login, Password = Password, Qrcode = qrcode });
                        if (loginResponse?.IsSuccess == true)
                        {
                            // Token submission runs on a thread-pool task, so navigation does not
                            // wait for it.
                            _ = Task.Run(GetAndSendFcmToken);
                            await Shell.Current.GoToAsync("MainPage");
                        }
                        else
                        {
                            await Toast.Make(loginResponse?.Alert?.Message, CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                            ClearView();
                        }
                        // The flag clears only after the response is handled, so a new attempt can
                        // start only after navigation or the toast.
                        loginInProgress = false;
                        ClearView();
                    });
                }
            }
        }

        public async Task GetAndSendFcmToken()
        {
            _ = _userService.SetFcmToken(null);
        }

        public void Beep()
        {
            _wakeLockService.Beep();
        }

        public async Task ShowLoadingPopup()
        {
            // Closing the previous popup first keeps a new popup from stacking on top of an older
            // one.
            if (CurrentLoadingPopup != null)
            {
                CurrentLoadingPopup.Close();
            }

            CurrentLoadingPopup = new LoadingPopup();

            await MainThread.InvokeOnMainThreadAsync(async () =>
                await Shell.Current.CurrentPage.ShowPopupAsync(CurrentLoadingPopup)
            );
        }

        public void ClearView()
        {
            try
            {
                _ = MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    CurrentLoadingPopup.Close();
                    CurrentLoadingPopup = null;
                    Login = string.Empty;
                    Password = string.Empty;
                    QrCodeCameraIsVisible = false;
                });
            }
            catch { }
        }

        public void SetTexts()
        {
            LoginText = Resources.Resources.LoginText;
            PasswordText = Resources.Resources.Password;
        }

        partial void OnLoginChanged(string value)
        {
            Beep();
            // Both handlers apply the same rule. For example, Login "user1" with Password "  "
            // gives false, because a value of only whitespace counts as empty.
            CanLogin = !string.IsNullOrWhiteSpace(Login) && !string.IsNullOrWhiteSpace(Password);
        }
        partial void OnPasswordChanged(string value)
        {
            Beep();
            CanLogin = !string.IsNullOrWhiteSpace(Login) && !string.IsNullOrWhiteSpace(Password);
        }
        partial void OnCanLoginChanged(bool value) { }
    }
}
