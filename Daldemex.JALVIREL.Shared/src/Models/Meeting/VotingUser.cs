/*
 * A voter's id and display name, as listed in ShowVotingViewModel.Users.
 */
namespace Daldemex.JALVIREL.Shared.Models.Meeting;

public class VotingUser
{
    public int UserId { get; set; }

    public string UserName { get; set; }
}
