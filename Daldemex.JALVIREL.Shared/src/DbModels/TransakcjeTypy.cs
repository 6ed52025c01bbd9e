/*
 * Minimal partial entity pairing an integer Id with a required Nazwa string.
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class TransakcjeTypy
{
    public int Id { get; set; }

    public string Nazwa { get; set; } = null!;
}
