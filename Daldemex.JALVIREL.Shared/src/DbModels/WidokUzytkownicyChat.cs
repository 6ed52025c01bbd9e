/*
 * Narrow shape exposing only an Id and a required Nazwisko.
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class WidokUzytkownicyChat
{
    public int Id { get; set; }

    public string Nazwisko { get; set; } = null!;
}
