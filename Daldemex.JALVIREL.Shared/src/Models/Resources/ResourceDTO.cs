/*
 * An item identified by Id with a display Name.
 */
namespace Daldemex.JALVIREL.Shared.Models.Resources;

public class ResourceDTO
{
    public int Id { get; set; }

    public string Name { get; set; }
}
