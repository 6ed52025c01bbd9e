/*
 * Three states, with Loading at 0 and therefore the default value.
 */
namespace Daldemex.JALVIREL.Shared.Enums;

public enum LoadingStatus 
{
    Loading,
    Finished,
    Error
}
