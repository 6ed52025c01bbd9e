namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// File of an agenda point, served as zalaczniki/{Aid}/{Pid}/{Code}.{Extension}.
/// </summary>
public class AttachmentDTO
{
    public int Id { get; set; }

    public int Pid { get; set; }

    public string Name { get; set; }

    public string Code { get; set; }

    public string Extension { get; set; }
}
