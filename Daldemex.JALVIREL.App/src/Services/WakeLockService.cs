/*
 * Dims the screen after a minute without activity and restores full brightness when Beep is
 * called. The constructor sets brightness to 1, records now as the last activity and starts a
 * background loop that checks once a second. Beep resets that timer, and both Beep and the loop
 * use _lastActiveTime.
 */
using Daldemex.JALVIREL.App.Interfaces;
namespace Daldemex.JALVIREL.App.Services
{
    public class WakeLockService : IWakeLockService
    {
        private readonly IBrightnessService _brightnessService;
        DateTime _lastActiveTime;

        public WakeLockService(IBrightnessService brightnessService)
        {
            _brightnessService = brightnessService;
            _brightnessService.SetBrightness(1);
            _lastActiveTime = DateTime.Now;
            WakeLockLoop();
        }

        public void Beep()
        {
            _lastActiveTime = DateTime.Now;
            _brightnessService.SetBrightness(1);
        }

        public void WakeLockLoop()
        {
            Task.Run(async () =>
            {
                while(true)
                {
                    try
                    {
                        var diff = DateTime.Now - _lastActiveTime;
                        // Example: a Beep at time t and a check at t plus 60 seconds gives 60, so
                        // the screen dims to 0.15.
                        if (diff.TotalSeconds >= 60)
                        {
                            // When the screen is already dimmed, nothing is sent to the main
                            // thread.
                            if (_brightnessService.Brightness != 0.15f)
                            {
                                // The window change is made on the main thread.
                                MainThread.InvokeOnMainThreadAsync(() =>
                                {
                                    _brightnessService.SetBrightness(0.15f);
                                });
                            }
                        }
                    }
                    catch
                    {
                    }
                    await Task.Delay(1000);
                }
            });
        }
    }
}
