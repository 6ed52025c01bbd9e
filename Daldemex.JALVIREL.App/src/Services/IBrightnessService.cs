/*
 * Declares a float factor setter and a read-only current Brightness value.
 */
namespace Daldemex.JALVIREL.App.Services
{
    public interface IBrightnessService
    {
        void SetBrightness(float factor);
        float Brightness { get; }
    }
}
