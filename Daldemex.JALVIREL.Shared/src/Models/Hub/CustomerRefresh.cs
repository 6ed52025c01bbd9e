using Daldemex.JALVIREL.Shared.Models.Meeting;

namespace Daldemex.JALVIREL.Shared.Models.Hub;

/// <summary>
/// Pushed on the Customer hub to an account when its chat, discussion or speakers change.
/// </summary>
public class CustomerRefresh
{
    public List<DiscussionDTO> DiscussionUsers { get; set; } = new List<DiscussionDTO>();

    public bool DiscussionOn { get; set; }

    public bool ChatOn { get; set; }
}
