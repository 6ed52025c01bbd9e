// Stand-in for ZXing.Net.Maui (not served here): the camera view; it decodes the grey frames handed to it with ZXing.Net.
using System.Numerics;
using Microsoft.Maui.Controls;

namespace ZXing.Net.Maui.Controls;

public class CameraBarcodeReaderView : View
{
    public BarcodeReaderOptions Options { get; set; } = new();

    public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

    public void HandleFrame(byte[] luminances, int width, int height)
    {
        var options = Options ?? new BarcodeReaderOptions();
        var reader = new BarcodeReaderGeneric { AutoRotate = options.AutoRotate };
        // All keeps ZXing's own default set, which leaves out formats such as PHARMA_CODE that read noise.
        if (options.Formats != BarcodeFormats.All)
            reader.Options.PossibleFormats = Enum.GetValues<BarcodeFormat>()
                .Where(f => BitOperations.IsPow2((int)f) && ((int)options.Formats & (int)f) != 0).ToList();
        var source = new RGBLuminanceSource(luminances, width, height, RGBLuminanceSource.BitmapFormat.Gray8);
        var results = options.Multiple
            ? reader.DecodeMultiple(source)
            : reader.Decode(source) is { } one ? new[] { one } : null;
        if (results == null || results.Length == 0)
            return;
        BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(results
            .Select(r => new BarcodeResult { Value = r.Text, Format = (BarcodeFormats)r.BarcodeFormat }).ToArray()));
    }
}

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
}
