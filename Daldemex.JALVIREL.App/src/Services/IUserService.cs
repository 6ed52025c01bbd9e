/*
 * Declares the user and language state together with login, refresh, language and password
 * changes, Firebase messaging token registration and logout. Initialize and SetUser are the async
 * ways it provides to populate User.
 */
using Daldemex.JALVIREL.Shared.Models.Administrator;
using Daldemex.JALVIREL.Shared.Models.Response;
using Daldemex.JALVIREL.Shared.Models.User;

namespace Daldemex.JALVIREL.App.Services;

public interface IUserService
{
    ClientUserDTO User { get; }
    string Lang { get; }
    Task Initialize();
    Task SetUser(ClientUserDTO user);

    Task<Response<ClientUserDTO>> Login(LoginViewModel request);
    Task<Response<ClientUserDTO>> Refresh();
    Task<Response<object>> SetLanguage(LanguageRequest request);
    Task<Response<object>> ChangePassword(ChangePassword request);
    Task SetFcmToken(string fcmToken);
    Task Logout();
}
