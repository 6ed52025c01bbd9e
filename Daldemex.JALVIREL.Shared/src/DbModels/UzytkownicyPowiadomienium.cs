/*
 * Pairs required Czas and CzasZakonczenia timestamps with an optional Aid value.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class UzytkownicyPowiadomienium
{
    public int Id { get; set; }

    public int? Aid { get; set; }

    public DateTime Czas { get; set; }

    public DateTime CzasZakonczenia { get; set; }
}
