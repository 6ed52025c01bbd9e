/*
 * The three password entries as sent by the settings page's change command.
 */
namespace Daldemex.JALVIREL.Shared.Models.User;

public class ChangePassword
{
    public string OldPassword { get; set; }

    public string NewPassword { get; set; }

    public string RepeatNewPassword { get; set; }
}
