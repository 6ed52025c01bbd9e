/*
 * Holds an Id with two optional integers, Uid and Pid.
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class UzytkownicyPiloty
{
    public int Id { get; set; }

    public int? Uid { get; set; }

    public int? Pid { get; set; }
}
