namespace Daldemex.JALVIREL.Shared.Models.Response;

/// <summary>
/// Text the server wants shown to the user, for example why a login failed.
/// </summary>
public class Alert
{
    public string Message { get; set; }
}
