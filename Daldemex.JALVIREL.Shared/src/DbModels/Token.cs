/*
 * Holds a Code with creation and expiry times; AdminId and UserId are both nullable, so neither is
 * required.
 */
using System;

namespace Daldemex.JALVIREL.Shared.DbModels;

public partial class Token
{
    public int Id { get; set; }

    public int? AdminId { get; set; }

    public int? UserId { get; set; }

    public string Code { get; set; } = null!;

    public DateTime ExpireAt { get; set; }

    public DateTime CreatedAt { get; set; }
}
