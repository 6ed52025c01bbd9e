namespace Daldemex.JALVIREL.Shared.Models.User;

/// <summary>
/// The signed-in participant as the app keeps it; Token goes with every request.
/// </summary>
public class ClientUserDTO
{
    public int Id { get; set; }

    public int Aid { get; set; }

    public string Name { get; set; }

    public string Lastname { get; set; }

    public bool DiscussionOn { get; set; }

    public bool ChatOn { get; set; }

    /// <summary>
    /// Null when no voting is open for the user's groups.
    /// </summary>
    public int? CurrentVotingId { get; set; }

    public List<int> Groups { get; set; } = new List<int>();

    public string Token { get; set; }
}
