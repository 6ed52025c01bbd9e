/*
 * Declares one parameterless Beep method; what it does is left to implementers.
 */
namespace Daldemex.JALVIREL.App.Interfaces
{
    public interface IWakeLockViewModel
    {
        void Beep();
    }
}
