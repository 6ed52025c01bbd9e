namespace Daldemex.JALVIREL.Shared.Models.Messages;

/// <summary>
/// File of a message (Mid), served as zalaczniki/{Aid}/messages/{Mid}/{Code}.{Extension}.
/// </summary>
public class MessagesAttachmentDTO
{
    public int Id { get; set; }

    public int Mid { get; set; }

    public string Name { get; set; }

    public string Code { get; set; }

    public string Extension { get; set; }
}
