/*
 * Keeps values in platform secure storage as Base64 of their UTF-8 JSON and reads them back the
 * same way. The meeting and message services use it as their cache under keys such as "meetings"
 * and "messages".
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System.Text.Json;

namespace Daldemex.JALVIREL.App.Services
{
    public class LocalSecureStorageService : ILocalSecureStorageService
    {
        public async Task<T?> GetItem<T>(string key)
        {
            try
            {
                var encodedValue = await SecureStorage.Default.GetAsync(key);

                // A missing key gives default(T), the same result as a corrupt or undeserializable
                // value caught below, so callers cannot tell these cases apart.
                if (encodedValue == null)
                    return default;

                var value = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(encodedValue));

                return JsonSerializer.Deserialize<T>(value);
            }
            catch (Exception)
            {
            }
            return default;
        }

        public async Task SetItem<T>(string key, T value)
        {
            try
            {
                var stringValue = JsonSerializer.Serialize(value);
                var base64Value = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(stringValue));
                await SecureStorage.Default.SetAsync(key, base64Value);
            }
            catch (Exception)
            {
            }
        }

        public bool RemoveItem(string key)
        {
            return SecureStorage.Default.Remove(key);
        }
    }
}
