using CommunityToolkit.Mvvm.ComponentModel;
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.Shared.Enums;
using Daldemex.JALVIREL.Shared.Models.Messages;

namespace Daldemex.JALVIREL.App.ViewModels;

[QueryProperty(nameof(Message), nameof(Message))]
public partial class MessagePageViewModel(IUserService userService, IFileManager fileManager, IWakeLockService wakeLockService) : ObservableObject, IWakeLockViewModel
{
    private readonly IUserService _userService = userService;
    private readonly IFileManager _fileManager = fileManager;
    private readonly IWakeLockService _wakeLockService = wakeLockService;

    private MessageDTO message;

    [ObservableProperty]
    private LoadingStatus currentState;

    /// <summary>
    /// Set by navigation. The state is set on every assignment, because the page starts in
    /// Loading and the same message may be opened twice, which raises no change.
    /// </summary>
    public MessageDTO Message
    {
        get => message;
        set
        {
            SetProperty(ref message, value);
            CurrentState = LoadingStatus.Finished;
        }
    }

    public async Task DownloadAndOpenFile(MessagesAttachmentDTO a)
    {
        // With Aid 7, Mid 3, Code "abc" and Extension "pdf", the paths are
        // "zalaczniki/7/messages/3/abc.pdf" and "messages/3/abc.pdf".
        await _fileManager.OpenFile($"zalaczniki/{_userService.User.Aid}/messages/{a.Mid}/{a.Code}.{a.Extension}", $"messages/{a.Mid}/{a.Code}.{a.Extension}");
    }

    public void Beep()
    {
        _wakeLockService.Beep();
    }
}
