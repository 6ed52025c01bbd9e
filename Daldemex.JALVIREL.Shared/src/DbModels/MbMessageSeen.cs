namespace Daldemex.JALVIREL.Shared.DbModels;

/// <summary>
/// Navigation type of the user rows.
/// </summary>
public partial class MbMessageSeen
{
}
