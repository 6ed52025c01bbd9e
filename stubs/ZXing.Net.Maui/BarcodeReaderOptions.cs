// Stand-in for ZXing.Net.Maui (not served here): reader options, formats and detection results.
namespace ZXing.Net.Maui;

public class BarcodeReaderOptions
{
    public BarcodeFormats Formats { get; set; } = BarcodeFormats.All;
    public bool AutoRotate { get; set; }
    public bool Multiple { get; set; }
}

// Bits as in ZXing.BarcodeFormat.
[Flags]
public enum BarcodeFormats
{
    QrCode = 0x800,
    All = 0x1FFFFF
}

public class BarcodeResult
{
    public string Value { get; init; }
    public BarcodeFormats Format { get; init; }
}

public class BarcodeDetectionEventArgs : EventArgs
{
    public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;

    public BarcodeResult[] Results { get; }
}
