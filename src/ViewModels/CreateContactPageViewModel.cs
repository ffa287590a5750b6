/*
 * Collects an e-mail address and two names for a new contact and posts them to the API. The create
 * command runs CreateContact, which checks the e-mail first and the names second, and only then
 * passes SaveContact to RunSafe. On success SaveContact shows a toast and sets IsSubmitted. It
 * then publishes UpdatePeopleListEvent with true so that subscribers can refresh their people
 * lists.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Helpers.Events;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// View model for adding a contact: validates e-mail and names, then sends the contact an
    /// invitation, which puts them in the user's contacts.
    /// </summary>
    public class CreateContactPageViewModel : PersonBaseViewModel
    {
        #region Members
        private readonly IValidationService _validationService;
        private readonly IEventAggregator _eventAggregator;
        #endregion

        #region Properties

        private bool _isSubmitted;
        public bool IsSubmitted
        {
            get => _isSubmitted;
            set => SetProperty(ref _isSubmitted, value);
        }

        #endregion

        #region Commands

        public DelegateCommand OnCreateContactCommand { get; }
        public DelegateCommand OnDoneCommand { get; }

        #endregion

        #region Constructors
        public CreateContactPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs,
            IPageDialogService pageDialogService, IValidationService validationService, IEventAggregator eventAggregator)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Create Contact Page");

            _validationService = validationService;
            _eventAggregator = eventAggregator;

            OnCreateContactCommand = new DelegateCommand(async () => await CreateContact());
            OnDoneCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync());

            // This is set once in the constructor, so the e-mail field's own error text is the
            // required-field message. A failed check still shows the validation message in its
            // alert.
            UserProfile.EmailField.NotValidMessageError = AppResources.EmailRequired;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks the e-mail first, then both names, so only one alert shows per attempt.
        /// </summary>
        private async Task CreateContact()
        {
            // Taps are dropped without a message while IsBusy is set. This method never sets
            // IsBusy itself.
            if (IsBusy)
                return;

            // Only the e-mail field is flagged here. The name checks below do not run until the
            // address passes.
            if (!_validationService.ValidateEmail(UserProfile.Email))
            {
                UserProfile.EmailField.IsNotValid = true;
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.EmailValidation, AppResources.OkAlertButton);
                return;
            }

            // IsNullOrEmpty lets a name made only of spaces through this check.
            if (string.IsNullOrEmpty(UserProfile.FirstName) || string.IsNullOrEmpty(UserProfile.LastName))
            {
                // Each name field is flagged on its own. For FirstName "Ann" and an empty
                // LastName, only the last-name field turns invalid, and one alert covers both.
                UserProfile.FirstNameField.IsNotValid = string.IsNullOrEmpty(UserProfile.FirstName);
                UserProfile.LastNameField.IsNotValid = string.IsNullOrEmpty(UserProfile.LastName);
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.FullNameValidation, AppResources.OkAlertButton);
                return;
            }

            // SaveContact starts while this argument is built, so RunSafe receives a task that is
            // already running.
            await RunSafe(SaveContact());
        }

        private async Task SaveContact()
        {
            // The address and names are sent as typed, without trimming.
            var response = await _apiManager.PostUserContact(UserProfile.Email, UserProfile.FirstName, UserProfile.LastName);
            // Any non-success status shows the invite error. IsSubmitted stays false and no event
            // is published.
            if (!response.IsSuccessStatusCode)
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.InviteError, AppResources.OkAlertButton);
                return;
            }

            AcrPageDialog.Toast(AppResources.InviteSent, TimeSpan.FromSeconds(3));
            IsSubmitted = true;
            // Publishing comes after the post succeeded, so a list reloaded in response already
            // includes the new contact on the server.
            _eventAggregator.GetEvent<UpdatePeopleListEvent>().Publish(true);
        }
        #endregion
    }
}
