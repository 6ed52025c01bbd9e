using Daldemex.JALVIREL.Shared.Models.Meeting;

namespace Daldemex.JALVIREL.Shared.Models.Hub;

/// <summary>
/// Pushed on the Group hub when a voting's status changes; CurrentVoting is null when none is open.
/// </summary>
public class GroupRefresh
{
    public ShowVotingViewModel CurrentVoting { get; set; }
}
