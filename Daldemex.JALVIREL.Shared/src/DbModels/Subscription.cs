/*
 * Mutable partial entity pairing a Name with a decimal Price and an integer Licences count.
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class Subscription
{
    public int Id { get; set; }

    public string Name { get; set; } = null!;

    public decimal Price { get; set; }

    public int Licences { get; set; }
}
