/*
 * Runs a change-password form. Three Field objects hold the current, new and confirmation entries
 * along with their validation state, and the view triggers submit, cancel and done through bound
 * commands. Submitting goes through ChangePassword, which rejects empty fields and a mismatched
 * confirmation before executing OnChangeUserPasswordCommand, which wraps the API post in RunSafe.
 * A successful post sets IsSubmitted, while a failure marks the current password invalid and shows
 * the server's first error. Cancel asks before navigating back and sets IsBusy while its dialog is
 * open, so that submit and cancel taps are ignored meanwhile.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Net.Http;
using System.Threading.Tasks;
using JalreVo.Models;
using JalreVo.Models.Requests;
using JalreVo.Services;
using Newtonsoft.Json;
using JalreVo.Helpers;
using JalreVo.Resx;

namespace JalreVo.ViewModels
{
    public class ChangePasswordPageViewModel : BaseViewModel
    {
        private readonly IValidationService _validationService;

        private Field _currentPassword = new Field();
        public Field CurrentPassword
        {
            get => _currentPassword;
            set => SetProperty(ref _currentPassword, value);
        }

        private Field _newPassword = new Field();
        public Field NewPassword
        {
            get => _newPassword;
            set => SetProperty(ref _newPassword, value);
        }

        private Field _confirmPassword = new Field();
        public Field ConfirmPassword
        {
            get => _confirmPassword;
            set => SetProperty(ref _confirmPassword, value);
        }

        /// <summary>
        /// Starts false and becomes true only after the server accepts the change, so bindings can
        /// react to success.
        /// </summary>
        private bool _isSubmitted;
        public bool IsSubmitted
        {
            get => _isSubmitted;
            set => SetProperty(ref _isSubmitted, value);
        }

        private DelegateCommand _onCancelCommand;
        public DelegateCommand OnCancelCommand
        {
            get => _onCancelCommand;
            set => SetProperty(ref _onCancelCommand, value);
        }

        private DelegateCommand _onChangePasswordCommand;
        public DelegateCommand OnChangePasswordCommand
        {
            get => _onChangePasswordCommand;
            set => SetProperty(ref _onChangePasswordCommand, value);
        }

        private DelegateCommand _onChangeUserPasswordCommand;
        public DelegateCommand OnChangeUserPasswordCommand
        {
            get => _onChangeUserPasswordCommand;
            set => SetProperty(ref _onChangeUserPasswordCommand, value);
        }

        private DelegateCommand _onDoneCommand;
        public DelegateCommand OnDoneCommand
        {
            get => _onDoneCommand;
            set => SetProperty(ref _onDoneCommand, value);
        }

        public ChangePasswordPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService, IValidationService validationService) : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Change Password Page");

            _validationService = validationService;

            IsSubmitted = false;

            // The messages are assigned once here, and ChangePassword only toggles IsNotValid, so
            // these texts are what the fields show when flagged.
            CurrentPassword.NotValidMessageError = AppResources.CurrentPasswordRequired;
            NewPassword.NotValidMessageError = AppResources.NewPasswordRequired;
            ConfirmPassword.NotValidMessageError = AppResources.ConfirmPasswordRequired;

            OnChangePasswordCommand = new DelegateCommand(ChangePassword);
            // ChangePassword executes this command rather than calling the API method directly, so
            // the post always goes through RunSafe.
            OnChangeUserPasswordCommand = new DelegateCommand(async () => await RunSafe(ChangeUserPasswordCommand()));
            OnDoneCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync());
            OnCancelCommand = new DelegateCommand(async () => await Cancel());
        }

        /// <summary>
        /// Returns at once while IsBusy is set, for example while Cancel's confirmation dialog is
        /// open.
        /// </summary>
        private async void ChangePassword()
        {
            if (IsBusy)
            {
                return;
            }

            // Each field's flag is set from its own emptiness, so every missing field shows at
            // once; with only the confirmation empty, ConfirmPassword is flagged and the other two
            // flags are reset to false.
            if(string.IsNullOrEmpty(CurrentPassword.Data) || string.IsNullOrEmpty(NewPassword.Data) || string.IsNullOrEmpty(ConfirmPassword.Data))
            {
                CurrentPassword.IsNotValid = string.IsNullOrEmpty(CurrentPassword.Data);
                NewPassword.IsNotValid = string.IsNullOrEmpty(NewPassword.Data);
                ConfirmPassword.IsNotValid = string.IsNullOrEmpty(ConfirmPassword.Data);

                return;
            }

            // String.Equals with one string argument is ordinal and case-sensitive, so "Secret1"
            // and "secret1" count as a mismatch.
            if (!NewPassword.Data.Equals(ConfirmPassword.Data))
            {
                AcrPageDialog.HideLoading();

                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.ChangePasswordMustMatchError, AppResources.OkAlertButton);

                return;
            }

            // Execute is only reached if CanExecute allows it, so any condition on the command
            // also gates submission.
            if (OnChangeUserPasswordCommand.CanExecute())
            {
                OnChangeUserPasswordCommand.Execute();
            }
        }

        private async Task Cancel()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            var answer = await PageDialogService.DisplayAlertAsync(AppResources.CancelAlertTitle, AppResources.CancelChangePassword, AppResources.AcceptAlertButton, AppResources.CancelAlertButton);

            if (answer)
            {
                await NavigationService.GoBackAsync();
            }

            IsBusy = false;
        }

        /// <summary>
        /// Only the current and new passwords are sent; the confirmation is checked locally and
        /// never leaves the device.
        /// </summary>
        private async Task ChangeUserPasswordCommand()
        {
            var changePasswordRequest = new ChangePasswordRequest
            {
                CurrentPassword = CurrentPassword.Data,
                NewPassword = NewPassword.Data
            };

            var changePasswordResponseContent = new ChangePasswordRequestResponse();

            var changePasswordResponse = await _apiManager.PostChangePassword(changePasswordRequest);

            // The body is read before checking the status because both branches parse it, as a
            // success result or as an error.
            var response = await changePasswordResponse.Content.ReadAsStringAsync();

            if (changePasswordResponse.IsSuccessStatusCode)
            {
                changePasswordResponseContent = await Task.Run(() => JsonConvert.DeserializeObject<ChangePasswordRequestResponse>(response));

                IsSubmitted = true;
            }
            else
            {
                AcrPageDialog.HideLoading();

                // The error body is parsed as JalreVoApiError, and only Errors[0] is displayed,
                // which needs the server to return at least one message.
                var errors = await Task.Run(() => JsonConvert.DeserializeObject<JalreVoApiError>(response));

                // Any server rejection is shown against the current password field, whatever its
                // cause.
                CurrentPassword.IsNotValid = true;

                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, errors.Errors[0], AppResources.OkAlertButton);
            }
        }
    }
}
