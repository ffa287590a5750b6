/*
 * Lists the plans the back end offers and opens a plan's details page. On each navigation here the
 * plans load only while Data is empty; the answer is sorted by Position and the same collection is
 * put in both Data and Subscriptions. Tapping a plan passes it under the Membership key to the
 * details page, which reads it from its own OnNavigatedTo.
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
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// The plans offered; each cell's button opens the plan's details through OnMembershipDetails.
    /// </summary>
    public class MembershipPageViewModel : BaseListViewModel<SubscriptionsGetRequest>, IMembership, INavigatedAware
    {
        #region Properties
        /// <summary>
        /// Assigned the same collection instance as Data, so the two properties always name one
        /// object after a load.
        /// </summary>
        private ObservableCollection<SubscriptionsGetRequest> _subscriptions;
        /// <summary>
        /// The same plans as Data; the list's height is measured from it.
        /// </summary>
        public ObservableCollection<SubscriptionsGetRequest> Subscriptions
        {
            get => _subscriptions;
            set => SetProperty(ref _subscriptions, value);
        }
        #endregion

        #region Commands
        public DelegateCommand<SubscriptionsGetRequest> OnMembershipDetails { get; set; }
        #endregion

        #region Constructors
        public MembershipPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            // The plan is passed along unchecked; the details page does nothing for a null plan.
            OnMembershipDetails = new DelegateCommand<SubscriptionsGetRequest>(async subscription =>
            {
                var parameters = new NavigationParameters { { NavigationDataConstants.Membership, subscription } };
                await NavigationService.NavigateAsync(NavigationConstants.MembershipDetails, parameters);
            });
        }
        #endregion

        #region Methods
        private async Task LoadSubscriptions()
        {
            var subscriptionsResponse = await _apiManager.GetSubscriptions();
            var response = await subscriptionsResponse.Content.ReadAsStringAsync();

            // On failure nothing is shown and Data keeps its empty state, so the next visit loads
            // again.
            if (subscriptionsResponse.IsSuccessStatusCode)
            {
                var subscriptions = await Task.Run(() => JsonConvert.DeserializeObject<List<SubscriptionsGetRequest>>(response));
                // OrderBy is stable, so plans with equal Position keep the order the server sent.
                Data = new ObservableCollection<SubscriptionsGetRequest>(subscriptions.OrderBy(s => s.Position));
                Subscriptions = Data;
            }
        }
        #endregion

        #region Interface Implementation
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Back from a plan's details the plans are already shown.
            if (Data.Count == 0)
            {
                // Data is also still empty after a failed load, so this retries on the next visit.
                await RunSafe(LoadSubscriptions());
            }
        }
        #endregion
    }
}
