using Daldemex.JALVIREL.Shared.Models.Meeting;

namespace Daldemex.JALVIREL.Shared.Models.Hub;

/// <summary>
/// Pushed on the Meeting hub when a meeting's points or chat change.
/// </summary>
public class MeetingRefresh
{
    public List<PointDTO> Points { get; set; } = new List<PointDTO>();

    public List<ChatDTO> Chat { get; set; } = new List<ChatDTO>();
}
