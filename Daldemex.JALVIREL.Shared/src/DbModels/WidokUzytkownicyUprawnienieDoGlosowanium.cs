/*
 * Pairs a required Uid with an optional Gid.
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class WidokUzytkownicyUprawnienieDoGlosowanium
{
    public int Uid { get; set; }

    public int? Gid { get; set; }
}
