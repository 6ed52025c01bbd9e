using Daldemex.JALVIREL.Shared.Enums;

namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// A user on the speakers' list; Status is sent as its number.
/// </summary>
public class DiscussionDTO
{
    public int UId { get; set; }

    public DiscussionStatus Status { get; set; }
}
