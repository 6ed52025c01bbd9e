/*
 * Flat shape repeating several Uzytkownicy fields, such as Nazwisko, Email, Telefon, Status and
 * Kod, plus optional Uid and Grid.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class WidokUzytkownicy
{
    /// <summary>
    /// Uid is nullable and separate from the required Id.
    /// </summary>
    public int? Uid { get; set; }

    public int Id { get; set; }

    public string Nazwisko { get; set; } = null!;

    public string? Email { get; set; }

    public string? Telefon { get; set; }

    public DateTime? Czas { get; set; }

    public string? Ip { get; set; }

    public int? Pid { get; set; }

    public int? Aid { get; set; }

    public byte Status { get; set; }

    public string Kod { get; set; } = null!;

    public int? Grid { get; set; }
}
