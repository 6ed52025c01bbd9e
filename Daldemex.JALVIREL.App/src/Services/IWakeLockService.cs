/*
 * Declares one parameterless Beep method, the same shape as IWakeLockViewModel.
 */
namespace Daldemex.JALVIREL.App.Services
{
    public interface IWakeLockService
    {

        void Beep();
    }
}
