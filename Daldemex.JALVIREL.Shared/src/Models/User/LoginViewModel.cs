namespace Daldemex.JALVIREL.Shared.Models.User;

/// <summary>
/// Login by name and password, or by a scanned QR code when Qrcode is set.
/// </summary>
public class LoginViewModel
{
    public string Login { get; set; }

    public string Password { get; set; }

    public string Qrcode { get; set; }
}
