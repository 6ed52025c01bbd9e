using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.Maui;
using Daldemex.JALVIREL.App;
using Daldemex.JALVIREL.App.Platforms;
using ZXing.Net.Maui.Controls;
using Colors = Microsoft.Maui.Graphics.Colors;
using Color = Microsoft.Maui.Graphics.Color;
using ViewModels = Daldemex.JALVIREL.App.ViewModels;
using Services = Daldemex.JALVIREL.App.Services;
using Interfaces = Daldemex.JALVIREL.App.Interfaces;
using Platforms = Daldemex.JALVIREL.App.Platforms;

// ReSharper disable once CheckNamespace
namespace Microsoft.Maui.Hosting;

/// <summary>
/// Declared in Microsoft.Maui.Hosting so these extensions show up on MauiAppBuilder without an
/// extra using; each method returns the builder so calls chain.
/// </summary>
public static class MauiAppBuilderExtensions
{
	/// <summary>
	/// Register the pages
	/// </summary>
	public static MauiAppBuilder RegisterViews(this MauiAppBuilder mauiAppBuilder)
	{
		// Pages are transient, so every navigation gets a fresh page instance, while their view
		// models below are singletons and keep state across visits.
		mauiAppBuilder.Services.AddTransient<LoginPage>();
		mauiAppBuilder.Services.AddTransient<MainPage>();
		mauiAppBuilder.Services.AddTransient<SettingsPage>();
		mauiAppBuilder.Services.AddTransient<MessagePage>();
		mauiAppBuilder.Services.AddTransient<MeetingPage>();

		return mauiAppBuilder;
	}

	/// <summary>
	/// Register the popups.
	/// </summary>
	public static MauiAppBuilder RegisterPopups(this MauiAppBuilder mauiAppBuilder)
	{
		// Nothing is registered here yet; it returns the builder unchanged so the chain in
		// MauiProgram stays intact.
		return mauiAppBuilder;
	}

	/// <summary>
	/// Register the view models.
	/// </summary>
	public static MauiAppBuilder RegisterViewModels(this MauiAppBuilder mauiAppBuilder)
	{
		// The header's view model is transient, so each new header reads the user signed in now;
		// the others are singletons: one shared instance for the app's lifetime, so state
		// survives page recreation.
		mauiAppBuilder.Services.AddTransient<ViewModels.HeaderViewModel>();
		mauiAppBuilder.Services.AddSingleton<ViewModels.MenuViewModel>();
		mauiAppBuilder.Services.AddSingleton<ViewModels.LoginPageViewModel>();
		mauiAppBuilder.Services.AddSingleton<ViewModels.MeetingPageViewModel>();
		mauiAppBuilder.Services.AddSingleton<ViewModels.SettingsViewModel>();
		mauiAppBuilder.Services.AddSingleton<ViewModels.MainPageViewModel>();
		mauiAppBuilder.Services.AddSingleton<ViewModels.MessagePageViewModel>();
		mauiAppBuilder.Services.AddSingleton<ViewModels.ChatPopupViewModel>();

		return mauiAppBuilder;
	}

	/// <summary>
	/// Register the app services.
	/// </summary>
	public static MauiAppBuilder RegisterAppServices(this MauiAppBuilder mauiAppBuilder)
	{
		// HttpClientService konfigurieren
		mauiAppBuilder.Services.AddSingleton(sp => new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("JALVIREL_API_URL") ?? "https://api.sessions.example") });

		// Services are singletons and may be injected into the singleton view models without scope
		// issues.
		mauiAppBuilder.Services.AddSingleton<Services.IUserService, Services.UserService>();
		mauiAppBuilder.Services.AddSingleton<Services.IMeetingService, Services.MeetingService>();
		mauiAppBuilder.Services.AddSingleton<Services.IMessageService, Services.MessageService>();
		mauiAppBuilder.Services.AddSingleton<Services.IFileManager, Services.FileManager>();
		mauiAppBuilder.Services.AddSingleton<Services.IHttpClientService, Services.HttpClientService>();
		// Add brightness control service
		mauiAppBuilder.Services.AddSingleton<Services.IBrightnessService, Platforms.BrightnessService>();
		// Add Keyboard-Helper
		mauiAppBuilder.Services.AddSingleton<Interfaces.IKeyboardHelper, Platforms.KeyboardHelper>();
		// Add WakeLock-Service
		mauiAppBuilder.Services.AddSingleton<Services.IWakeLockService, Services.WakeLockService>();

		mauiAppBuilder.Services.AddSingleton<Services.ILocalSecureStorageService, Services.LocalSecureStorageService>(); // Add local secure storage service
		
		return mauiAppBuilder;
	}
}
