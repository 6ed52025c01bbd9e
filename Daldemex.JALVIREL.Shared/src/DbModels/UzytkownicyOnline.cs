/*
 * Stores Start and Koniec times for an optional Uid, plus a nullable Aktywny flag.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class UzytkownicyOnline
{
    public int Id { get; set; }

    public int? Uid { get; set; }

    public DateTime Start { get; set; }

    public DateTime Koniec { get; set; }

    public bool? Aktywny { get; set; }
}
