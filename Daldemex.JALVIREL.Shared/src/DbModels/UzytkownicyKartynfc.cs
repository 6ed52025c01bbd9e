/*
 * Links one Uzytkownicy (User, Uid) to one Kartynfc (Nfc, Nfcid); Uzytkownicy.UserNfcs holds these
 * rows.
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class UzytkownicyKartynfc
{
    public int Id { get; set; }

    public int? Uid { get; set; }

    public int? Nfcid { get; set; }

    public virtual Kartynfc? Nfc { get; set; }

    public virtual Uzytkownicy? User { get; set; }
}
