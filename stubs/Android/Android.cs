// Stand-in for the Android platform types (Mono.Android) that the app's Android files use.
namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }
}

namespace Android.Content
{
    public class Intent
    {
    }

    public static class Context
    {
        public const string InputMethodService = "input_method";
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
    }

    public enum ScreenOrientation
    {
        Landscape = 0,
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }
}

namespace Android.Views
{
    public class View
    {
        /// <summary>
        /// Always null here; Android gives null only for a view not attached to a window.
        /// </summary>
        public object WindowToken => null;

        public void ClearFocus()
        {
        }
    }

    public class WindowManagerLayoutParams
    {
        // -1: no override, the system brightness applies.
        public float ScreenBrightness { get; set; } = -1;

        /// <summary>
        /// Copies only ScreenBrightness, while Android's copyFrom copies the other layout fields
        /// too.
        /// </summary>
        public void CopyFrom(WindowManagerLayoutParams source) => ScreenBrightness = source.ScreenBrightness;
    }

    public class Window
    {
        private WindowManagerLayoutParams attributes = new();

        // Raised with the new screen brightness when setting Attributes changes it.
        public static event Action<float> BrightnessChanged;

        public View DecorView { get; } = new();

        public WindowManagerLayoutParams Attributes
        {
            get => attributes;
            set
            {
                var changed = value.ScreenBrightness != attributes.ScreenBrightness;
                attributes = value;
                if (changed)
                    BrightnessChanged?.Invoke(value.ScreenBrightness);
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
    }

    public class InputMethodManager
    {
        /// <summary>
        /// Does nothing and returns false here; Android hides the soft keyboard.
        /// </summary>
        public bool HideSoftInputFromWindow(object windowToken, HideSoftInputFlags flags) => false;
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant
    {
    }
}
