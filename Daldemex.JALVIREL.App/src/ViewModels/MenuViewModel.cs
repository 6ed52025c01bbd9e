/*
 * Drives the app's bottom menu and keeps shared meeting state in step with the server. The
 * constructor reads services from the provider, loads the discussion list, and starts two SignalR
 * hub connections, one for groups and one for the customer. Tap commands open the chat or voting
 * popup, or join or leave the discussion, after checking flags on the meeting service. Hub
 * handlers then update those same flags, the discussion list and the current voting. Only one
 * popup is tracked at a time through CurrentPopup, which each Closed handler resets to null.
 */
using Daldemex.JALVIREL.App.Extensions;
using Daldemex.JALVIREL.App.Interfaces;
using Daldemex.JALVIREL.App.Services;
using Daldemex.JALVIREL.Shared.Enums;
using Daldemex.JALVIREL.Shared.Models.Hub;
using Daldemex.JALVIREL.Shared.Models.Meeting;
using Daldemex.JALVIREL.Shared.Models.User;
using Microsoft.AspNetCore.SignalR.Client;
using Daldemex.JALVIREL.App.Resources;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.Maui.Alerts;
using System.Net.Http;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;

namespace Daldemex.JALVIREL.App.ViewModels
{
    public partial class MenuViewModel : ObservableObject
    {
        /// <summary>
        /// Button captions, filled by SetTexts from the localized resources in the user's language.
        /// </summary>
        [ObservableProperty]
        private string homeTitle;
        [ObservableProperty]
        private string discussionTitle;
        [ObservableProperty]
        private string questionsTitle;
        [ObservableProperty]
        private string votingTitle;
        [ObservableProperty]
        private string settingsTitle;


        /// <summary>
        /// Shared state: its DiscussionUsers, IsDiscussionEnabled, IsChatEnabled and CurrentVoting
        /// are read by the tap commands and overwritten by the hub handlers.
        /// </summary>
        private readonly IMeetingService _meetingService;
        private readonly IUserService _userService;
        /// <summary>
        /// Kept so that each new ChatPopup and VotingPopup gets the same provider.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly ChatPopupViewModel _chatPopupViewModel;
        /// <summary>
        /// Only its BaseAddress is used here, as the root for both hub URLs.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Anchor view on which every snackbar in this class is shown.
        /// </summary>
        public View View { get; set; }

        /// <summary>
        /// The group hub carries voting events and the customer hub carries discussion and chat
        /// state; each joins its own server-side group after connecting.
        /// </summary>
        private readonly HubConnection _hubConnectionGroup;
        private readonly HubConnection _hubConnectionCustomer;

        /// <summary>
        /// The one popup this menu currently shows, or null after it closes.
        /// </summary>
        public CommunityToolkit.Maui.Views.Popup CurrentPopup { get; set; }

        /// <summary>
        /// Its Id is passed to the chat popup; it must be set before Questions_Tapped runs.
        /// </summary>
        public MeetingDTO Meeting { get; set; }

        public MenuViewModel(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _meetingService = serviceProvider.GetService<IMeetingService>();
            _userService = serviceProvider.GetService<IUserService>();
            _chatPopupViewModel = serviceProvider.GetService <ChatPopupViewModel>();
            _httpClient = serviceProvider.GetService<HttpClient>();

            // Captions are set first, so the buttons have text before any network call returns.
            SetTexts();

            // The returned task is not awaited, so the constructor carries on while the list
            // loads.
            GetDiscussionUsers();

            // Each hub URL is the client's base address with "Group" or "Customer" added directly,
            // so the base address is expected to end in a slash.
            _hubConnectionGroup = new HubConnectionBuilder().WithUrl(_httpClient.BaseAddress?.ToString() + "Group").Build();
            _hubConnectionCustomer = new HubConnectionBuilder().WithUrl(_httpClient.BaseAddress?.ToString() + "Customer").Build();

            // Not awaited either: the connections start and join their groups in the background
            // after the constructor returns.
            StartSignalRHubs();


        }

