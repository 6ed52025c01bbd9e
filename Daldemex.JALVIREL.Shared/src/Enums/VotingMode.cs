/*
 * Majority rules numbered from 0, with None as the default.
 */
namespace Daldemex.JALVIREL.Shared.Enums;

public enum VotingMode
{
    None,
    SimpleMajorityVoting,
    AbsoluteMajorityVoting,
    QualifiedMajority2_3Voting,
    QualifiedMajority3_5Voting,
    AllVotesCount
}
