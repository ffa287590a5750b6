/*
 * Loads and holds one agreement's timesheet. When the page opens with an agreement in its
 * parameters, that agreement's Id is sent to the timesheet endpoint. The deserialised body then
 * replaces Timesheet; on a non-success status a toast is shown and Timesheet keeps its earlier
 * value.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Models.Requests;
using JalreVo.Helpers;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// One agreement's timesheet, loaded from the back end when the page opens.
    /// </summary>
    public class AgreementTimesheetPageViewModel : BaseViewModel, INavigatedAware
    {
        #region Properties

        private AgreementTimesheetGetResponse _timesheet;
        public AgreementTimesheetGetResponse Timesheet
        {
            get => _timesheet;
            set => SetProperty(ref _timesheet, value);
        }

        #endregion

        #region Constructors
        public AgreementTimesheetPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            // Logged on every construction of the view model.
            Analytics.TrackEvent("User Navigated to Agreement Timesheet Page");
        }
        #endregion

        #region Methods
        private async Task LoadTimesheet(string agreementId)
        {
            var response = await _apiManager.GetTimesheetAgreement(agreementId);
            var content = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                // Deserialised on the calling thread, so the bound property is set after the
                // awaited read.
                Timesheet = JsonConvert.DeserializeObject<AgreementTimesheetGetResponse>(content);
            }
            else
            {
                AcrPageDialog.Toast(AppResources.AgreementDetailsLoadError, TimeSpan.FromSeconds(3));
            }
        }
        #endregion

        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// A failure of the request or of the JSON parsing is caught by RunSafe, which tracks it,
        /// shows the general error alert and leaves IsBusy false. Without an agreement parameter
        /// nothing is requested and Timesheet stays null.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(NavigationDataConstants.Agreement) && parameters[NavigationDataConstants.Agreement] is AgreementGetResponse agreement)
            {
                await RunSafe(LoadTimesheet(agreement.Id));
            }
        }
        #endregion
    }
}
