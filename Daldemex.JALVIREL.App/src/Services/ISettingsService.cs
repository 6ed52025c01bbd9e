/*
 * Exposes the app's current Page as a settable property.
 */
namespace Daldemex.JALVIREL.App.Services;

public interface ISettingsService
{
    Page CurrentPage { get; set; }
}
