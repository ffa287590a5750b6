/*
 * Sends a typed e-mail address to the forgot-password endpoint. The send command runs Validate,
 * which trims the text, picks the field's error message and stops if the address fails. Otherwise
 * it sets IsBusy and passes SendResetLink to RunSafe. SendResetLink hides any loading dialog, then
 * either shows the reset notice and goes back, or passes the response body to ShowApiError.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// View model for the forgot-password screen: asks the server to mail a reset link to the
    /// given address and goes back to sign in. The link opens the reset-password page.
    /// </summary>
    public class ForgotPasswordPageViewModel : BaseViewModel
    {
        #region Members
        private readonly IValidationService _validationService;
        #endregion

        #region Properties

        /// <summary>
        /// Holds the typed text in Data, together with its validity flag and the error message the
        /// view shows.
        /// </summary>
        private Field _email = new Field();
        public Field Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        #endregion

        #region Commands

        private DelegateCommand _onSendCommand;
        public DelegateCommand OnSendCommand
        {
            get => _onSendCommand;
            set => SetProperty(ref _onSendCommand, value);
        }

        private DelegateCommand _onCancelCommand;
        public DelegateCommand OnCancelCommand
        {
            get => _onCancelCommand;
            set => SetProperty(ref _onCancelCommand, value);
        }

        #endregion

        #region Constructors
        public ForgotPasswordPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService, IValidationService validationService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Forgot Password Page");

            _validationService = validationService;

            OnSendCommand = new DelegateCommand(async () => await Validate());
            OnCancelCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync());
        }
        #endregion

        #region Methods
        private async Task Validate()
        {
            if (IsBusy)
            {
                return;
            }

            var email = Email.Data?.Trim();
            // The message is picked before validating. For example, "  " trims to "" and gets the
            // required text, while "ann@" gets the format text.
            Email.NotValidMessageError = string.IsNullOrEmpty(email) ? AppResources.EmailRequired : AppResources.EmailValidation;
            // ValidateEmail receives the trimmed value, which is null when Data is null.
            Email.IsNotValid = !_validationService.ValidateEmail(email);

            if (Email.IsNotValid)
            {
                // No alert is shown here; the flagged field is the only feedback.
                return;
            }

            // IsBusy is set only after the address passes, so an invalid entry never marks the
            // page busy.
            IsBusy = true;
            await RunSafe(SendResetLink(email));
        }

        private async Task SendResetLink(string email)
        {
            var forgotPasswordResponse = await _apiManager.PostForgotPassword(new ForgotPasswordPostRequest { Email = email });

            // The body is read before the status check because the failure branch hands it to
            // ShowApiError.
            var response = await forgotPasswordResponse.Content.ReadAsStringAsync();

            AcrPageDialog.HideLoading();

            if (forgotPasswordResponse.IsSuccessStatusCode)
            {
                // The server answers the same for unknown addresses, so the message does not claim
                // that a mail was sent.
                await PageDialogService.DisplayAlertAsync(AppResources.ResetPasswordTitle, AppResources.ForgotPasswordSentMessage, AppResources.OkAlertButton);

                // Navigation back happens only after the user dismisses the alert.
                await NavigationService.GoBackAsync();
            }
            else
            {
                await ShowApiError(response);
            }
        }
        #endregion
    }
}
