/*
 * Holds the state of one meeting page: its agenda points, a loading status and a refresh flag,
 * loaded from the meeting service for the Meeting query property. Building the object starts a
 * SignalR connection to the HTTP client's base address plus "Meeting". The connection sends
 * JoinMeetingAsync with the meeting id and retries after it closes. On each "RefreshMeeting"
 * message it copies the pushed points into the service's cached meeting, rebuilds ListItems and
 * replaces the chat popup's messages. Attachments open through the file manager, and a voting
 * popup replaces any popup already shown.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Daldemex.JALVIREL.App.Extensions;
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.Shared.Enums;
using Daldemex.JALVIREL.Shared.Models.Hub;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Windows.Input;

namespace Daldemex.JALVIREL.App.ViewModels;

[QueryProperty(nameof(Meeting), nameof(Meeting))]
public partial class MeetingPageViewModel
 : ObservableObject, IWakeLockViewModel
{
    #region Private fields

    readonly IServiceProvider _serviceProvider;
    readonly IMeetingService _meetingService;
    readonly IUserService _userService;
    readonly IFileManager _fileManager;
    readonly HttpClient _httpClient;
    readonly IWakeLockService _wakeLockService;

    HubConnection? _hubConnectionMeeting;

    #endregion

    #region Popups

    /// <summary>
    /// The single popup tracked here; ShowVoting closes it before showing another.
    /// </summary>
    public Popup? CurrentPopup { get; set; }

    #endregion


    public MeetingPageViewModel(
        IServiceProvider serviceProvider,
        IMeetingService meetingService,
        IUserService userService,
        IFileManager fileManager,
        HttpClient httpClient,
        IWakeLockService wakeLockService
    )
    {
        _serviceProvider = serviceProvider;
        _meetingService = meetingService;
        _userService = userService;
        _fileManager = fileManager;
        _httpClient = httpClient;
        _wakeLockService = wakeLockService;

        ListItems = new ObservableCollection<PointDTO>();

        // Stays Loading until GetMeetingPoints completes.
        CurrentState = LoadingStatus.Loading;

        // Not awaited, so the constructor returns while the connection is still starting.
        StartSignalRHubs();
    }

    #region Observable properties
    [ObservableProperty]
    private ObservableCollection<PointDTO> listItems;
    [ObservableProperty]
    private MeetingDTO? meeting;

    [ObservableProperty]
    private LoadingStatus currentState;

    [ObservableProperty]
    private bool isRefreshing;

    #endregion

    #region Commands
    [RelayCommand]
    public async Task GetMeetingPoints()
    {
       // The loaded points are read back from the service's Meetings cache, not returned here.
       await _meetingService.GetMeetingPoints(Meeting.Id);

        // A new collection is assigned so the property change fires; an uncached meeting or null
        // points give an empty list.
        ListItems = new ObservableCollection<PointDTO>(_meetingService.Meetings.FirstOrDefault(m => m.Id == Meeting.Id)?.Points ?? new List<PointDTO>());

        CurrentState = LoadingStatus.Finished;
    }

    /// <summary>
    /// Each read builds a new Command; IsRefreshing drives the refresh indicator until the reload
    /// ends.
    /// </summary>
    public ICommand RefreshCommand => new Command(async () =>
    {
        IsRefreshing = true;
        await GetMeetingPoints();
        IsRefreshing = false;
    });
    #endregion

    public async Task DownloadAndOpenFile(AttachmentDTO a)
    {

            // The first path prefixes the second with zalaczniki and the user's Aid; Pid 7, Code
            // abc and Extension pdf give 7/abc.pdf.
            _fileManager.OpenFile($"zalaczniki/{_userService.User.Aid}/{a.Pid}/{a.Code}.{a.Extension}", $"{a.Pid}/{a.Code}.{a.Extension}");

    }

    /// <summary>
    /// False when the connection is null or in any state but Connected.
    /// </summary>
    public bool IsMeetingConnected => _hubConnectionMeeting?.State == HubConnectionState.Connected;

    partial void OnMeetingChanged(MeetingDTO? value)
    {
        // The view model outlives its page, so a meeting opened later is joined on the running
        // connection.
        if (IsMeetingConnected)
            _hubConnectionMeeting.SendAsync("JoinMeetingAsync", value.Id.ToString());
    }

    private async Task StartSignalRHubs()
    {
        _hubConnectionMeeting = new HubConnectionBuilder().WithUrl($"{_httpClient.BaseAddress?.ToString()}Meeting").Build(); 
        await _hubConnectionMeeting.StartUntilConnectedAsync();
        await _hubConnectionMeeting.SendAsync("JoinMeetingAsync", Meeting.Id.ToString());
        _hubConnectionMeeting.Closed += async (error) =>
        {
            // Up to 99 attempts, waiting i seconds after each one that fails or leaves the
            // connection unconnected (1 s, 2 s, …), stopping at the first connected one.
            for (int i = 1; i < 100; i++)
            {
                try
                {
                    await _hubConnectionMeeting.StartAsync();
                    await _hubConnectionMeeting.SendAsync("JoinMeetingAsync", Meeting.Id.ToString());
                    if (IsMeetingConnected)
                    {
                        break;
                    }
                }
                catch { }
                await Task.Delay(i * 1000);

            }

        };
        _hubConnectionMeeting.On<MeetingRefresh>("RefreshMeeting", async (context) =>
        {
            // Only a cached meeting gets the new points; the chat update below runs either way.
            if (_meetingService.Meetings.Any(m => m.Id == Meeting.Id))
            {
                var meetings = _meetingService.Meetings;
                meetings.FirstOrDefault(m => m.Id == Meeting.Id).Points = context.Points;
                _meetingService.Meetings = new ObservableCollection<MeetingDTO>(meetings);
                ListItems = new ObservableCollection<PointDTO>(_meetingService.Meetings.FirstOrDefault(m => m.Id == Meeting.Id)?.Points ?? new List<PointDTO>());
            }

            // The chat view model comes from the container and receives the full chat from the
            // message.
            var popup = _serviceProvider.GetService<ChatPopupViewModel>();
            popup.ChatMessages = new ObservableCollection<ChatDTO>(context.Chat);
        });
    }

    #region Wakelock logic

    
    public void Beep()
    {
        _wakeLockService.Beep();
    }
    #endregion

    public async Task ShowVoting(int id)
    {
        var model = await _meetingService.GetVotingViewModel(id);
        // Nothing is shown unless the service reports success.
        if (model?.IsSuccess == true)
        {
            _meetingService.CurrentVoting = model.Data;   
            // Errors while closing the old popup are swallowed so the new one still opens.
            try
            {
                if(CurrentPopup != null)
                {
                    CurrentPopup.Close();
                }
            }
            catch { }

                CurrentPopup = new VotingPopup(_serviceProvider);
                ((VotingPopup)CurrentPopup).LoadData();
            // Clears the field so a later ShowVoting doesn't close this popup again.
            CurrentPopup.Closed += (s, e) =>
            {
                CurrentPopup = null;
            };
            Shell.Current.ShowPopup(CurrentPopup);
        }
    }
}
