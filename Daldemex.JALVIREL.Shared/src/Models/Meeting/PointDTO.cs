using Daldemex.JALVIREL.Shared.Models.Meeting.Enums;

namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// Agenda point; Status is sent as its number.
/// </summary>
public class PointDTO
{
    public int Id { get; set; }

    public string Number { get; set; }

    public string Name { get; set; }

    public PointStatus Status { get; set; }

    public List<AttachmentDTO> Attachments { get; set; } = new List<AttachmentDTO>();

    public List<VotingDTO> Votings { get; set; } = new List<VotingDTO>();
}
