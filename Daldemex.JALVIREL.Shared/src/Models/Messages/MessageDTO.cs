/*
 * A message with its title, start time, HTML text and attachments; the attachment list starts
 * empty.
 */
namespace Daldemex.JALVIREL.Shared.Models.Messages;

public class MessageDTO
{
    public int Id { get; set; }

    public string Title { get; set; }

    public DateTime StartAt { get; set; }

    /// <summary>
    /// HTML shown as is.
    /// </summary>
    public string Text { get; set; }

    public List<MessagesAttachmentDTO> MbMessagesAttachments { get; set; } = new List<MessagesAttachmentDTO>();
}
