/*
 * Two states, with NonAttached at 0 and so the default.
 */
namespace Daldemex.JALVIREL.Shared.Models.Group;

public enum UserMembership
{
    NonAttached,
    Fraction
}
