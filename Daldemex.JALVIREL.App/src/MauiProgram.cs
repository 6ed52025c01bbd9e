/*
 * Builds the MAUI app by chaining builder extensions: fonts, the community toolkit and barcode
 * reader first, then the app's services, view models, pages and popups, and finally an AppShell
 * singleton, before building the container.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Handlers;
using Microsoft.Extensions.DependencyInjection;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;
using Entry = Microsoft.Maui.Controls.Entry;

namespace Daldemex.JALVIREL.App;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder.UseMauiApp<App>()
			// Register the fonts
			.ConfigureFonts(fonts =>
				{
				// The second argument is the alias that XAML refers to as FontFamily to select
				// this font file.
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
				fonts.AddFont("OpenSans-ExtraBold.ttf", "OpenSansExtraBold");
				})
			.UseMauiCommunityToolkit()
			// Registrieren des Barcode-Readers
			.UseBarcodeReader()
			.RegisterAppServices()
			.RegisterViewModels()
			.RegisterViews()
			// Register the popups
			.RegisterPopups();

		builder.Services.AddSingleton<AppShell>();

		return builder.Build();
	}
}
