/*
 * View model of the settings page. It fills localised labels, cycles the app language, changes the
 * password and logs out, and each command calls Beep first. Language and password changes go
 * through the user service; after a language change, both this view model's texts and the menu's
 * texts are refreshed. Each of the three password entries has a hide flag, and its icon property
 * is re-announced whenever that flag changes.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.Shared.Models.User;
using System.Globalization;

namespace Daldemex.JALVIREL.App.ViewModels;

public partial class SettingsViewModel(MenuViewModel menuViewModel, IUserService userService, IWakeLockService wakeLockService) : ObservableObject, IWakeLockViewModel
{
    private readonly MenuViewModel _menuViewModel = menuViewModel;
    private readonly IUserService _userService = userService;
    private readonly IWakeLockService _wakeLockService = wakeLockService;

    [ObservableProperty]
    private string languageText;
    [ObservableProperty]
    private string selectedLanguage;
    [ObservableProperty]
    private string changePasswordBtnText;
    [ObservableProperty]
    private bool changePasswordIsVisible;
    [ObservableProperty]
    private string oldPasswordText;
    [ObservableProperty]
    private string newPasswordText;
    [ObservableProperty]
    private string repeatNewPasswordText;
    [ObservableProperty]
    private string oldPassword;
    [ObservableProperty]
    private string newPassword;
    [ObservableProperty]
    private string repeatNewPassword;
    [ObservableProperty]
    private string changeBtnText;
    [ObservableProperty]
    private string logoutTitle;

    // The entries start hidden; the icon shows what a tap will do.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OldPasswordIcon))]
    private bool hideOldPassword = true;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NewPasswordIcon))]
    private bool hideNewPassword = true;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RepeatNewPasswordIcon))]
    private bool hideRepeatNewPassword = true;

    public string OldPasswordIcon => HideOldPassword ? "eye.png" : "eye_off.png";
    public string NewPasswordIcon => HideNewPassword ? "eye.png" : "eye_off.png";
    public string RepeatNewPasswordIcon => HideRepeatNewPassword ? "eye.png" : "eye_off.png";

    public void SetTexts()
    {
        _menuViewModel.SetCulture();
        LanguageText = Resources.Resources.Language;
        // Gives, for example, "DE" under de-DE; LanguageClicked compares against these two-letter
        // codes.
        SelectedLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant();
        ChangePasswordBtnText = Resources.Resources.ChangePassword;
        OldPasswordText = Resources.Resources.OldPassword;
        NewPasswordText = Resources.Resources.NewPassword;
        RepeatNewPasswordText = Resources.Resources.RepeatNewPassword;
        ChangeBtnText = Resources.Resources.Change;
        LogoutTitle = Resources.Resources.Logout;
    }

    /// <summary>
    /// The toolkit generates LanguageClickedCommand from this method for binding.
    /// </summary>
    [RelayCommand]
    private async Task LanguageClicked()
    {
        Beep();
        // German, English, Polish, then German again.
        var next = SelectedLanguage == "DE" ? "en-US" : SelectedLanguage == "EN" ? "pl-PL" : "de-DE";
        await _userService.SetLanguage(new LanguageRequest { LangCode = next });
        // Texts are rebuilt only after the SetLanguage call has completed.
        SetTexts();
        await _menuViewModel.SetTexts();
    }

    [RelayCommand]
    private void ToggleChangePassword()
    {
        Beep();
        ChangePasswordIsVisible = !ChangePasswordIsVisible;
    }

    [RelayCommand]
    private void ToggleOldPassword()
    {
        Beep();
        HideOldPassword = !HideOldPassword;
    }

    [RelayCommand]
    private void ToggleNewPassword()
    {
        Beep();
        HideNewPassword = !HideNewPassword;
    }

    [RelayCommand]
    private void ToggleRepeatNewPassword()
    {
        Beep();
        HideRepeatNewPassword = !HideRepeatNewPassword;
    }

    [RelayCommand]
    private async Task ChangeBtnClick()
    {
        Beep();
        // No check is made here; the three entries go to the user service as typed, empty or not.
        var result = await _userService.ChangePassword(new ChangePassword { OldPassword = OldPassword, NewPassword = NewPassword, RepeatNewPassword = RepeatNewPassword });
        // The fields stay filled after a refusal, so a typo can be mended.
        if (result?.IsSuccess == true)
        {
            OldPassword = NewPassword = RepeatNewPassword = string.Empty;
        }
        // Shown after success and refusal alike; with no result, the message passed is null.
        await Toast.Make(result?.Alert?.Message, ToastDuration.Short, 14).Show();
    }

    [RelayCommand]
    private async Task Logout_Tapped()
    {
        Beep();
        // The view model outlives the session, so typed passwords must not wait for the next user.
        OldPassword = NewPassword = RepeatNewPassword = string.Empty;
        // The entries are already cleared before this call, whatever its outcome.
        await _userService.Logout();
    }

    public void Beep()
    {
        _wakeLockService.Beep();
    }
}
