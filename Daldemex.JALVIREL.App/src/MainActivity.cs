/*
 * Android entry activity that hosts the MAUI app in landscape only. The listed configuration
 * changes reach the running activity instead of recreating it. Both the launch intent and any
 * later intents go through HandleIntent, and the activity saves itself in a static Instance after
 * creation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Microsoft.Maui;

namespace Daldemex.JALVIREL.App
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Landscape)]
    public class MainActivity : MauiAppCompatActivity
    {
        internal static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Handle potential intent data
            HandleIntent(Intent);

            // Set after base.OnCreate and HandleIntent, so code reading Instance during those
            // calls sees null or the previously created activity.
            Instance = this;
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Handle new intents while running the app
            HandleIntent(intent);
        }

        private static void HandleIntent(Intent intent)
        {
        }
    }
}
