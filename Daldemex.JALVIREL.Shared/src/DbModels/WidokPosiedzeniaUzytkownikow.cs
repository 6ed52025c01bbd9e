/*
 * Flat read shape with a required Uid and an optional Grid; Start and Koniec are nullable, but
 * CzasDodania is required.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class WidokPosiedzeniaUzytkownikow
{
    public int Id { get; set; }

    public DateTime? Start { get; set; }

    public DateTime? Koniec { get; set; }

    public DateTime CzasDodania { get; set; }

    public string? Kod { get; set; }

    public string Nazwa { get; set; } = null!;

    public int? Aid { get; set; }

    /// <summary>
    /// Status is a short here, unlike the byte Status on Punkty and Uzytkownicy.
    /// </summary>
    public short Status { get; set; }

    public string Opis { get; set; } = null!;

    public string Wkod { get; set; } = null!;

    public string? Avlink { get; set; }

    public int Uid { get; set; }

    public int? Grid { get; set; }
}
