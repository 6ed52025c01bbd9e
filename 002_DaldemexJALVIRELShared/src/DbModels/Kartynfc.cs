namespace Daldemex.JALVIREL.Shared.DbModels;

/// <summary>
/// Navigation type of the user rows; it carries no columns of its own here.
/// </summary>
public partial class Kartynfc
{
}
