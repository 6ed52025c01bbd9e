/*
 * Fetches the user's messages over REST and caches them in secure storage under "messages", using
 * the same lazy-load and save-on-set pattern as the meeting cache. GetAll replaces and saves the
 * cache only on a successful response. Get fetches one message and leaves the cache alone.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Daldemex.JALVIREL.Shared.Models.Messages;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Daldemex.JALVIREL.Shared.Models.Response;
using System.Collections.ObjectModel;

namespace Daldemex.JALVIREL.App.Services
{
    public class MessageService : ObservableObject, IMessageService
    {
        private readonly IHttpClientService _httpClientService;
        private ObservableCollection<MessageDTO> _messages;
        private readonly ILocalSecureStorageService _localStorageService;

        public ObservableCollection<MessageDTO> Messages
        {
            get
            {
                // The first read blocks on the storage call. An empty collection stands in for a
                // missing or unreadable entry.
                _messages ??= new ObservableCollection<MessageDTO>(
                    _localStorageService.GetItem<List<MessageDTO>>("messages").Result ?? new List<MessageDTO>());
                return _messages;
            }
            set
            {
                _messages = value;
                // The save is fire-and-forget, and assigning raises no PropertyChanged for bound
                // views.
                _ = _localStorageService.SetItem("messages", value);
            }
        }
        public MessageService(IHttpClientService httpClientService, ILocalSecureStorageService localStorageService)
        {
            _httpClientService = httpClientService;
            _localStorageService = localStorageService;
        }

        public async Task<Response<MessageDTO>?> Get(string id)
        {
            return await _httpClientService.Get<Response<MessageDTO>>($"api/message/get/{id}");
        }

        public async Task<Response<List<MessageDTO>>?> GetAll()
        {
            var result = await _httpClientService.Get<Response<List<MessageDTO>>>($"api/message/getusermessages");
            if (result?.IsSuccess == true)
            {
                Messages = new ObservableCollection<MessageDTO>(result.Data);
            }
            return result;
        }
    }
}
