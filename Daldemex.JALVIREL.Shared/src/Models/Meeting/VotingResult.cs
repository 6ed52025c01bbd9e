namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// One answer of a voting with its count and voters; sent back as the vote for that answer.
/// </summary>
public class VotingResult
{
    public int VotingId { get; set; }

    public int AnswerId { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Secret answers are counted but not offered as a button.
    /// </summary>
    public bool IsSecret { get; set; }

    public int Count { get; set; }

    public List<int> UsersIds { get; set; } = new List<int>();
}
