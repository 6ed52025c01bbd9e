/*
 * Declares async typed get and set by string key, and a synchronous remove that returns a bool.
 */
using System.Threading.Tasks;

namespace Daldemex.JALVIREL.App.Services;

public interface ILocalSecureStorageService
{
    Task<T> GetItem<T>(string key);
    Task SetItem<T>(string key, T value);
    bool RemoveItem(string key);
}
