/*
 * Explicit values; Unknown is 0, so an unset value reads as Unknown.
 */
namespace Daldemex.JALVIREL.Shared.Models.Administrator;

public enum DeviceType
{
    Unknown = 0,
    Microphone = 1,
    Remote = 2
}
