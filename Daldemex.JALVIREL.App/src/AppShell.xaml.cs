using Microsoft.Maui.Controls;
using Daldemex.JALVIREL.App.Interfaces;

namespace Daldemex.JALVIREL.App;

public partial class AppShell : Shell
{
	/// <summary>
	/// Starts one minute in the past so the very first back press is already outside the 10-second
	/// window and shows the hint.
	/// </summary>
	private DateTime lastBackButtonClick = DateTime.Now.AddMinutes(-1);

	public AppShell()
	{
		this.InitializeComponent();

		//Register Page Routes
		Routing.RegisterRoute(nameof(MainPage), typeof(MainPage));
		Routing.RegisterRoute(nameof(MeetingPage), typeof(MeetingPage));
		Routing.RegisterRoute(nameof(MessagePage), typeof(MessagePage));
		Routing.RegisterRoute(nameof(LoginPage), typeof(LoginPage));
		// Routes reuse the page class names, so navigation strings must match those names exactly.
		Routing.RegisterRoute(nameof(SettingsPage), typeof(SettingsPage));
	}

	/// <summary>
	/// This is called when the back button is pressed.
	/// </summary>
	/// <returns>
	/// True if you want to override the back button's behavior, False if you want to let the back button behave normally.
	/// </returns>
	protected override bool OnBackButtonPressed()
	{
		(Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel).Beep();

		// on all other pages, we let the system handle the back button
		if (Shell.Current.CurrentPage is not LoginPage && Shell.Current.CurrentPage is not MainPage)
			return base.OnBackButtonPressed();

		// on the main page, the first press shows a hint and a second press within 10 seconds quits the app
		if (Shell.Current.CurrentPage is MainPage mainPage)
		{
			// More than 10 seconds since the last press, or the first press, counts as a new
			// attempt: warn and restart the window instead of quitting.
			if ((DateTime.Now - lastBackButtonClick).TotalSeconds > 10)
			{
				mainPage.ShowBackButtonMessage();
				lastBackButtonClick = DateTime.Now;
				return true;
			}

			// A second press within 10 seconds closes the app; returning true keeps the shell from
			// also handling the press.
			Application.Current.Quit();
			return true;
		}

		// Reached only on the login page: the press is swallowed so the user cannot navigate back
		// out of login.
		return true;
	}
}
