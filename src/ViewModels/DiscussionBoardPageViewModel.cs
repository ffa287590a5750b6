using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Helpers.Events;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// View model for an agreement's discussion board: its messages, newest first and 20 at a
    /// time, and the input bar that sends a text or a picture message. The details page hands in
    /// the agreement, its details and the board; a push or a link hands in only the agreement with
    /// "LoadAgreement", and the details (with the board) are then loaded here.
    /// </summary>
    public class DiscussionBoardPageViewModel : BaseViewModel, INavigatedAware
    {
        #region Members
        private const int PageSize = 20;

        private readonly IMedia _mediaService;

        /// <summary>
        /// Next page to request, starting at 1; every full load starts again from 1.
        /// </summary>
        private int _pageNumber = 1;
        #endregion

        #region Properties

        private AgreementGetResponse _agreement;
        public AgreementGetResponse Agreement
        {
            get => _agreement;
            set => SetProperty(ref _agreement, value);
        }

        private UserAgreementDetailsGetResponse _agreementDetails;
        public UserAgreementDetailsGetResponse AgreementDetails
        {
            get => _agreementDetails;
            set => SetProperty(ref _agreementDetails, value);
        }

        private DiscussionBoard _discussionBoard;
        public DiscussionBoard DiscussionBoard
        {
            get => _discussionBoard;
            set => SetProperty(ref _discussionBoard, value);
        }

        private ObservableCollection<DiscussionBoardMessage> _messages = new ObservableCollection<DiscussionBoardMessage>();
        public ObservableCollection<DiscussionBoardMessage> Messages
        {
            get => _messages;
            set => SetProperty(ref _messages, value);
        }

        private bool _hasMessages;
        public bool HasMessages
        {
            get => _hasMessages;
            set => SetProperty(ref _hasMessages, value);
        }

        private string _textToSend;
        public string TextToSend
        {
            get => _textToSend;
            set => SetProperty(ref _textToSend, value);
        }

        /// <summary>
        /// Only the agreement's creator gets the input bar's add-on button.
        /// </summary>
        private bool _isOwner;
        public bool IsOwner
        {
            get => _isOwner;
            set => SetProperty(ref _isOwner, value);
        }

        /// <summary>
        /// False once a page comes back with fewer than PageSize messages: the board's start.
        /// </summary>
        private bool _loadMoreEnable = true;
        public bool LoadMoreEnable
        {
            get => _loadMoreEnable;
            set => SetProperty(ref _loadMoreEnable, value);
        }
        #endregion

        #region Commands
        public DelegateCommand OnSendCommand { get; }

        public DelegateCommand AddImageCommand { get; }

        public DelegateCommand OnAddAddOnCommand { get; }

        public DelegateCommand OnLoadMoreCommand { get; }

        private DelegateCommand OnLoadDiscussionBoardCommand { get; }

        #endregion

        #region Constructors

        public DiscussionBoardPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs,
            IPageDialogService pageDialogService, IEventAggregator eventAggregator, IMedia media)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            _mediaService = media;
            Analytics.TrackEvent("User Navigated to " + AppConstants.DiscussionBoardPageName);

            OnLoadDiscussionBoardCommand = new DelegateCommand(async () => await RunSafe(LoadDiscussionBoard(false)));

            // A push of type "discussion" while the board is open brings its new messages.
            eventAggregator.GetEvent<UpdateDiscussionBoardEvent>().Subscribe(obj =>
            {
                if (DiscussionBoard != null)
                {
                    OnLoadDiscussionBoardCommand.Execute();
                }
            });

            // An empty or blank message is not sent.
            OnSendCommand = new DelegateCommand(async () =>
            {
                if (IsBusy || DiscussionBoard == null || string.IsNullOrWhiteSpace(TextToSend))
                {
                    return;
                }

                await RunSafe(SendMessage());
            });

            // The picture goes at once, with what is written so far as its text.
            AddImageCommand = new DelegateCommand(async () =>
            {
                if (IsBusy || DiscussionBoard == null)
                {
                    return;
                }

                var photo = await ChoosePhoto(_mediaService);
                if (photo == null)
                {
                    return;
                }

                await RunSafe(SendMessage(photo.Path));
            });

            OnAddAddOnCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                {
                    return;
                }

                var param = new NavigationParameters
                {
                    { NavigationDataConstants.Agreement, Agreement },
                    { NavigationDataConstants.AgreementDetails, AgreementDetails }
                };
                await NavigationService.NavigateAsync(NavigationConstants.AddAddOns, param);
            });

            // The list is upside down, so its last row is the oldest message: reaching it loads
            // the page before.
            OnLoadMoreCommand = new DelegateCommand(async () =>
            {
                if (IsBusy || !LoadMoreEnable || DiscussionBoard == null)
                {
                    return;
                }

                IsBusy = true;
                await LoadMessages(true);
                IsBusy = false;
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the agreement's details first when asked (or when no board was handed in), then
        /// the first page of the board.
        /// </summary>
        private async Task LoadDiscussionBoard(bool loadAgreement)
        {
            IsBusy = true;
            if (loadAgreement || DiscussionBoard == null)
            {
                var agreementResponse = await _apiManager.GetAgreement(Agreement.Id);
                var response = await agreementResponse.Content.ReadAsStringAsync();
                if (!agreementResponse.IsSuccessStatusCode)
                {
                    AcrPageDialog.Toast(AppResources.AgreementDetailsLoadError, TimeSpan.FromSeconds(3));
                    return;
                }

                AgreementDetails = await Task.Run(() => JsonConvert.DeserializeObject<UserAgreementDetailsGetResponse>(response));
                DiscussionBoard = AgreementDetails.DiscussionBoards[0];
            }

            IsOwner = AgreementDetails?.IsOwner ?? Agreement.IsOwner;
            await LoadMessages();
        }

        /// <summary>
        /// With loadMore false the list is replaced by the first page; with true the next page is
        /// added after the messages already shown.
        /// </summary>
        private async Task LoadMessages(bool loadMore = false)
        {
            try
            {
                if (!loadMore)
                {
                    _pageNumber = 1;
                }

                var messagesResponse = await _apiManager.GetDiscussionBoardMessages(DiscussionBoard.DiscussionBoardId, _pageNumber, PageSize);
                var response = await messagesResponse.Content.ReadAsStringAsync();

                if (!messagesResponse.IsSuccessStatusCode)
                {
                    AcrPageDialog.Toast(AppResources.DiscussionBoardLoadError, TimeSpan.FromSeconds(3));
                    return;
                }

                var page = await Task.Run(() => JsonConvert.DeserializeObject<List<DiscussionBoardMessage>>(response));
                if (loadMore)
                {
                    page.ForEach(Messages.Add);
                }
                else
                {
                    Messages = new ObservableCollection<DiscussionBoardMessage>(page);
                }

                if (page.Count > 0)
                {
                    _pageNumber++;
                }
                LoadMoreEnable = page.Count == PageSize;
                HasMessages = Messages.Count > 0;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Sends what is written, with the picture at picturePath when there is one (through the
        /// uploader), then clears the text and shows the board from its newest message.
        /// </summary>
        private async Task SendMessage(string picturePath = null)
        {
            IsBusy = true;
            var text = TextToSend?.Trim() ?? "";
            bool sent;
            if (picturePath == null)
            {
                sent = (await _apiManager.PostDiscussionBoardAddMessage(DiscussionBoard.DiscussionBoardId, text, null)).IsSuccessStatusCode;
            }
            else
            {
                sent = await _apiManager.PostDiscussionBoardAddImageMessage(DiscussionBoard.DiscussionBoardId, text, picturePath) != null;
            }

            if (!sent)
            {
                AcrPageDialog.Toast(AppResources.DiscussionBoardSendError, TimeSpan.FromSeconds(3));
                return;
            }

            Analytics.TrackEvent("User Sent a Discussion Board Message");
            TextToSend = string.Empty;
            await LoadMessages();
        }

        #endregion

        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(NavigationDataConstants.Agreement))
            {
                Agreement = parameters[NavigationDataConstants.Agreement] as AgreementGetResponse;
            }

            if (parameters.ContainsKey(NavigationDataConstants.AgreementDetails))
            {
                AgreementDetails = parameters[NavigationDataConstants.AgreementDetails] as UserAgreementDetailsGetResponse;
            }

            if (parameters.ContainsKey(NavigationDataConstants.DiscussionBoard))
            {
                DiscussionBoard = parameters[NavigationDataConstants.DiscussionBoard] as DiscussionBoard;
            }

            // Coming back from a page reloads the board as it stands.
            _ = RunSafe(LoadDiscussionBoard(parameters.ContainsKey(NavigationDataConstants.LoadAgreement)));
        }

        #endregion
    }
}
