namespace Daldemex.JALVIREL.Shared.Models.Response;

/// <summary>
/// Envelope of every api answer; success follows the HTTP-like status code (2xx).
/// </summary>
public class Response<T>
{
    public int StatusCode { get; set; }

    public T Data { get; set; }

    public Alert Alert { get; set; }

    public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
}
