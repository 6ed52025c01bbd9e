// Stand-in for ZXing.Net.Maui (not served here): reader options, formats and detection results.
namespace ZXing.Net.Maui;

public class BarcodeReaderOptions
{
    public BarcodeFormats Formats { get; set; }
    public bool AutoRotate { get; set; }
    public bool Multiple { get; set; }
}

public enum BarcodeFormats
{
    All
}

public class BarcodeResult
{
    public string Value { get; init; }
}

public class BarcodeDetectionEventArgs : EventArgs
{
    public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;

    public BarcodeResult[] Results { get; }
}
