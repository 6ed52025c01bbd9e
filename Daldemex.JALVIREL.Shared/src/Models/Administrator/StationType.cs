/*
 * Three station types, implicitly 0 to 2, with DCP1000 as the default.
 */
namespace Daldemex.JALVIREL.Shared.Models.Administrator;

public enum StationType
{
    DCP1000,
    DCP2000,
    DCP2000W
}
