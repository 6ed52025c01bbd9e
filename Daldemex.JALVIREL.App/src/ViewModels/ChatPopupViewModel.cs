/*
 * Backs the chat popup by loading a meeting's messages and sending the typed message, tagged with
 * the current user and meeting id. After either call, the whole message collection is replaced
 * with the list the service returns. Each replacement triggers OnChatMessagesChanged, which on the
 * main thread calls Beep on the current page's view model and pushes the list into the attached
 * ListView. GetChat must run before a send so that Id names the meeting.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Daldemex.JALVIREL.App.Extensions;
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.App.Resources;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using System.Collections.ObjectModel;

namespace Daldemex.JALVIREL.App.ViewModels;

public partial class ChatPopupViewModel : ObservableObject, IWakeLockService
{
    private readonly IMeetingService _meetingService;
    private readonly IUserService _userService;
    private readonly IWakeLockService _wakeLockService;

    [ObservableProperty] private int id;
    [ObservableProperty] private string message;
    [ObservableProperty] private ObservableCollection<ChatDTO> chatMessages;
    [ObservableProperty] private string placeholderText;
    [ObservableProperty] private string sendButtonText;

    public ListView ChatListView { get; set; }

    public ChatPopupViewModel(IMeetingService meetingService, IWakeLockService wakeLockService, IUserService userService)
    {
        _meetingService = meetingService;
        _userService = userService;
        _wakeLockService = wakeLockService;

        SetTexts();
    }

    public async Task GetChat(int id)
    {
        // Kept so later sends post to this meeting as PId.
        Id = id;
        var result = await _meetingService.GetChat(Id.ToString());

        // A null or failed result leaves the previously shown messages in place.
        if (result?.IsSuccess == true)
        {
            // Assigning a new collection, rather than adding items, is what fires
            // OnChatMessagesChanged.
            ChatMessages = new ObservableCollection<ChatDTO>(result.Data);
        }
    }

    [RelayCommand]
    private async Task SendButton_Clicked()
    {
        (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel).Beep();

        // Uid comes from the signed-in user held by the user service.
        var model = new ChatDTO { Message = Message, Uid = _userService.User.Id, PId = Id };
        var result = await _meetingService.UpdateChat(model);

        if (result?.IsSuccess == true)
        {
            ChatMessages = new ObservableCollection<ChatDTO>(result.Data);
            // Cleared only on success, so after a failed send the typed text stays for another
            // try.
            Message = string.Empty;
        }
    }

    public void Beep()
    {
        _wakeLockService.Beep();
    }

    public async Task SetTexts()
    {
        // Read from the resource strings in the UI culture current when the view model is built.
        PlaceholderText = Resources.Resources.YourMessage;
        SendButtonText = Resources.Resources.Send;
    }

    partial void OnChatMessagesChanged(ObservableCollection<ChatDTO> value)
    {
        // The returned task is not awaited, so the setter returns before the list view is updated.
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel).Beep();

            // ChatListView is set once the chat popup has been opened; before that only the
            // messages are kept.
            ChatListView?.ItemsSource = ChatMessages;
            // Runs after ItemsSource is assigned, so the newest message exists when scrolling.
            ChatListView?.ScrollToLast<ChatDTO>();
        });
    }
}
