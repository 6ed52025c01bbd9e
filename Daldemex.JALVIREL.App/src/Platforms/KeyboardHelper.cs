/*
 * Hides the Android soft keyboard for the main activity and drops focus from its window, so a
 * focused input does not bring the keyboard back.
 */
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using Daldemex.JALVIREL.App.Interfaces;

namespace Daldemex.JALVIREL.App.Platforms
{
    public class KeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var activity = MainActivity.Instance;
            if(activity.GetSystemService(Android.Content.Context.InputMethodService) is InputMethodManager inputMethodManager
                && activity is not null)
            {
                // The token of the currently focused view identifies the window whose keyboard is
                // hidden.
                var activityToken = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(activityToken, HideSoftInputFlags.None);
                // Clearing focus on the decor view removes focus from the input control that had
                // it.
                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