        /// <summary>
        /// Replaces the stored discussion list only on a successful response, so a failed call
        /// keeps the previous list.
        /// </summary>
        private async Task GetDiscussionUsers()
        {
            var discussionUsersResponse = await _meetingService.GetDiscussionUsers();

            if (discussionUsersResponse?.IsSuccess == true)
            {
                _meetingService.DiscussionUsers = discussionUsersResponse.Data;
            }
        }

        [RelayCommand]
        public async Task Home_Tapped()
        {
            // Every tap handler beeps through the current page's view model, which must implement
            // IWakeLockViewModel.
            var viewmodel = (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel);

            viewmodel.Beep();

            // ".." goes back one level; on MainPage there is nothing to go back to, so the call is
            // skipped.
            if(!(Shell.Current.CurrentPage is MainPage))
                await Shell.Current.GoToAsync("..");
        }

        [RelayCommand]
        private async Task Discussion_Tapped()
        {
            var viewmodel = (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel);

            viewmodel.Beep();

            // Sets the culture so the snackbar text below is read from the resources in the user's
            // language.
            SetCulture();

            if (!_meetingService.IsDiscussionEnabled)
            {
                var snackbar = Snackbar.Make(Resources.Resources.ClosedDiscussion, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);

                await snackbar.Show();

                return;
            }
                
            // Toggles membership: if the user's id is already in the list, the tap leaves the
            // discussion, otherwise it joins.
            if (_meetingService.DiscussionUsers.Any(du => du.UId == _userService.User.Id))
            {
                var leaveDiscussionResponse = await _meetingService.LeaveDiscussion();
                if(leaveDiscussionResponse?.IsSuccess == true)
                {
                    var snackbar = Snackbar.Make(Resources.Resources.LeaveDiscussion, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);
                    await snackbar.Show();
                }
            }
            else
            {
                var joinDiscussionResponse = await _meetingService.JoinDiscussion();

                if (joinDiscussionResponse?.IsSuccess == true)
                {
                    var snackbar = Snackbar.Make(Resources.Resources.JoinDiscussion, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);
                    await snackbar.Show();
                }
            }

            // Sent whether or not joining or leaving succeeded, so the server pushes a fresh
            // RefreshCustomer with the updated discussion list.
            await SendRefreshCustomerRequest();

        }

        [RelayCommand]
        private async Task Questions_Tapped()
        {

            var viewmodel = (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel);

            viewmodel.Beep();

            SetCulture();

            // A closed chat shows a snackbar and returns without opening anything.
            if (!_meetingService.IsChatEnabled)
            {
                {
                    var snackbar = Snackbar.Make(Resources.Resources.ClosedChat, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);

                    await snackbar.Show();

                    return;
                }
            }


            // Any open popup is closed first, and exceptions from closing are swallowed, so the
            // new popup is still shown.
            try
            {
                if (CurrentPopup != null)
                    CurrentPopup?.Close();
            }
            catch
            {
            }

            CurrentPopup = new ChatPopup(_serviceProvider);
            (CurrentPopup as ChatPopup).LoadData(Meeting.Id);

            // Clearing the field on close keeps a later tap from closing a popup that is already
            // gone.
            CurrentPopup.Closed += (s, e) =>
            {
                CurrentPopup = null;
            };

            Shell.Current.ShowPopup(CurrentPopup);

        }

        [RelayCommand]
        private async Task Voting_Tapped()
        {
            var viewmodel = (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel);

            viewmodel.Beep();

            SetCulture();

            // Status below 2, or no voting at all, counts as closed here; status 2 and above lets
            // the popup open. The hub handler opens it on its own only above 2.
            if(_meetingService.CurrentVoting == null || _meetingService.CurrentVoting.Status < 2)
            {
                {
                    var snackbar = Snackbar.Make(Resources.Resources.ClosedVoting, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);

                    await snackbar.Show();

                    return;
                }
            }


            try
            {
                if (CurrentPopup != null)
                    CurrentPopup?.Close();
            }
            catch
            {
            }

            CurrentPopup = new VotingPopup(_serviceProvider);
            (CurrentPopup as VotingPopup).LoadData();

            CurrentPopup.Closed += (s, e) =>
            {
                CurrentPopup = null;
            };

            Shell.Current.ShowPopup(CurrentPopup);
        }

