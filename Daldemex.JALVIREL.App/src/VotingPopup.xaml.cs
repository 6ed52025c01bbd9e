/*
 * Popup that shows the meeting's current vote and sizes itself from the screen. LoadData sets the
 * culture from the user's language, then fills the layout with a CurrentVoting view. When the
 * voting status is 4 it uses a FinishedVoting view instead.
 */
using CommunityToolkit.Maui.Views;
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using System.Globalization;

namespace Daldemex.JALVIREL.App;

public partial class VotingPopup : Popup
{
	private readonly IServiceProvider _serviceProvider;
	private readonly IMeetingService _meetingService;
	private readonly IUserService _userService;

	public VotingPopup(IServiceProvider serviceProvider)
	{
		InitializeComponent();
		_serviceProvider = serviceProvider;
		_meetingService = serviceProvider.GetService<IMeetingService>();
		_userService = _serviceProvider.GetService<IUserService>();

		// Pixels over density give device-independent units, e.g. a 2400x1080 screen at density 3
		// gives height 1080/3 − 50 = 310 and width 800 − 200 = 600.
		MainLayout.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 50.0;
		MainLayout.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density - 200.0;
	}

	public void LoadData()
	{
		SetCulture();
		ShowVotingViewModel model = _meetingService.CurrentVoting;

		// Clearing first makes repeated LoadData calls replace the view instead of stacking views.
		MainLayout.Clear();
		MainLayout.Add(model.Status != 4 ? new CurrentVoting(model, this, _serviceProvider) : new FinishedVoting(model));
	}

	public void SetCulture()
	{
		// Substring checks are case-insensitive and "pl" is tested first; any language with
		// neither "pl" nor "en" falls back to de-DE.
		var cultureCode = _userService.Lang.ToLower().Contains("pl") ? "pl-PL" : (_userService.Lang.ToLower().Contains("en") ? "en-US" : "de-DE");

		// Ustaw kulturę dla wątku i interfejsu użytkownika
		Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureCode);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureCode);

		CultureInfo.CurrentCulture = new CultureInfo(cultureCode);
		CultureInfo.CurrentUICulture = new CultureInfo(cultureCode);
	}
}
