/*
 * Mutable partial entity with an integer Id, an optional Pid, non-nullable strings and a byte
 * Status.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class Punkty
{
    public int Id { get; set; }

    public int? Pid { get; set; }

    public string Nazwa { get; set; } = null!;

    public short Kolejnosc { get; set; }

    public string Kod { get; set; } = null!;

    public byte Status { get; set; }

    public string Numer { get; set; } = null!;

    /// <summary>
    /// Jawny starts as true, not false, on every new instance.
    /// </summary>
    public bool Jawny { get; set; } = true;

    public DateTime? CzasAktywacji { get; set; }
}
