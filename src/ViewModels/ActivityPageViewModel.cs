/*
 * Drives two paged lists, notifications and the user's invitations, together with the invitation
 * badge and the accepted-invitation banner. Each list keeps its own next-page counter and
 * more-pages flag: a refresh starts again from page 1 and replaces the collection, while load-more
 * appends and runs only while the last page came back full. Accepting or declining posts the new
 * status, tells the agreements and people lists to reload through the event aggregator, and
 * reloads invitations. App links arrive through OnNavigatedTo and can open, accept or decline one
 * invitation, and an UpdateActivityListEvent refreshes both lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Helpers.Events;
using JalreVo.Models.Requests;
using JalreVo.Services;
using JalreVo.Views;
using Xamarin.Forms;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// The Activity tab: the user's notifications and the invitations addressed to them, each a
    /// list paged 20 at a time, with accept and decline on an expanded invitation.
    /// </summary>
    public class ActivityPageViewModel : BaseViewModel, INavigatedAware
    {
        #region Members
        /// <summary>
        /// A page shorter than this means the server has nothing more, which is how the more-pages
        /// flags are set.
        /// </summary>
        private const int PageSize = 20;

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// The next page to request, starting at 1; it is set back to 1 on refresh and moves up
        /// after each successful load.
        /// </summary>
        private int _notificationsPage = 1;
        private int _invitationsPage = 1;
        /// <summary>
        /// True only when the last page loaded was full, so load-more asks for another page only
        /// then.
        /// </summary>
        private bool _moreNotifications;
        private bool _moreInvitations;
        // An invite link's invitation, kept open on every reload of the list.
        private string _openInvitationId;
        #endregion

        #region Properties

        /// <summary>
        /// The two tab titles, in the order they appear on the page.
        /// </summary>
        public List<string> Tabs { get; } = new List<string> { ActivityPage.Notifications, ActivityPage.Invitations };

        private ObservableCollection<UserNotificationGetRequest> _notifications = new ObservableCollection<UserNotificationGetRequest>();
        public ObservableCollection<UserNotificationGetRequest> Notifications
        {
            get => _notifications;
            set => SetProperty(ref _notifications, value);
        }

        private UserNotificationGetRequest _notification;
        public UserNotificationGetRequest Notification
        {
            get => _notification;
            set => SetProperty(ref _notification, value);
        }

        private bool _notificationsHasNoData;
        public bool NotificationsHasNoData
        {
            get => _notificationsHasNoData;
            set => SetProperty(ref _notificationsHasNoData, value);
        }

        private ObservableCollection<UserInviteGetRequest> _invitations = new ObservableCollection<UserInviteGetRequest>();
        public ObservableCollection<UserInviteGetRequest> Invitations
        {
            get => _invitations;
            set => SetProperty(ref _invitations, value);
        }

        private UserInviteGetRequest _invitation;
        public UserInviteGetRequest Invitation
        {
            get => _invitation;
            set => SetProperty(ref _invitation, value);
        }

        private bool _invitationsHasNoData;
        public bool InvitationsHasNoData
        {
            get => _invitationsHasNoData;
            set => SetProperty(ref _invitationsHasNoData, value);
        }

        private string _invitationsCount;
        /// <summary>
        /// The tab badge; empty rather than "0" so no badge shows without invitations.
        /// </summary>
        public string InvitationsCount
        {
            get => _invitationsCount;
            set => SetProperty(ref _invitationsCount, value);
        }

        private bool _acceptedInvitation;
        /// <summary>
        /// Shows the "accepted an invitation" banner until it is closed.
        /// </summary>
        public bool AcceptedInvitation
        {
            get => _acceptedInvitation;
            set => SetProperty(ref _acceptedInvitation, value);
        }

        #endregion

        #region Commands

        public DelegateCommand OnRefreshNotificationsCommand { get; }
        public DelegateCommand OnLoadMoreNotificationsCommand { get; }
        public DelegateCommand<object> OnNotificationTapped { get; }
        public DelegateCommand OnRefreshInvitationsCommand { get; }
        public DelegateCommand OnLoadMoreInvitationsCommand { get; }
        public DelegateCommand<UserInviteGetRequest> ExpandCommand { get; }
        public DelegateCommand<UserInviteGetRequest> ItemTappedCommand { get; }
        public DelegateCommand<UserInviteGetRequest> OnAcceptCommand { get; }
        public DelegateCommand<UserInviteGetRequest> OnDeclineCommand { get; }
        public DelegateCommand OnCloseAcceptedInvitationCommand { get; }
        /// <summary>
        /// The page's code-behind switches the two lists itself; nothing is left to do here.
        /// </summary>
        public DelegateCommand<object> OnTabSelectedCommand { get; }

        #endregion

        #region Constructors
        public ActivityPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs,
            IPageDialogService pageDialogService, IEventAggregator eventAggregator)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            _eventAggregator = eventAggregator;

            // Refreshes run without the loading mask: the lists show their own refresh spinner,
            // and both refresh each time the page appears.
            OnRefreshNotificationsCommand = new DelegateCommand(async () => await RunSafe(LoadNotifications(false), false));
            // The command creates the loading task at once and hands the running task to RunSafe;
            // it is not started by RunSafe.
            OnLoadMoreNotificationsCommand = new DelegateCommand(async () =>
            {
                if (_moreNotifications)
                    await RunSafe(LoadNotifications(true), false);
            });
            // The tapped item is handed on as it is; OpenNotification works out whether it is the
            // row or the event arguments.
            OnNotificationTapped = new DelegateCommand<object>(async item => await OpenNotification(item));
            OnRefreshInvitationsCommand = new DelegateCommand(async () => await RunSafe(LoadInvitations(false), false));
            OnLoadMoreInvitationsCommand = new DelegateCommand(async () =>
            {
                if (_moreInvitations)
                    await RunSafe(LoadInvitations(true), false);
            });
            // Tapping the row or its arrow opens the accept/decline bar.
            ExpandCommand = new DelegateCommand<UserInviteGetRequest>(invite =>
            {
                if (invite != null)
                    invite.IsExpanded = !invite.IsExpanded;
            });
            // Both the row tap and the arrow share one command instance, so they behave the same.
            ItemTappedCommand = ExpandCommand;
            // A null invite gives a null id, and ChangeInvitationStatus then returns without
            // calling the server.
            OnAcceptCommand = new DelegateCommand<UserInviteGetRequest>(async invite =>
                await RunSafe(ChangeInvitationStatus(invite?.Id, UserInviteStatus.Accepted)));
            OnDeclineCommand = new DelegateCommand<UserInviteGetRequest>(async invite =>
                await RunSafe(ChangeInvitationStatus(invite?.Id, UserInviteStatus.Declined)));
            // This only hides the banner; nothing is sent to the server.
            OnCloseAcceptedInvitationCommand = new DelegateCommand(() => AcceptedInvitation = false);
            OnTabSelectedCommand = new DelegateCommand<object>(_ => { });

            // A push about activity refreshes both lists.
            _eventAggregator.GetEvent<UpdateActivityListEvent>().Subscribe(_ =>
            {
                OnRefreshNotificationsCommand.Execute();
                OnRefreshInvitationsCommand.Execute();
            });
        }
        #endregion

        #region Methods

        /// <summary>
        /// A refresh resets the page to 1, fetches it and replaces the collection; load-more
        /// fetches the current page and appends. For example, a first page of 20 sets the page to 2
        /// and more to true, and a next page of 7 sets the page to 3 and more to false.
        /// </summary>
        private async Task LoadNotifications(bool loadMore)
        {
            if (!loadMore)
                _notificationsPage = 1;
            var items = await LoadPage<UserNotificationGetRequest>(_apiManager.GetUserNotifications(_notificationsPage, PageSize));
            // On a refused page the counter and flags stay as they were, so the next load-more
            // asks for the same page again.
            if (items == null)
                return;

            if (loadMore)
                items.ForEach(Notifications.Add);
            else
                Notifications = new ObservableCollection<UserNotificationGetRequest>(items);
            _notificationsPage++;
            _moreNotifications = items.Count == PageSize;
            // The empty state is judged on the whole collection, not on the last page, so an empty
            // later page leaves earlier rows showing.
            NotificationsHasNoData = Notifications.Count == 0;
        }

        private async Task LoadInvitations(bool loadMore)
        {
            if (!loadMore)
                _invitationsPage = 1;
            // Same paging as notifications, with the extra steps after the load for the open
            // invitation and the badge.
            var items = await LoadPage<UserInviteGetRequest>(_apiManager.GetUserMyInvitations(_invitationsPage, PageSize));
            if (items == null)
                return;

            if (loadMore)
                items.ForEach(Invitations.Add);
            else
                Invitations = new ObservableCollection<UserInviteGetRequest>(items);
            _invitationsPage++;
            _moreInvitations = items.Count == PageSize;
            InvitationsHasNoData = Invitations.Count == 0;
            // Every load brings new objects, so the invite link's row must be expanded again each
            // time or it would come back closed.
            var open = Invitations.FirstOrDefault(i => i.Id == _openInvitationId);
            if (open != null)
                open.IsExpanded = true;
            // Counts only the rows loaded so far: 20 after a refresh, and 25 once a load-more adds
            // 5.
            InvitationsCount = Invitations.Count > 0 ? Invitations.Count.ToString() : string.Empty;
        }

        /// <summary>
        /// One page of a list, or null (after a toast) when the server refuses it.
        /// </summary>
        private async Task<List<TItem>> LoadPage<TItem>(Task<HttpResponseMessage> request)
        {
            // The body is read before the status check; on success it is parsed, and on failure
            // only the toast shows.
            var response = await request;
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                AcrPageDialog.Toast(AppResources.ErrorLoadingData, TimeSpan.FromSeconds(3));
                return null;
            }
            // A JSON "null" body becomes an empty list, which shows the empty state instead of
            // being treated as a failure.
            return JsonConvert.DeserializeObject<List<TItem>>(body) ?? new List<TItem>();
        }

        private async Task ChangeInvitationStatus(string inviteId, UserInviteStatus status)
        {
            // Without an id nothing is sent and nothing changes on screen.
            if (string.IsNullOrEmpty(inviteId))
                return;

            var response = await _apiManager.PostUserInviteStatus(inviteId, (int)status);
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                // The server's first error message is shown if the body has one; otherwise the
                // generic error title is shown.
                var error = JsonConvert.DeserializeObject<JalreVoApiError>(body);
                AcrPageDialog.Toast(error?.Errors?.FirstOrDefault() ?? AppResources.ErrorTitle, TimeSpan.FromSeconds(3));
                return;
            }

            // A decline sets this to false, so it also hides a banner left over from an earlier
            // accept.
            AcceptedInvitation = status == UserInviteStatus.Accepted;
            // An accepted invitation adds an agreement and a contact, so those lists reload too.
            _eventAggregator.GetEvent<UpdateAgreementsListEvent>().Publish(true);
            _eventAggregator.GetEvent<UpdatePeopleListEvent>().Publish(true);
            // The reload starts again from page 1, so rows added by load-more are dropped and the
            // load-more position starts over.
            await LoadInvitations(false);
        }

        /// <summary>
        /// A notification's ResourceId is its agreement: agreement news opens the agreement,
        /// a message opens its discussion board. The list may hand over the item or the tap's
        /// event arguments.
        /// </summary>
        private async Task OpenNotification(object item)
        {
            // Accepts either the notification itself or ItemTappedEventArgs wrapping one; anything
            // else leaves notification null.
            var notification = item as UserNotificationGetRequest ?? (item as ItemTappedEventArgs)?.Item as UserNotificationGetRequest;
            // Skipped while IsBusy is set, so a second tap during another operation does nothing.
            if (notification == null || string.IsNullOrEmpty(notification.ResourceId) || IsBusy)
                return;

            // ResourceId is taken as the agreement's id; no other field is filled in here.
            var agreement = new AgreementGetResponse { Id = notification.ResourceId };
            var parameters = new NavigationParameters { { NavigationDataConstants.Agreement, agreement } };
            // Message notifications go to the discussion board inside the agreement details page,
            // with the agreement also passed as LoadAgreement; all other types open the details
            // page alone.
            if (notification.NotificationType == (int)NotificationTypes.Message)
            {
                parameters.Add(NavigationDataConstants.LoadAgreement, agreement);
                await NavigationService.NavigateAsync("AgreementDetailsPage/DiscussionBoardPage", parameters);
            }
            else
            {
                await NavigationService.NavigateAsync(NavigationConstants.AgreementDetails, parameters);
            }
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Leaving the page needs no cleanup.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// App links hand over an invitation id: accept and decline links act on it at once, an
        /// invite link opens it.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only the first matching key is acted on, in the order invite, accept, decline. An
            // invite link records the id so LoadInvitations expands that row, and it loads with
            // the same false flag the list refreshes use, while accept and decline call RunSafe
            // without that flag.
            if (parameters.TryGetValue(NavigationDataConstants.Invite, out string inviteId) && !string.IsNullOrEmpty(inviteId))
            {
                _openInvitationId = inviteId;
                await RunSafe(LoadInvitations(false), false);
            }
            else if (parameters.TryGetValue(NavigationDataConstants.AcceptInvite, out string acceptId) && !string.IsNullOrEmpty(acceptId))
                await RunSafe(ChangeInvitationStatus(acceptId, UserInviteStatus.Accepted));
            else if (parameters.TryGetValue(NavigationDataConstants.DeclineInvite, out string declineId) && !string.IsNullOrEmpty(declineId))
                await RunSafe(ChangeInvitationStatus(declineId, UserInviteStatus.Declined));
        }

        #endregion
    }
}
