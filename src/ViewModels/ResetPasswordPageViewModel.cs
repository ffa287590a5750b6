/*
 * Resets a forgotten password, or sets a first one after a social sign-in, depending on what
 * OnNavigatedTo finds in the navigation parameters. Validate checks both fields on each tap. Only
 * when both pass does it set IsBusy and hand SetPassword or ResetPassword to RunSafe.
 * IsSocialProfile picks that call and also which way cancel leaves. Each call reads the response
 * body and hides the loading dialog. On success it shows an alert and navigates; otherwise it
 * passes the body to ShowApiError.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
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
    /// View model for the reset-password screen opened from the e-mailed link: takes the user id
    /// and code from the link, checks the new password locally and sends it. Either way out leads
    /// to sign in, since the page was opened at the root with nothing to go back to.
    /// After a social sign-in it sets a first password instead, and either way out goes back home.
    /// </summary>
    public class ResetPasswordPageViewModel : BaseViewModel, INavigatedAware
    {
        #region Members

        private readonly IValidationService _validationService;

        /// <summary>
        /// UserId and Code from the link; stays empty when the page was opened without one, and
        /// the server then turns the request down.
        /// </summary>
        private ResetPasswordPostRequest _resetPassword = new ResetPasswordPostRequest();

        #endregion

        #region Properties

        /// <summary>
        /// True when opened after a social sign-in: the page then shows the set-password view.
        /// </summary>
        private bool _isSocialProfile;
        public bool IsSocialProfile
        {
            get => _isSocialProfile;
            set => SetProperty(ref _isSocialProfile, value);
        }

        /// <summary>
        /// Holds the typed new password in Data. Validate sets both its message and its IsNotValid
        /// flag on every try.
        /// </summary>
        private Field _password = new Field();
        public Field Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        private Field _confirmPassword = new Field();
        public Field ConfirmPassword
        {
            get => _confirmPassword;
            set => SetProperty(ref _confirmPassword, value);
        }

        #endregion

        #region Commands

        private DelegateCommand _onResetPasswordCommand;
        public DelegateCommand OnResetPasswordCommand
        {
            get => _onResetPasswordCommand;
            set => SetProperty(ref _onResetPasswordCommand, value);
        }

        private DelegateCommand _onCancelCommand;
        public DelegateCommand OnCancelCommand
        {
            get => _onCancelCommand;
            set => SetProperty(ref _onCancelCommand, value);
        }

        #endregion

        #region Constructors
        public ResetPasswordPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService, IValidationService validationService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Reset Password Page");

            _validationService = validationService;

            // The mismatch message is the same whatever was typed, so it is set once here;
            // Validate only flips IsNotValid.
            ConfirmPassword.NotValidMessageError = AppResources.PasswordsMustMatchError;

            OnResetPasswordCommand = new DelegateCommand(async () => await Validate());
            // After a social sign-in the page was pushed onto the stack, so cancel goes back.
            // Otherwise it navigates to sign in by a relative Uri.
            OnCancelCommand = new DelegateCommand(async () =>
            {
                if (IsSocialProfile)
                {
                    await NavigationService.GoBackAsync();
                }
                else
                {
                    await NavigationService.NavigateAsync(new Uri(NavigationConstants.Login, UriKind.Relative));
                }
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Both fields are flagged before the check, so a weak password and a mismatch show
        /// together.
        /// </summary>
        private async Task Validate()
        {
            if (IsBusy)
            {
                return;
            }

            // The message only depends on whether anything was typed. IsNotValid comes from
            // ValidatePasswordStrength in both cases, so whether an empty password is flagged
            // rests on that check.
            Password.NotValidMessageError = string.IsNullOrEmpty(Password.Data) ? AppResources.NewPasswordRequired : AppResources.PasswordStrengthError;
            Password.IsNotValid = !_validationService.ValidatePasswordStrength(Password.Data);
            // Ordinal: a confirmation that differs only in case does not match.
            ConfirmPassword.IsNotValid = !string.Equals(Password.Data, ConfirmPassword.Data, StringComparison.Ordinal);

            if (Password.IsNotValid || ConfirmPassword.IsNotValid)
            {
                return;
            }

            // Set before the request, so a second tap during the await stops at the guard above.
            IsBusy = true;
            // IsSocialProfile decides the server call: SetPassword sends only the two passwords,
            // while ResetPassword also needs the link's user id and code.
            await RunSafe(IsSocialProfile ? SetPassword() : ResetPassword());
        }

        private async Task SetPassword()
        {
            var setPasswordResponse = await _apiManager.PostSetPassword(new SetPasswordRequest
            {
                NewPassword = Password.Data,
                ConfirmPassword = ConfirmPassword.Data
            });

            // The body is read before the loading dialog is hidden and before the status check, so
            // the same text can go to ShowApiError on failure.
            var response = await setPasswordResponse.Content.ReadAsStringAsync();

            AcrPageDialog.HideLoading();

            if (setPasswordResponse.IsSuccessStatusCode)
            {
                await PageDialogService.DisplayAlertAsync(AppResources.SetPasswordTitle, AppResources.PasswordSetSuccessMessage, AppResources.OkAlertButton);

                // Returns to the page that pushed this one after the social sign-in.
                await NavigationService.GoBackAsync();
            }
            else
            {
                await ShowApiError(response);
            }
        }

        /// <summary>
        /// Copies UserId and Code into a new request. If OnNavigatedTo found no reset request, they
        /// are whatever a new ResetPasswordPostRequest holds.
        /// </summary>
        private async Task ResetPassword()
        {
            var resetPasswordResponse = await _apiManager.PostResetPassword(new ResetPasswordPostRequest
            {
                UserId = _resetPassword.UserId,
                Code = _resetPassword.Code,
                Password = Password.Data,
                ConfirmPassword = ConfirmPassword.Data
            });

            var response = await resetPasswordResponse.Content.ReadAsStringAsync();

            AcrPageDialog.HideLoading();

            if (resetPasswordResponse.IsSuccessStatusCode)
            {
                await PageDialogService.DisplayAlertAsync(AppResources.ResetPasswordTitle, AppResources.PasswordResetSuccessMessage, AppResources.OkAlertButton);

                // Navigates to sign in rather than going back, as cancel does in this mode.
                await NavigationService.NavigateAsync(new Uri(NavigationConstants.Login, UriKind.Relative));
            }
            else
            {
                await ShowApiError(response);
            }
        }

        #endregion

        #region Interface Implementation
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing or null reset request keeps the current _resetPassword.
            if (parameters.TryGetValue(NavigationDataConstants.ResetPassword, out ResetPasswordPostRequest resetPassword) && resetPassword != null)
            {
                _resetPassword = resetPassword;
            }

            // Only the key's presence matters; its value is not read. The flag is only ever set to
            // true here, never cleared.
            if (parameters.ContainsKey(NavigationDataConstants.UserSocialAuthRequest))
            {
                IsSocialProfile = true;
            }
        }
        #endregion
    }
}
