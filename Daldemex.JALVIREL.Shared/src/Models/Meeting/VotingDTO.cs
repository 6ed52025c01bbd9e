/*
 * Voting of a point: its chip shows Name, and a tap passes Id.
 */
namespace Daldemex.JALVIREL.Shared.Models.Meeting;

public class VotingDTO
{
    public int Id { get; set; }

    public string Name { get; set; }

    public int Status { get; set; }
}
