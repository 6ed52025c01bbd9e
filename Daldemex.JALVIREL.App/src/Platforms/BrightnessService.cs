/*
 * Reads and sets the screen brightness of the main activity's window through a copy of its layout
 * attributes, so the setting applies to this window only.
 */
using Android.Views;
using Daldemex.JALVIREL.App.Services;

namespace Daldemex.JALVIREL.App.Platforms
{
    public class BrightnessService : IBrightnessService
    {
        public float Brightness => this.GetBrightness();


        private float GetBrightness()
        {
            var win = MainActivity.Instance.Window;

            WindowManagerLayoutParams lp = new WindowManagerLayoutParams();
            lp.CopyFrom(win.Attributes);
            // The value runs from 0 to 1, or is negative while the window follows the system
            // brightness.
            return lp.ScreenBrightness;
        }

        public void SetBrightness(float brightness)
        {
            var win = MainActivity.Instance.Window;

            WindowManagerLayoutParams lp = new WindowManagerLayoutParams();
            lp.CopyFrom(win.Attributes);
            lp.ScreenBrightness = brightness;
            // Assigning the edited copy back is what makes Android apply the change.
            win.Attributes = lp;
        }
    }
}
