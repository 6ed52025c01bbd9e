/*
 * View model of the main page. It builds three lists from the meeting and message services'
 * collections: current meetings, archived meetings and current messages. It also sets their titles
 * in the user's culture. SetTexts shows what is cached first, runs both GetAll calls concurrently,
 * then rebuilds the lists; CurrentState tells the lists whether to show skeletons.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.Shared.Enums;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Daldemex.JALVIREL.Shared.Models.Messages;
using System.Collections.ObjectModel;

namespace Daldemex.JALVIREL.App.ViewModels;

public partial class MainPageViewModel(MenuViewModel menuViewModel, IMeetingService meetingService, IMessageService messageService, IWakeLockService wakeLockService) : ObservableObject, IWakeLockViewModel
{
    private readonly MenuViewModel _menuViewModel = menuViewModel;
    private readonly IMeetingService _meetingService = meetingService;
    private readonly IMessageService _messageService = messageService;
    private readonly IWakeLockService _wakeLockService = wakeLockService;

    [ObservableProperty]
    private string currentMeetingsTitle;
    [ObservableProperty]
    private ObservableCollection<MeetingDTO> currentMeetings;
    [ObservableProperty]
    private string currentMessagesTitle;
    [ObservableProperty]
    private ObservableCollection<MessageDTO> currentMessages;
    [ObservableProperty]
    private string archiveMeetingsTitle;
    [ObservableProperty]
    private ObservableCollection<MeetingDTO> archiveMeetings;
    [ObservableProperty]
    private LoadingStatus currentState;

    /// <summary>
    /// Runs on every navigation to the page: texts in the user's language, then the lists.
    /// </summary>
    public async Task SetTexts()
    {
        // SetCulture runs before the resources are read, so the titles come out in the selected
        // language.
        _menuViewModel.SetCulture();
        CurrentMeetingsTitle = Resources.Resources.CurrentMeetings;
        CurrentMessagesTitle = Resources.Resources.CurrentMessages;
        ArchiveMeetingsTitle = Resources.Resources.ArchiveMeetings;

        // The cached lists show at once; skeletons only while there is nothing cached.
        ShowLists();
        // With nothing cached the state is Loading until both fetches end; with, for example, two
        // cached meetings and no messages it is Finished at once.
        CurrentState = _meetingService.Meetings.Any() || _messageService.Messages.Any() ? LoadingStatus.Finished : LoadingStatus.Loading;
        // If either call throws, WhenAll rethrows and the state stays as set above.
        await Task.WhenAll(_meetingService.GetAll(), _messageService.GetAll());
        ShowLists();
        CurrentState = LoadingStatus.Finished;
    }

    private void ShowLists()
    {
        // A meeting starting today or later is current; one that started before today is archived.
        CurrentMeetings = new ObservableCollection<MeetingDTO>(_meetingService.Meetings.Where(m => m.Start >= DateTime.Today));
        ArchiveMeetings = new ObservableCollection<MeetingDTO>(_meetingService.Meetings.Where(m => m.Start < DateTime.Today));
        CurrentMessages = new ObservableCollection<MessageDTO>(_messageService.Messages);
    }

    public async Task ShowBackButtonMessage()
    {
        _menuViewModel.SetCulture();
        await Toast.Make(Resources.Resources.BackButtonMessage, ToastDuration.Short, 14).Show();
    }

    public void Beep()
    {
        _wakeLockService.Beep();
    }
}
