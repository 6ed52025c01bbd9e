/*
 * Declares async GET, POST, PUT and DELETE calls plus raw byte downloads and the base URL. POST,
 * PUT and DELETE each come in an untyped form and a form that returns a T.
 */
using System.Net.Http.Json;

namespace Daldemex.JALVIREL.App.Services;
public interface IHttpClientService
{
    Task<T> Get<T>(string uri);
    Task Post(string uri, object value);
    Task<T> Post<T>(string uri, object value);
    Task Put(string uri, object value);
    Task<T> Put<T>(string uri, object value);
    Task Delete(string uri);
    Task<T> Delete<T>(string uri);

    Task<byte[]> GetByteArrayAsync(string url);

    string GetBaseUrl();
}
