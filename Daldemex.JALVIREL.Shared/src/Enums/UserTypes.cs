/*
 * Values start at 1, so the default 0 names no type.
 */
namespace Daldemex.JALVIREL.Shared.Enums;

public enum UserTypes
{
    Admin = 1,
    AdminUser = 2,
    User = 3,
}
