/*
 * Lets a member send a counter to an agreement with a written reason. OnNavigatedTo stores the
 * agreement from the parameters. The counter command checks the busy flag and that a reason was
 * typed, then posts the trimmed reason with the agreement's Id through RunSafe. Success sets
 * IsSubmitted; a non-success status shows a toast and leaves IsSubmitted unchanged.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Models.Requests;
using JalreVo.Helpers;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// A member counters a waiting agreement with a reason; the owner may then publish it again.
    /// </summary>
    public class CounterAgreementPageViewModel : BaseViewModel, INavigatedAware
    {
        #region Members
        /// <summary>
        /// Must be set by OnNavigatedTo before a counter is sent, since Counter reads its Id.
        /// </summary>
        private AgreementGetResponse _agreement;
        #endregion

        #region Properties

        private string _counterDescription;
        public string CounterDescription
        {
            get => _counterDescription;
            set => SetProperty(ref _counterDescription, value);
        }

        private bool _isSubmitted;
        public bool IsSubmitted
        {
            get => _isSubmitted;
            set => SetProperty(ref _isSubmitted, value);
        }
        #endregion

        #region Commands
        public DelegateCommand OnCounterCommand { get; }

        public DelegateCommand OnBackCommand { get; }

        #endregion

        #region Constructors
        public CounterAgreementPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Counter Agreement Page");

            OnBackCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync());

            OnCounterCommand = new DelegateCommand(async () =>
            {
                // Taps are dropped while IsBusy is set; RunSafe resets it to false when its work
                // ends.
                if (IsBusy) return;

                // Whitespace-only text counts as empty, so the trimmed reason posted below is
                // never empty.
                if (string.IsNullOrWhiteSpace(CounterDescription))
                {
                    await PageDialogService.DisplayAlertAsync(AppResources.FielRequiredTitle, AppResources.FielTextRequired, AppResources.OkAlertButton);
                    return;
                }

                await RunSafe(Counter());
            });
        }
        #endregion

        #region Methods
        private async Task Counter()
        {
            // Surrounding spaces are removed before posting; only the HTTP status is checked, and
            // the body is not read.
            var response = await _apiManager.PostCounterAgreement(_agreement.Id, CounterDescription.Trim());

            if (response.IsSuccessStatusCode)
            {
                IsSubmitted = true;
            }
            else
            {
                AcrPageDialog.Toast(AppResources.AgreementUpdateError, TimeSpan.FromSeconds(3));
            }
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
                // Read with an as-cast, so a value of another type under this key leaves the field
                // null.
                _agreement = parameters[NavigationDataConstants.Agreement] as AgreementGetResponse;
            }
        }
        #endregion
    }
}
