/*
 * Lists what can be attached to an agreement and sends each tap to the page that fills it in.
 * OnNavigatedTo keeps the agreement and its details from the parameters. It then fills
 * AddonMediaItems from the static media list, from the add-on tools fetched from the server, or
 * from both; the subscription plans are fetched together with the tools. Media and tools share one
 * collection, so OpenItem tells them apart by whether the tapped item is in the DataLists media
 * list. Every tap forwards the Agreement and AgreementDetails that were set on arrival.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// What can be added to an agreement: the media items (each opens its own page) when
    /// CreateAgreementAddMedia asks, the catalogue's add-on tools (each opens AddOnPage) when
    /// CreateAgreementAddAddon asks, and both when neither is given. With the tools come the plans,
    /// whose button opens their details.
    /// </summary>
    public class AddAddOnsPageViewModel : BaseViewModel, IMembership, INavigatedAware
    {
        #region Properties
        /// <summary>
        /// Set from the navigation parameters on arrival and forwarded unchanged to every page that
        /// OpenItem opens.
        /// </summary>
        private AgreementGetResponse _agreement;
        public AgreementGetResponse Agreement
        {
            get => _agreement;
            set => SetProperty(ref _agreement, value);
        }

        /// <summary>
        /// Read with an as-cast, so a value of another type under that key leaves this null rather
        /// than throwing.
        /// </summary>
        private UserAgreementDetailsGetResponse _agreementDetails;
        public UserAgreementDetailsGetResponse AgreementDetails
        {
            get => _agreementDetails;
            set => SetProperty(ref _agreementDetails, value);
        }

        /// <summary>
        /// Holds media entries and server tools together. Media come first, because ShowMedia runs
        /// before LoadTools is awaited. Initialised here so both can add to it without a null
        /// check.
        /// </summary>
        private ObservableCollection<AddOnsByTypeGetResponse> _addonMediaItems = new ObservableCollection<AddOnsByTypeGetResponse>();
        public ObservableCollection<AddOnsByTypeGetResponse> AddonMediaItems
        {
            get => _addonMediaItems;
            set => SetProperty(ref _addonMediaItems, value);
        }

        private AddOnsByTypeGetResponse _lastTappedAddonMediaItem;
        public AddOnsByTypeGetResponse LastTappedAddonMediaItem
        {
            get => _lastTappedAddonMediaItem;
            set => SetProperty(ref _lastTappedAddonMediaItem, value);
        }

        /// <summary>
        /// Height of the two-column list, set after loading: 5 items give (5 + 1) / 2 = 3 rows by
        /// integer division, so 3 × 120 = 360.
        /// </summary>
        private int _flowListHeight;
        public int FlowListHeight
        {
            get => _flowListHeight;
            set => SetProperty(ref _flowListHeight, value);
        }

        /// <summary>
        /// Replaced as a whole, sorted by Position, after each successful plan load. It stays null
        /// when only media were asked for or the plans request fails.
        /// </summary>
        private ObservableCollection<SubscriptionsGetRequest> _subscriptions;
        public ObservableCollection<SubscriptionsGetRequest> Subscriptions
        {
            get => _subscriptions;
            set => SetProperty(ref _subscriptions, value);
        }
        #endregion

        #region Commands
        public DelegateCommand<AddOnsByTypeGetResponse> OnMediaItemTappedCommand { get; }

        public DelegateCommand<SubscriptionsGetRequest> OnMembershipDetails { get; set; }
        #endregion

        #region Constructors
        public AddAddOnsPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            OnMediaItemTappedCommand = new DelegateCommand<AddOnsByTypeGetResponse>(async item => await OpenItem(item));
            OnMembershipDetails = new DelegateCommand<SubscriptionsGetRequest>(async subscription =>
            {
                var parameters = new NavigationParameters { { NavigationDataConstants.Membership, subscription } };
                await NavigationService.NavigateAsync(NavigationConstants.MembershipDetails, parameters);
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// A media item names its page in Description; a tool is filled in on AddOnPage.
        /// </summary>
        private async Task OpenItem(AddOnsByTypeGetResponse item)
        {
            // Ignores a null item and any tap made while IsBusy is set.
            if (item == null || IsBusy)
            {
                return;
            }

            var parameters = new NavigationParameters
            {
                { NavigationDataConstants.Agreement, Agreement },
                { NavigationDataConstants.AgreementDetails, AgreementDetails }
            };
            // Membership in the static DataLists media list is the only thing that separates media
            // from tools within the one collection.
            if (DataLists.AddOnMediaItems.Contains(item))
            {
                // For media, Description is used as the navigation target, so it must hold a
                // registered page name.
                await NavigationService.NavigateAsync(item.Description, parameters);
            }
            else
            {
                // A tool travels to the add-on page as the item itself, next to the agreement and
                // its details.
                parameters.Add(NavigationDataConstants.AddOn, item);
                await NavigationService.NavigateAsync(NavigationConstants.AddOn, parameters);
            }
        }

        private async Task LoadTools()
        {
            var addonsResponse = await _apiManager.GetAddons(1, 20);
            var response = await addonsResponse.Content.ReadAsStringAsync();
            // On failure the toast is shown and the method carries on, so the plans are still
            // requested.
            if (addonsResponse.IsSuccessStatusCode)
            {
                // Deserialises off the UI thread. The loop that adds to the bound collection runs
                // only after the await.
                var tools = await Task.Run(() => JsonConvert.DeserializeObject<List<AddOnsByTypeGetResponse>>(response));
                foreach (var tool in tools)
                {
                    // Server tools get their dark variants copied from the normal Icon and
                    // Description.
                    tool.IconDark = tool.Icon;
                    tool.DescriptionDarkList = tool.Description;
                    AddonMediaItems.Add(tool);
                }
            }
            else
            {
                AcrPageDialog.Toast(AppResources.ErrorLoadingData, System.TimeSpan.FromSeconds(3));
            }

            // Requested whatever the tools result was. A failed plans request shows no toast and
            // leaves Subscriptions as it was.
            var subscriptionsResponse = await _apiManager.GetSubscriptions();
            var plans = await subscriptionsResponse.Content.ReadAsStringAsync();
            if (subscriptionsResponse.IsSuccessStatusCode)
            {
                var subscriptions = await Task.Run(() => JsonConvert.DeserializeObject<List<SubscriptionsGetRequest>>(plans));
                Subscriptions = new ObservableCollection<SubscriptionsGetRequest>(subscriptions.OrderBy(s => s.Position));
            }
        }

        private void ShowMedia()
        {
            // Sets IconDark on the shared DataLists entries themselves before adding them.
            foreach (var item in DataLists.AddOnMediaItems)
            {
                item.IconDark = item.Icon;
                AddonMediaItems.Add(item);
            }
        }
        #endregion

        #region Interface Implementation
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Exceptions from LoadTools are caught by RunSafe, which tracks them and shows the error
        /// alert, so none escape this async void handler. Nothing loads unless an agreement is
        /// passed.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(NavigationDataConstants.Agreement))
            {
                Agreement = parameters[NavigationDataConstants.Agreement] as AgreementGetResponse;
                AgreementDetails = parameters[NavigationDataConstants.AgreementDetails] as UserAgreementDetailsGetResponse;

                var media = parameters.ContainsKey(NavigationDataConstants.CreateAgreementAddMedia);
                var tools = parameters.ContainsKey(NavigationDataConstants.CreateAgreementAddAddOn);
                // Neither key shows media and tools, CreateAgreementAddMedia alone shows media
                // only, CreateAgreementAddAddOn alone shows tools only, and both keys show both.
                if (media || !tools)
                {
                    ShowMedia();
                }
                if (tools || !media)
                {
                    // RunSafe shows the loading mask during the two requests and leaves IsBusy
                    // false afterwards.
                    await RunSafe(LoadTools());
                }
                // Two columns of 120 each row.
                FlowListHeight = (AddonMediaItems.Count + 1) / 2 * 120;
            }
        }
        #endregion
    }
}
