/*
 * Two kinds: Normal is 0 and the default, and CheckingAttendance is 1.
 */
namespace Daldemex.JALVIREL.Shared.Enums;

public enum VotingType
{
    Normal,
    CheckingAttendance
}
