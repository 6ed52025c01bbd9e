/*
 * Numbering starts at 1, so the default value 0 matches no named status.
 */
namespace Daldemex.JALVIREL.Shared.Enums;

public enum DiscussionStatus
{
    Rejected = 1,
    Waiting = 2,
    Approved = 3,
    Ended = 4
}
