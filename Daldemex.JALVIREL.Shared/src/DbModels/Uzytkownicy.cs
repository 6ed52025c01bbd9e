/*
 * Mutable partial entity with many scalar fields and four navigation collections, each initialised
 * to an empty HashSet so a new instance never starts with a null collection. The required strings
 * Nazwisko, Kod and Skod use null! and stay null until they are set, while most other fields are
 * nullable and may stay unset.
 */
using System;
using System.Collections.Generic;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class Uzytkownicy
{
    public int Id { get; set; }

    public string Nazwisko { get; set; } = null!;

    public string? Login { get; set; }

    public string? Email { get; set; }

    public string? Prefix { get; set; }

    public string? Telefon { get; set; }

    public string Kod { get; set; } = null!;

    public int? Pid { get; set; }

    public DateTime CzasUtworzenia { get; set; }

    public byte Status { get; set; }

    public string Skod { get; set; } = null!;

    public DateTime? CzasZakonczenia { get; set; }

    public string? SumaKontrolna { get; set; }

    public string? Ip { get; set; }

    public int? Aid { get; set; }

    public string? Pass { get; set; }

    public string? Autokod { get; set; }

    public string? Qrcode { get; set; }

    public string? Ptoken { get; set; }

    /// <summary>
    /// Lglosow is a decimal rather than an integer, so fractional values fit.
    /// </summary>
    public decimal Lglosow { get; set; }

    public DateTime? OstatnieLogowanie { get; set; }

    public int Wizyty { get; set; }

    public string? Enckey { get; set; }

    /// <summary>
    /// Passchanged is a plain bool that defaults to false, whereas Aktywny below is nullable and
    /// may be unset.
    /// </summary>
    public bool Passchanged { get; set; }

    public bool? Aktywny { get; set; }

    public string? Lang { get; set; }

    public short Type { get; set; }

    public string? Fcm { get; set; }

    public int? Membership { get; set; }

    public string? PoliticalParty { get; set; }

    public string? Function { get; set; }

    /// <summary>
    /// HashSet compares elements by the element type's equality, so adding the same instance twice
    /// keeps only one copy.
    /// </summary>
    public virtual ICollection<Dyskusja> Dyskusjas { get; set; } = new HashSet<Dyskusja>();

    public virtual ICollection<MbMessageSeen> MbMessageSeens { get; set; } = new HashSet<MbMessageSeen>();

    public virtual ICollection<MbUserDevice> MbUserDevices { get; set; } = new HashSet<MbUserDevice>();

    public virtual ICollection<UzytkownicyKartynfc> UserNfcs { get; set; } = new HashSet<UzytkownicyKartynfc>();
}
