namespace Daldemex.JALVIREL.Shared.Enums;

/// <summary>
/// None is 0, so an unset voting mode reads as None.
/// </summary>
public enum VotingMode
{
    None,
    SimpleMajority,
    AbsoluteMajority,
    QualifiedMajority2_3,
    QualifiedMajority3_5
}
