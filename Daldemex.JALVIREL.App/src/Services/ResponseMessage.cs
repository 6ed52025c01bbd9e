/*
 * Plain data holder for the main parts of an HTTP response, with the body already read into a
 * string.
 */
using System.Net;

namespace Daldemex.JALVIREL.App.Services
{
    public class ResponseMessage
    {
        public double Version { get; set; }
        public string? Content { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string? ReasonPhrase { get; set; }
        public bool IsSuccessStatusCode { get; set; }
    }
}
