namespace Daldemex.JALVIREL.Shared.Models.User;

/// <summary>
/// Culture code such as "de-DE", "en-US" or "pl-PL".
/// </summary>
public class LanguageRequest
{
    public string LangCode { get; set; }
}
