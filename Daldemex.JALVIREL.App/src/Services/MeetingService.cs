/*
 * Each method calls one REST route through IHttpClientService and returns its Response wrapper.
 * Meetings and points are also cached in secure storage under "meetings" and "points". The
 * property getters load the cache lazily on first read, and the setters replace the field and
 * persist the value. GetAll and GetMeetingPoints refresh the cache only on a successful response,
 * so a failure leaves the last stored data in place.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Daldemex.JALVIREL.Shared.Models.Resources;
using Daldemex.JALVIREL.Shared.Models.Response;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Daldemex.JALVIREL.App.Services
{
    public partial class MeetingService : ObservableObject, IMeetingService
    {
        private readonly IHttpClientService _httpClientService;
        private ObservableCollection<MeetingDTO> _meetings;
        private List<List<PointDTO>> _points;
        private readonly ILocalSecureStorageService _localStorageService;
        public bool _shouldShowVotingPopup;

        public bool ShouldShowVotingPopup
        {
            get => _shouldShowVotingPopup;
            set
            {
                _shouldShowVotingPopup = value;
            }
        }
        /// <summary>
        /// The toolkit's source generator turns this field into a CurrentVoting property that
        /// raises change notifications. The hand-written properties here raise none.
        /// </summary>
        [ObservableProperty]
        private ShowVotingViewModel currentVoting;

        public ObservableCollection<MeetingDTO> Meetings
        {
            get
            {
                // The first read blocks on the asynchronous storage call through .Result. A
                // missing or unreadable entry yields an empty collection rather than null.
                _meetings ??= new ObservableCollection<MeetingDTO>(
                    _localStorageService.GetItem<List<MeetingDTO>>("meetings").Result ?? new List<MeetingDTO>());
                return _meetings;
            }
            set
            {
                _meetings = value;
                // The save is started but not awaited, so the setter returns before storage is
                // written. Later reads still come from the field.
                _ = _localStorageService.SetItem("meetings", value);
            }
        }
        public List<List<PointDTO>> Points
        {
            get
            {
                _points ??= new List<List<PointDTO>>(
                    _localStorageService.GetItem<List<List<PointDTO>>>("points").Result ?? new List<List<PointDTO>>());
                return _points;
            }
            set
            {
                _points = value;
                _ = _localStorageService.SetItem("points", value);
            }
        }

        public bool _isChatEnabled;

        public bool IsChatEnabled { get; set; }
        public bool _isDiscussionEnabled;

        public bool IsDiscussionEnabled { get; set; }
        public List<DiscussionDTO> DiscussionUsers { get; set; } = new List<DiscussionDTO>();

        public MeetingService(IHttpClientService httpClientService, ILocalSecureStorageService localStorageService)
        {
            _httpClientService = httpClientService;
            _localStorageService = localStorageService;
        }

        public async Task<Response<MeetingDTO>?> Get(string id)
        {
            return await _httpClientService.Get<Response<MeetingDTO>>($"api/meeting/get/{id}");
        }

        public async Task<Response<List<MeetingDTO>>?> GetAll()
        {
            var result = await _httpClientService.Get<Response<List<MeetingDTO>>>($"api/meeting/getall");
            // Only a successful response replaces the whole cached list and persists it.
            if (result?.IsSuccess == true)
            {
                Meetings = new ObservableCollection<MeetingDTO>(result.Data);
            }
            return result;
        }

        public async Task<Response<List<PointDTO>>?> GetMeetingPoints(int id)
        {
            var result = await _httpClientService.Get<Response<List<PointDTO>>>($"api/points/get/{id}");
            // Reading Meetings here first loads the cache into _meetings, which the next line uses
            // directly. The Any check also makes sure FirstOrDefault finds the meeting.
            if (result?.IsSuccess == true && Meetings.Any(m => m.Id == id))
            {
                _meetings.FirstOrDefault(m => m.Id == id).Points = result.Data;
                // Reassigning the same collection is what persists the in-place change. The points
                // are saved inside their meeting in the "meetings" entry.
                Meetings = _meetings;
            }
            return result;
        }

        public async Task<Response<PointDTO>?> DeletePoint(int id)
        {
            // The delete is sent as a GET to this route, and the local meetings cache is left
            // unchanged.
            return await _httpClientService.Get<Response<PointDTO>>($"api/points/delete/{id}");
        }

        public async Task<Response<VotingDTO>?> GetVoting(int id)
        {
            return await _httpClientService.Get<Response<VotingDTO>>($"api/voting/get/{id}");
        }
        public async Task<Response<ShowVotingViewModel>?> GetVotingViewModel(int id)
        {
            return await _httpClientService.Get<Response<ShowVotingViewModel>>($"api/voting/getview/{id}");
        }

        public async Task<Response<object>?> SendVote(VotingResult request)
        {
            return await _httpClientService.Post<Response<object>>("api/voting/send", request);
        }
        public async Task<Response<byte[]>?> GetPdf(HtmlToPdf request)
        {
            return await _httpClientService.Post<Response<byte[]>>("api/meeting/getpdf", request);
        }

        public async Task<Response<ResourceDTO>?> GetResource(int id)
        {
            return await _httpClientService.Get<Response<ResourceDTO>>($"api/resource/get/{id}");
        }

        public async Task<Response<List<ChatDTO>>?> GetChat(string pId)
        {
            return await _httpClientService.Get<Response<List<ChatDTO>>>($"api/chat/get/{pId}");
        }
        public async Task<Response<List<ChatDTO>>?> UpdateChat(ChatDTO request)
        {
            return await _httpClientService.Post<Response<List<ChatDTO>>>($"api/chat/update", request);
        }
        public async Task<Response<object>?> UpdateMaxChat(int pId)
        {
            return await _httpClientService.Get<Response<object>>($"api/chat/updatemax/{pId}");
        }
        public async Task<Response<List<DiscussionDTO>>?> JoinDiscussion()
        {
            return await _httpClientService.Get<Response<List<DiscussionDTO>>>($"api/discussion/join");
        }
        public async Task<Response<List<DiscussionDTO>>?> LeaveDiscussion()
        {
            return await _httpClientService.Get<Response<List<DiscussionDTO>>>($"api/discussion/leave");
        }

        public async Task<Response<List<DiscussionDTO>>?> GetDiscussionUsers()
        {
            return await _httpClientService.Get<Response<List<DiscussionDTO>>>($"api/discussion/get");
        }
    }
}
