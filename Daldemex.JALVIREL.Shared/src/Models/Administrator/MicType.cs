/*
 * Explicit values 0 to 5, where the last two names combine earlier ones.
 */
namespace Daldemex.JALVIREL.Shared.Models.Administrator;

public enum MicType
{
    NFC = 0,
    Voting = 1,
    Chairman = 2,
    Priorytet = 3,
    NFC_Voting = 4,
    Voting_Priorytet = 5
}
