/*
 * Three channels, implicitly 0 (Sms), 1 (Email) and 2 (Fcm).
 */
namespace Daldemex.JALVIREL.Shared.Enums;

public enum ChannelType
{
    Sms,
    Email,
    Fcm,
}
