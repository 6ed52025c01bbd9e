namespace Daldemex.JALVIREL.Shared.Models.Meeting;

/// <summary>
/// Request of api/meeting/getpdf, which no screen of the app sends.
/// </summary>
public class HtmlToPdf
{
}
