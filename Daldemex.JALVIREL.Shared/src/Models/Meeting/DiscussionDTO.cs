namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// A user on the speakers' list; Status holds a DiscussionStatus number.
/// </summary>
public class DiscussionDTO
{
    public int UId { get; set; }

    public int Status { get; set; }
}