        [RelayCommand]
        public async Task Settings_Tapped()
        {
            var viewmodel = (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel);

            viewmodel.Beep();

            // The navigation is animated and is skipped when SettingsPage is already showing.
            if (!(Shell.Current.CurrentPage is SettingsPage))
                await Shell.Current.GoToAsync(nameof(SettingsPage), true);
        }

        private async Task StartSignalRHubs()
        {
            // The connection must be up before joining groups; the user joins one hub group per
            // entry in User.Groups, sent as a string.
            await _hubConnectionGroup.StartUntilConnectedAsync();

            foreach (var item in _userService.User.Groups)
                await _hubConnectionGroup.SendAsync("JoinGroupAsync", item.ToString());

            // On a dropped connection, waits 0 to 4 whole seconds (Next(0, 5) gives 0 to 4, times
            // 1000 ms), then reconnects and joins the groups again, because the hub groups have to
            // be joined again after reconnecting.
            _hubConnectionGroup.Closed += async (error) =>
            {
                await Task.Delay(new Random().Next(0, 5) * 1000);
                await _hubConnectionGroup.StartUntilConnectedAsync();

                foreach (var item in _userService.User.Groups)
                    await _hubConnectionGroup.SendAsync("JoinGroupAsync", item.ToString());
            };

            // Acts only when the pushed voting differs from the stored one, then stores it before
            // deciding which popup action to take.
            _hubConnectionGroup.On<GroupRefresh>("RefreshGroup", async (context) =>
            {
                if (_meetingService.CurrentVoting != context.CurrentVoting)
                {
                    _meetingService.CurrentVoting = context.CurrentVoting;

                    // Status above 2 opens the voting popup on the main thread. Status 2 or lower,
                    // or a null voting, only closes the open popup.
                    if (_meetingService.CurrentVoting != null && _meetingService.CurrentVoting.Status > 2)
                    {
                        // UI work runs on the main thread because hub callbacks arrive on other
                        // threads; the returned task is not awaited.
                        Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() =>
                        {

                            try
                            {
                                if (CurrentPopup != null)
                                    CurrentPopup?.Close();
                            }
                            catch
                            {
                            }

                            CurrentPopup = new VotingPopup(_serviceProvider);
                            (CurrentPopup as VotingPopup).LoadData();

                            CurrentPopup.Closed += (s, e) =>
                            {
                                CurrentPopup = null;
                            };

                            Shell.Current.ShowPopup(CurrentPopup);

                            // Beeps after the popup is shown, to signal a voting the user did not
                            // open.
                            var viewmodel = (Shell.Current.CurrentPage.BindingContext as IWakeLockViewModel);

                            viewmodel.Beep();
                        });
                    }
                    else
                    {
                        // Closed on the main thread as well, after a popup that is still being
                        // shown there.
                        Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            try
                            {
                                if (CurrentPopup != null)
                                    CurrentPopup?.Close();
                            }
                            catch
                            {
                            }
                        });
                    }


                    }
            });

            // The payload is a user id as a string. Only the matching user clears the current
            // voting and closes the popup, so after voting the menu shows the voting as closed.
            _hubConnectionGroup.On<string>("SendVote", async (context) =>
            {
                if (_userService.User.Id == Convert.ToInt32(context))
                {
                    _meetingService.CurrentVoting = null;

                    Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        try
                        {
                            if (CurrentPopup != null)
                                CurrentPopup?.Close();
                        }
                        catch
                        {
                        }
                    });
                }


            });

            // Joins the customer group named by the user's Aid, the same key
            // SendRefreshCustomerRequest sends.
            await _hubConnectionCustomer.StartUntilConnectedAsync();

            await _hubConnectionCustomer.SendAsync("JoinCustomerAsync", _userService.User.Aid.ToString());

            // Same reconnect pattern as the group hub: a random wait of 0 to 4 seconds, reconnect,
            // then join the customer group again.
            _hubConnectionCustomer.Closed += async (error) =>
            {
                await Task.Delay(new Random().Next(0, 5) * 1000);
                await _hubConnectionCustomer.StartUntilConnectedAsync();

                await _hubConnectionCustomer.SendAsync("JoinCustomerAsync", _userService.User.Aid.ToString());
            };

            _hubConnectionCustomer.On<CustomerRefresh>("RefreshCustomer", async (context) =>
            {

                // Called here as well because the handler runs off the UI thread, where the
                // culture may not yet be set.
                SetCulture();

                

                // The Approved status is compared between the incoming list and the stored one. The
                // stored list is only replaced further down, so these checks must run before that
                // assignment or no change would ever be seen.
                if (context.DiscussionUsers.Any(u => u.UId == _userService.User.Id && u.Status == DiscussionStatus.Approved) && !_meetingService.DiscussionUsers.Any(u => u.UId == _userService.User.Id && u.Status == DiscussionStatus.Approved))
                {
                    // For example, when the stored list shows the user as pending and the pushed
                    // list shows Approved, the accepted message appears. The reverse case shows
                    // the concluded message.
                    var snackbar = Snackbar.Make(Resources.Resources.DiscussionUserAccepted, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);
                    await snackbar.Show();
                }
                else if (_meetingService.DiscussionUsers.Any(u => u.UId == _userService.User.Id && u.Status == DiscussionStatus.Approved) && !context.DiscussionUsers.Any(u => u.UId == _userService.User.Id && u.Status == DiscussionStatus.Approved))
                {
                    var snackbar = Snackbar.Make(Resources.Resources.StatementConcluded, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);

                    await snackbar.Show();
                }

                // Compares the stored flag with the pushed one, so only a change of state shows a
                // message and repeated refreshes stay silent.
                if (!_meetingService.IsDiscussionEnabled && context.DiscussionOn)
                {
                    var snackbar = Snackbar.Make(Resources.Resources.DiscussionOpened, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);

                    await snackbar.Show();
                }
                else if(_meetingService.IsDiscussionEnabled && !context.DiscussionOn)
                {
                    var snackbar = Snackbar.Make(Resources.Resources.DiscussionClosed, actionButtonText: "OK", duration: TimeSpan.FromSeconds(3), view: View);

                    await snackbar.Show();
                }

                // The stored state is replaced only after every comparison above, and these values
                // feed the next tap and the next refresh.
                _meetingService.IsChatEnabled = context.ChatOn;
                _meetingService.IsDiscussionEnabled = context.DiscussionOn;
                _meetingService.DiscussionUsers = context.DiscussionUsers;

            });
        }

        private async Task SendRefreshCustomerRequest()
        {
            // Send errors are swallowed, so a disconnected hub never fails the discussion tap.
            if (_hubConnectionCustomer != null)
            {
                try
                {
                    await _hubConnectionCustomer.SendAsync("RefreshCustomer", _userService.User.Aid.ToString());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Marked async but contains no await, so it finishes synchronously.
        /// </summary>
        public async Task SetTexts()
        {
            SetCulture();
            HomeTitle = Resources.Resources.StartButton;
            QuestionsTitle = Resources.Resources.ChatButton;
            DiscussionTitle = Resources.Resources.DiscussionButton;
            VotingTitle = Resources.Resources.VotingButton;
            SettingsTitle = Resources.Resources.SettingsButton;
        }

        public void SetCulture()
        {
            // Checks "pl" before "en", and anything else falls back to German. For example, "PL"
            // becomes "pl-PL", "en-GB" becomes "en-US" and "fr" becomes "de-DE".
            var culture = _userService.Lang.ToLower().Contains("pl") ? "pl-PL" : _userService.Lang.ToLower().Contains("en") ? "en-US" : "de-DE";
            // Sets both the thread cultures and CultureInfo.CurrentCulture/CurrentUICulture. The
            // UI culture decides which resource strings are returned.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(culture);
            System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        }


    }
}
