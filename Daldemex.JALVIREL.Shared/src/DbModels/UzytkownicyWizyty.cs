/*
 * Holds a required Czas timestamp with optional Uid, Ip and Useragent values.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class UzytkownicyWizyty
{
    public int Id { get; set; }

    public int? Uid { get; set; }

    public DateTime Czas { get; set; }

    public string? Ip { get; set; }

    public string? Useragent { get; set; }
}
