/*
 * Keeps the signed-in user and the UI language, backed by secure local storage and the server API.
 * Initialize restores both from storage. Login, Refresh and SetUser then replace the user, store
 * it under the "user" key and copy its discussion and chat flags into the shared meeting service.
 * Login and Refresh also load the user's current voting into that service. Logout clears the user
 * and returns to the login page.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Daldemex.JALVIREL.Shared.Models;
using Daldemex.JALVIREL.Shared.Models.Administrator;
using Daldemex.JALVIREL.Shared.Models.Response;
using Daldemex.JALVIREL.Shared.Models.User;

namespace Daldemex.JALVIREL.App.Services
{
    public class UserService:IUserService
    {
        private readonly IHttpClientService _httpClientService;
        private readonly ILocalSecureStorageService _localStorageService;
        private readonly IMeetingService _meetingService;
        /// <summary>
        /// Storage keys; changing them means values stored under the old keys are no longer found.
        /// </summary>
        private const string _userKey = "user";
        private const string _langKey = "lang";

        public UserService(IHttpClientService httpClientService, ILocalSecureStorageService localStorageService, IMeetingService meetingService)
        {
            _httpClientService = httpClientService;
            _localStorageService = localStorageService;
            _meetingService = meetingService;
        }

        /// <summary>
        /// Null until Initialize finds a stored user or a login succeeds, and set back to null by
        /// Logout.
        /// </summary>
        public ClientUserDTO User { get; private set; }

        public string Lang { get; private set; }

        public async Task Initialize()
        {
            User = await _localStorageService.GetItem<ClientUserDTO>(_userKey);
            string lang = await _localStorageService.GetItem<string>(_langKey);
            // Falls back to "de-DE" when no language was stored or the stored value is empty.
            Lang = string.IsNullOrEmpty(lang) ? "de-DE" : lang;
            
        }

        public async Task<Response<ClientUserDTO>> Login(LoginViewModel request)
        {
            var response = await _httpClientService.Post<Response<ClientUserDTO>>("api/user/login", request);
            // On a failed or null response the user, storage and meeting flags keep their earlier
            // values, and the response is returned as is.
            if (response?.IsSuccess == true)
            {
                User = response?.Data;
                await _localStorageService.SetItem(_userKey, User);
                _meetingService.IsDiscussionEnabled = User.DiscussionOn;
                _meetingService.IsChatEnabled = User.ChatOn;
                // With no current voting, CurrentVoting in the meeting service is left unchanged.
                if (response?.Data?.CurrentVotingId != null)
                {
                    var voting = await _meetingService.GetVotingViewModel((response?.Data?.CurrentVotingId).Value);
                    // A failed voting fetch does not fail the login; only CurrentVoting stays
                    // unchanged.
                    if (voting?.IsSuccess == true)
                    {
                        _meetingService.CurrentVoting = voting.Data;
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Handles success the same way as Login, but fetches the user with a GET and no request
        /// body.
        /// </summary>
        public async Task<Response<ClientUserDTO>> Refresh()
        {
            var response = await _httpClientService.Get<Response<ClientUserDTO>>("api/user/refresh");
            if (response?.IsSuccess == true)
            {
                User = response?.Data;
                await _localStorageService.SetItem(_userKey, User);
                _meetingService.IsDiscussionEnabled = User.DiscussionOn;
                _meetingService.IsChatEnabled = User.ChatOn;
                if (response?.Data?.CurrentVotingId != null)
                {
                    var voting = await _meetingService.GetVotingViewModel((response?.Data?.CurrentVotingId).Value);
                    if (voting?.IsSuccess == true)
                    {
                        _meetingService.CurrentVoting = voting.Data;
                    }
                }
            }
            return response;
        }

        public async Task<Response<object>> SetLanguage(LanguageRequest request)
        {
            // The language is set and stored locally first, so it applies even if the server call
            // fails.
            Lang = request.LangCode;
            await _localStorageService.SetItem(_langKey, Lang);
            // Without a signed-in user there is nothing to update on the server, so a 200 response
            // is built locally.
            if (User is null) return new Response<object>() { StatusCode = 200 };
            return await _httpClientService.Post<Response<object>>("api/user/setlanguage", request);
        }

        public async Task Logout()
        {
            _httpClientService.Get<Response<object>>("api/user/logout");
            User = null;
            _localStorageService.RemoveItem(_userKey);      
            // The triple-slash route makes LoginPage the root of the Shell navigation stack.
            await Shell.Current.GoToAsync($"///LoginPage");
        }

        public async Task SetFcmToken(string fcmToken)
        {
            // The server's reply is ignored.
            await _httpClientService.Post<object>("api/user/setfcm", new FcmToken(fcmToken));
        }

        public async Task<Response<object>> ChangePassword(ChangePassword request)
        {
            return await _httpClientService.Post<Response<object>>("api/user/changePassword", request);
        }
        /// <summary>
        /// Installs a user obtained elsewhere without a server call, storing it and syncing the
        /// meeting flags as Login does, but it does not load the current voting.
        /// </summary>
        public async Task SetUser(ClientUserDTO user)
        {
            this.User = user;
            await _localStorageService.SetItem(_userKey, User);
            _meetingService.IsDiscussionEnabled = User.DiscussionOn;
            _meetingService.IsChatEnabled = User.ChatOn;
        }
    }
}
