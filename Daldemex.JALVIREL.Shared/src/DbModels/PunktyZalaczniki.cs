/*
 * Mutable partial entity with an optional Pid, a required Czas timestamp, a required Nazwa and
 * three optional strings.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class PunktyZalaczniki
{
    public int Id { get; set; }

    public int? Pid { get; set; }

    public DateTime Czas { get; set; }

    public string Nazwa { get; set; } = null!;

    public string? Kod { get; set; }

    public string? Roz { get; set; }

    public string? Dkod { get; set; }
}
