/*
 * A meeting with its start time and agenda points; Points starts as an empty list.
 */
namespace Daldemex.JALVIREL.Shared.Models.Meeting;

public class MeetingDTO
{
    public int Id { get; set; }

    public string Name { get; set; }

    public DateTime Start { get; set; }

    public List<PointDTO> Points { get; set; } = new List<PointDTO>();
}
