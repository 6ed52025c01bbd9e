using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Daldemex.JALVIREL.Shared.Models.User;

namespace Daldemex.JALVIREL.App.Services
{
    /// <summary>
    /// Every request carries the stored user's token as Bearer. The server answers a Response
    /// envelope also on errors, so bodies are read whatever the HTTP status.
    /// </summary>
    public class HttpClientService : IHttpClientService
    {
        private readonly HttpClient _httpClient;
        private readonly ILocalSecureStorageService _localStorageService;
        private static readonly JsonSerializerOptions _options = new()
        {
            PropertyNameCaseInsensitive = true,
            Converters = { new Helpers.StringConverter() }
        };

        public HttpClientService(HttpClient httpClient, ILocalSecureStorageService localStorageService)
        {
            _httpClient = httpClient;
            _localStorageService = localStorageService;
        }

        public Task<T> Get<T>(string uri) => Send<T>(HttpMethod.Get, uri);
        public Task Post(string uri, object value) => Send<object>(HttpMethod.Post, uri, value);
        public Task<T> Post<T>(string uri, object value) => Send<T>(HttpMethod.Post, uri, value);
        public Task Put(string uri, object value) => Send<object>(HttpMethod.Put, uri, value);
        public Task<T> Put<T>(string uri, object value) => Send<T>(HttpMethod.Put, uri, value);
        public Task Delete(string uri) => Send<object>(HttpMethod.Delete, uri);
        public Task<T> Delete<T>(string uri) => Send<T>(HttpMethod.Delete, uri);
        public Task<byte[]> GetByteArrayAsync(string url) => Send<byte[]>(HttpMethod.Get, url);

        public string GetBaseUrl() => _httpClient.BaseAddress?.ToString();

        private async Task<T> Send<T>(HttpMethod method, string uri, object value = null)
        {
            using var request = new HttpRequestMessage(method, uri);
            var token = (await _localStorageService.GetItem<ClientUserDTO>("user"))?.Token;
            if (!string.IsNullOrEmpty(token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (value != null)
                request.Content = JsonContent.Create(value, options: _options);

            try
            {
                using var response = await _httpClient.SendAsync(request);
                // Only GetByteArrayAsync asks for raw bytes; everything else is JSON.
                if (typeof(T) == typeof(byte[]))
                    return (T)(object)await response.Content.ReadAsByteArrayAsync();
                return await response.Content.ReadFromJsonAsync<T>(_options);
            }
            // No connection, or a reply without a JSON body, gives null, as the services' nullable
            // results expect.
            catch (Exception e) when (e is HttpRequestException or JsonException)
            {
                return default;
            }
        }
    }
}
