// Stand-in for ZXing.Net.Maui (not served here): the camera view; it decodes the grey frames handed to it with ZXing.Net.
using Microsoft.Maui.Controls;

namespace ZXing.Net.Maui.Controls;

public class CameraBarcodeReaderView : View
{
    public BarcodeReaderOptions Options { get; set; } = new();

    public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

    public void HandleFrame(byte[] luminances, int width, int height)
    {
        var reader = new BarcodeReaderGeneric { AutoRotate = Options.AutoRotate };
        var results = reader.DecodeMultiple(new RGBLuminanceSource(luminances, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        if (results == null || results.Length == 0)
            return;
        BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(results.Select(r => new BarcodeResult { Value = r.Text }).ToArray()));
    }
}

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
}
