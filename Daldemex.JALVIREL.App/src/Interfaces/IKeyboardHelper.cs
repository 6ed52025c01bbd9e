/*
 * Declares one parameterless method, HideKeyboard, that returns nothing.
 */
namespace Daldemex.JALVIREL.App.Interfaces
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
