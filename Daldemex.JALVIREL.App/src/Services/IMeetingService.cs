/*
 * Declares async meeting, point, voting, resource, PDF, chat and discussion calls, each wrapping
 * its payload in a Response. It also holds shared mutable state: the current voting, the chat and
 * discussion flags, the discussion participants, the cached meetings and points, and whether the
 * voting popup should show. Points are stored as a list of lists, while GetMeetingPoints returns
 * one flat list.
 */
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Daldemex.JALVIREL.Shared.Models.Resources;
using Daldemex.JALVIREL.Shared.Models.Response;
using System.Collections.ObjectModel;

namespace Daldemex.JALVIREL.App.Services;

public interface IMeetingService
{
    ShowVotingViewModel? CurrentVoting { get; set; }

    bool IsChatEnabled { get; set; }
    bool IsDiscussionEnabled { get; set; }

    List<DiscussionDTO> DiscussionUsers { get; set; }

    /// <summary>
    /// An ObservableCollection raises change notifications, so bound views update when meetings are
    /// added or removed.
    /// </summary>
    ObservableCollection<MeetingDTO> Meetings { get; set; }
    List<List<PointDTO>> Points { get; set; }
    bool ShouldShowVotingPopup { get; set; }

    Task<Response<MeetingDTO>> Get(string id);
    Task<Response<List<MeetingDTO>>> GetAll();
    Task<Response<List<PointDTO>>> GetMeetingPoints(int id);
    Task<Response<VotingDTO>> GetVoting(int id);
    Task<Response<ShowVotingViewModel>> GetVotingViewModel(int id);
    Task<Response<object>> SendVote(VotingResult request);
    Task<Response<ResourceDTO>> GetResource(int id);

    Task<Response<byte[]>> GetPdf(HtmlToPdf request);

    /// <summary>
    /// The chat is fetched by a string id, while UpdateMaxChat takes an int.
    /// </summary>
    Task<Response<List<ChatDTO>>> GetChat(string pId);
    Task<Response<List<ChatDTO>>> UpdateChat(ChatDTO request);
    Task<Response<object>> UpdateMaxChat(int pId);

    /// <summary>
    /// Joining, leaving and querying all return a list of discussion participants.
    /// </summary>
    Task<Response<List<DiscussionDTO>>> JoinDiscussion();
    Task<Response<List<DiscussionDTO>>> LeaveDiscussion();
    Task<Response<List<DiscussionDTO>>> GetDiscussionUsers();
}
