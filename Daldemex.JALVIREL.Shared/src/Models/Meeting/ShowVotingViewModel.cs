using Daldemex.JALVIREL.Shared.Enums;

namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// A voting as the tablet shows it: the answers to choose from or, at status 4, the results.
/// </summary>
public class ShowVotingViewModel
{
    public int Id { get; set; }

    public string VotingName { get; set; }

    public int Status { get; set; }

    public VotingMode Mode { get; set; }

    public bool IsOpenVoting { get; set; }

    public List<VotingResult> Results { get; set; } = new List<VotingResult>();

    public List<VotingUser> Users { get; set; } = new List<VotingUser>();
}
