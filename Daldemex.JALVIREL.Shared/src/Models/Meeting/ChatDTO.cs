namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// One chat message of a meeting (PId); User and CreatedFormatedString are filled by the server.
/// </summary>
public class ChatDTO
{
    public int Id { get; set; }

    public int Uid { get; set; }

    public int PId { get; set; }

    public string Message { get; set; }

    public string User { get; set; }

    public string CreatedFormatedString { get; set; }
}
