namespace Daldemex.JALVIREL.Shared.Models.Meeting.Enums;

/// <summary>
/// Sent as a number in PointDTO.Status; only one point of a meeting is OPEN at a time.
/// </summary>
public enum PointStatus
{
    WAITING,
    OPEN,
    CLOSED
}
