/*
 * Loads the app's XAML resources, then shows a new shell as its main page.
 */
using Daldemex.JALVIREL.App.Services;

namespace Daldemex.JALVIREL.App;

public partial class App :Application
{
	public App(IUserService userService)
	{
		this.InitializeComponent();

		this.MainPage = new AppShell();
	}
}
