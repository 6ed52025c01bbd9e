namespace Daldemex.JALVIREL.Shared.Models;

/// <summary>
/// Push token of the device; null when the device has none.
/// </summary>
public record FcmToken(string Token);
