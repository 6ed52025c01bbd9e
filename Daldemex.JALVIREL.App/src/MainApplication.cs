/*
 * Android application class built by the runtime through the JNI handle constructor; it creates
 * the MAUI app by delegating to MauiProgram.CreateMauiApp.
 */
using System;
using Android.App;
using Android.Runtime;

namespace Daldemex.JALVIREL.App
{
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
