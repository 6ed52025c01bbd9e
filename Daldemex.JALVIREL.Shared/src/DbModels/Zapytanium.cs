/*
 * Records Ip, Plik and Qs strings with a Czas timestamp; every field is required except Uid.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class Zapytanium
{
    public int Id { get; set; }

    public string Ip { get; set; } = null!;

    public DateTime Czas { get; set; }

    public string Plik { get; set; } = null!;

    public string Qs { get; set; } = null!;

    public int? Uid { get; set; }
}
