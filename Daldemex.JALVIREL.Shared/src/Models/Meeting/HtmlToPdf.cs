namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// Request of api/meeting/getpdf.
/// </summary>
public class HtmlToPdf
{
}
