/*
 * Holds a required Czas timestamp and integer Liczba, plus optional Aid, Typ and Pwid values.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class Transakcje
{
    public int Id { get; set; }

    public int? Aid { get; set; }

    public DateTime Czas { get; set; }

    public int Liczba { get; set; }

    public short? Typ { get; set; }

    public int? Pwid { get; set; }
}
