/*
 * Fills the confirmation shown after an agreement is agreed to: the creator's name and the
 * agreement's name come from the details passed in on navigation, the date is the day the view
 * model was created, and the back command returns to the previous page.
 */
using System;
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
    /// The confirmation after the user agreed: whose agreement it is, its name and the day agreed.
    /// </summary>
    public class AgreedAgreementPageViewModel : BaseViewModel, INavigatedAware
    {
        #region Properties

        private string _agreementCreator;
        public string AgreementCreator
        {
            get => _agreementCreator;
            set => SetProperty(ref _agreementCreator, value);
        }

        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Captured when the view model is created; nothing shown sets it later.
        /// </summary>
        private DateTime _date = DateTime.Today;
        public DateTime Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }
        #endregion

        #region Commands
        public DelegateCommand OnBackCommand { get; }

        #endregion

        #region Constructors
        public AgreedAgreementPageViewModel(INavigationService navigationService, IApiManager apiManager,
            IUserDialogs userDialogs, IPageDialogService pageDialogService = null)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            // Logged each time this view model is constructed, not each time the page appears.
            Analytics.TrackEvent("User Navigated to Agreed Agreement Page");

            // Back to the details, which reload and show the new status.
            OnBackCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync());
        }
        #endregion

        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // When the key is missing or holds another type, both texts keep their previous
            // values, which are null on a fresh view model.
            if (parameters.ContainsKey(NavigationDataConstants.AgreementDetails) && parameters[NavigationDataConstants.AgreementDetails] is UserAgreementDetailsGetResponse details)
            {
                // A details object with no Creator gives a null name instead of throwing.
                AgreementCreator = details.Creator?.Fullname;
                Name = details.Name;
            }
        }
        #endregion
    }
}
