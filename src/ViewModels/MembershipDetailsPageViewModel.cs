/*
 * Shows one plan received through navigation and runs its purchase. OnNavigatedTo stores the plan,
 * sizes the add-on grid and loads the user's current subscription, which decides whether BUY is
 * shown. PurchaseSubscription logs the order, asks the store through the purchase manager, and
 * only after the store succeeds asks the back end to subscribe the user. The back end's answer is
 * then written to Settings by SetUserSubscription, logged as complete and published as
 * SubscriptionPurchasedEvent. Both the load and the purchase run inside RunSafe.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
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
    /// One plan with its add-ons, and its purchase: the store first, then the back end subscribes
    /// the user and the stored subscription follows the back end's answer.
    /// </summary>
    public class MembershipDetailsPageViewModel : BaseViewModel, INavigatedAware
    {
        #region Members
        /// <summary>
        /// Runs the store side of a purchase; the back end is called only after it reports success.
        /// </summary>
        private readonly IAppPurchaseManager _appPurchaseManager;
        /// <summary>
        /// Carries SubscriptionPurchasedEvent once the back end has confirmed a purchase.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        #endregion

        #region Properties
        /// <summary>
        /// Null until OnNavigatedTo receives a plan; PurchaseSubscription and SetUserSubscription
        /// read it without a check, so they depend on that order.
        /// </summary>
        private SubscriptionsGetRequest _membership;
        public SubscriptionsGetRequest Membership
        {
            get => _membership;
            set => SetProperty(ref _membership, value);
        }

        /// <summary>
        /// Written only by SetUserSubscription, so it stays false until an answer about the user's
        /// plan arrives.
        /// </summary>
        private bool _showBuy;
        public bool ShowBuy
        {
            get => _showBuy;
            set => SetProperty(ref _showBuy, value);
        }

        private SubscriptionAddon _lastTappedAddOnToolsItem;
        public SubscriptionAddon LastTappedAddOnToolsItem
        {
            get => _lastTappedAddOnToolsItem;
            set => SetProperty(ref _lastTappedAddOnToolsItem, value);
        }

        /// <summary>
        /// Set once per received plan in OnNavigatedTo, from the add-on count.
        /// </summary>
        private int _flowListHeight;
        public int FlowListHeight
        {
            get => _flowListHeight;
            set => SetProperty(ref _flowListHeight, value);
        }
        #endregion

        #region Commands
        public DelegateCommand OnPurchaseSubscriptionCommand { get; }

        public DelegateCommand<SubscriptionAddon> OnAddOnToolsItemTappedCommand { get; }
        #endregion

        #region Constructors
        public MembershipDetailsPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IAppPurchaseManager appPurchaseManager, IEventAggregator eventAggregator,
            IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            _appPurchaseManager = appPurchaseManager;
            _eventAggregator = eventAggregator;

            // A failed subscribe answer throws out of PurchaseSubscription, so that case is left
            // to RunSafe.
            OnPurchaseSubscriptionCommand = new DelegateCommand(async () => await RunSafe(PurchaseSubscription()));
            OnAddOnToolsItemTappedCommand = new DelegateCommand<SubscriptionAddon>(async addon =>
            {
                // A null tap is ignored rather than opening an empty alert.
                if (addon != null)
                {
                    await PageDialogService.DisplayAlertAsync(addon.Name, addon.Description, AppResources.OkAlertButton);
                }
            });
        }
        #endregion

        #region Methods
        private async Task PurchaseSubscription()
        {
            var productId = Membership.StoreProductId;
            Analytics.TrackEvent("Subscription Purchase Started");
            // Each attempt logs OrderPlaced first; OrderCancel follows when the store declines,
            // and OrderComplete only after the back end has accepted.
            await _apiManager.PostSubscriptionLogs((int)SubscriptionLogType.OrderPlaced);

            // Item1 of the returned tuple is read as the store's success flag; the user id goes
            // with the product id.
            var purchase = await _appPurchaseManager.StartPurchaseAsync(productId, Settings.UserId);
            // On a store decline the back end is never asked to subscribe, and Settings and
            // ShowBuy stay as they were.
            if (!purchase.Item1)
            {
                await _apiManager.PostSubscriptionLogs((int)SubscriptionLogType.OrderCancel);
                AcrPageDialog.HideLoading();
                await PageDialogService.DisplayAlertAsync(AppResources.MembershipNotPurchasedTitle, AppResources.MembershipNotPurchased, AppResources.OkAlertButton);
                return;
            }

            // The back end is told the plan only by its store product id.
            var subscribeResponse = await _apiManager.SubscribeCurrentUser(new SubscribeUserRequest { SubscriptionStoreProductId = productId });
            var response = await subscribeResponse.Content.ReadAsStringAsync();
            if (!subscribeResponse.IsSuccessStatusCode)
            {
                // The response body becomes the exception message; nothing is stored and
                // OrderComplete is not logged.
                throw new InvalidOperationException(response);
            }

            // Stored before the completion log and the event, so anything handling the event
            // already sees the new level in Settings.
            SetUserSubscription(JsonConvert.DeserializeObject<UserSubscriptionResponse>(response));
            await _apiManager.PostSubscriptionLogs((int)SubscriptionLogType.OrderComplete);
            _eventAggregator.GetEvent<SubscriptionPurchasedEvent>().Publish(true);
            // The plan's name is formatted into the resource text and shown for three seconds.
            AcrPageDialog.Toast(string.Format(AppResources.MembershipPurchased, Membership.Name), TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// On a non-success answer nothing changes: Settings keep their values and ShowBuy stays
        /// false on a first load.
        /// </summary>
        private async Task LoadUserSubscription()
        {
            var subscriptionResponse = await _apiManager.GetUsersSubscriptions();
            var response = await subscriptionResponse.Content.ReadAsStringAsync();
            if (subscriptionResponse.IsSuccessStatusCode)
            {
                SetUserSubscription(JsonConvert.DeserializeObject<UserSubscriptionResponse>(response));
            }
        }

        /// <summary>
        /// The stored subscription follows the back end; BUY shows only for a store plan the user
        /// does not hold.
        /// </summary>
        private void SetUserSubscription(UserSubscriptionResponse subscription)
        {
            Settings.UserSubscription = subscription.Subscription;
            Settings.UserSubscriptionLevel = subscription.SubscriptionLevel;
            // Example: a plan "A" listed in SubscriptionsAvailable while the user holds "B" gives
            // true; holding "A" gives false; a plan missing from that list gives false whatever
            // the user holds.
            ShowBuy = AppConstants.SubscriptionsAvailable.Contains(Membership.StoreProductId)
                && subscription.StoreProductId != Membership.StoreProductId;
        }
        #endregion

        #region Interface Implementation
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue(NavigationDataConstants.Membership, out SubscriptionsGetRequest membership) && membership != null)
            {
                Membership = membership;
                Title = membership.Name;
                // Two add-ons a row, each row as tall as a cell of the plans' carousel.
                FlowListHeight = ((membership.Addons?.Count ?? 0) + 1) / 2 * 120;
                // Runs after Membership is set, which SetUserSubscription needs in order to
                // compare product ids.
                await RunSafe(LoadUserSubscription());
            }
        }
        #endregion

        /// <summary>
        /// The user's plan as the back end answers it.
        /// </summary>
        private class UserSubscriptionResponse
        {
            public string StoreProductId { get; set; }

            public int Subscription { get; set; }

            public int SubscriptionLevel { get; set; }
        }
    }
}
