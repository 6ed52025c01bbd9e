/*
 * Builds a voting panel inside a popup, with one button per non-secret answer from the view model,
 * each sized to share the screen height and colored by its answer text. Tapping a button beeps
 * through the current shell page's view model, sends the matching answer through the meeting
 * service, and clears the service's current voting only when the send reports success.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Graphics;
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using System.Net.Http.Json;
using System.Security.Cryptography;

namespace Daldemex.JALVIREL.App;

public partial class CurrentVoting : ContentView
{
    private readonly Popup _parent;
    private readonly ShowVotingViewModel _viewModel;
    private readonly HttpClient _httpClient;
    private readonly IUserService _userService;
    private readonly IMeetingService _meetingService;
    public CurrentVoting(ShowVotingViewModel viewModel, Popup popup, IServiceProvider serviceProvider)
    {
        InitializeComponent();
        // Screen height in device-independent units is pixels divided by density; 2400 px at
        // density 3 gives 800, minus 50 leaves 750.
        MainLayout.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 50;
        _parent = popup;
        _viewModel = viewModel;
        _httpClient = serviceProvider.GetService<HttpClient>();
        _userService = serviceProvider.GetService<IUserService>();
        _meetingService = serviceProvider.GetService<IMeetingService>();
        VotingName.Text = _viewModel.VotingName;


        var resultList = _viewModel.Results.Where(r => !r.IsSecret).ToList();
        // Buttons split the height left after reserving 200 units; 800 units with 4 answers gives
        // (800 - 200) / 4 = 150 each.
        double buttonHeight = (DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 200) / (resultList.Count());

        for (int i = 0; i < resultList.Count(); i++)
        {
            var style = this.GetButtonStyle(resultList[i].Name);
            var button = new Button
            {
                WidthRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density * 0.9,
                HeightRequest = buttonHeight,
                Text = resultList[i].Name,
                BackgroundColor = style.Background,
                TextColor = style.Text,
            };
            button.Clicked += async (s, e) => await this.BtnClick(s, e);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Buttons go in rows starting at 1, so the first grid row holds none of them.
            MainGrid.Add(button, 0, i + 1);
        }
    }



    public async Task BtnClick(object sender, EventArgs args)
    {
        var page = Shell.Current.CurrentPage;
        var viewModel = page.BindingContext as IWakeLockViewModel;
        viewModel.Beep();
        Button buttonSender = (Button)sender;
        // The answer is found again by button text in the full results, taking the first with that
        // name. A null response or a failed one leaves the current voting set.
        if ((await _meetingService.SendVote(_viewModel.Results.First(r => r.Name == buttonSender.Text)))?.IsSuccess == true)
        {
            _meetingService.CurrentVoting = null;
        }
    }

    public (Color Background, Color Text) GetButtonStyle(string answerName)
    {
        // Matching is exact and case-sensitive, so any other spelling gets the near-white default.
        return answerName switch
        {
            "ZA" or "JA" or "TAK" or "FOR" or "YES" or "DAFÜR" => (new Color(22, 140, 54), new Color(255, 255, 255)), // Green
            "NO" or "NIE" or "PRZECIW" or "AGAINST" or "DAGEGEN" or "NEIN" => (new Color(203, 64, 82), new Color(255, 255, 255)), // Red
            "WSTRZYMUJĘ SIĘ" or "I HOLD" or "ENTHALTEN" => (new Color(223, 223, 0), new Color(0, 0, 0)), // Yellow
            "NO ANSWER" or "NOT VOTED" or "BRAK ODPOWIEDZI" or "BRAK GŁOSU" or "KEINE ANTWORT" => (new Color(204, 204, 204), new Color(0, 0, 0)), // Gray
            "ABSENT" or "NIEOBECNY" or "ABWESEND" => (new Color(0, 0, 0), new Color(255, 255, 255)), // Black
            _ => (new Color(245, 245, 245), new Color(0, 0, 0)) // Default: White
        };
    }
}
