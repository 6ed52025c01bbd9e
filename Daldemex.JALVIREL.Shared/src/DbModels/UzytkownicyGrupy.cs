/*
 * Holds an Id with two optional integers, Uid and Grid.
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class UzytkownicyGrupy
{
    public int Id { get; set; }

    public int? Uid { get; set; }

    public int? Grid { get; set; }
}
