/*
 * Holds a Style string and an Html string for each of Client, Admin, Wizualizacja and Portal,
 * keyed by AId.
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class UstawieniaCssHtml
{
    public int Id { get; set; }

    public int AId { get; set; }

    /// <summary>
    /// All eight strings stay null until assigned, despite their non-nullable types.
    /// </summary>
    public string StyleClient { get; set; } = null!;

    public string StyleAdmin { get; set; } = null!;

    public string StyleWizualizacja { get; set; } = null!;

    public string StylePortal { get; set; } = null!;

    public string HtmlClient { get; set; } = null!;

    public string HtmlAdmin { get; set; } = null!;

    public string HtmlWizualizacja { get; set; } = null!;

    public string HtmlPortal { get; set; } = null!;
}
