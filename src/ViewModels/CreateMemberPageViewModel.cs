/*
 * Collects an email address and a first and last name, then invites that person to the agreement
 * received through navigation. CreateMember validates the fields, flagging each invalid one on
 * UserProfile, and only then runs OnSaveMemberCommand. That command calls SaveMember through
 * RunSafe, which posts the invite. A successful invite sets IsSubmitted and keeps the page open; a
 * failed one shows an alert and goes back. The Done and Cancel commands and CreateMember check
 * IsBusy and return early while it is set.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using JalreVo.Models.Requests;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    public class CreateMemberPageViewModel : PersonBaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Only its Id is used, as the target of the invite. It stays null if the page is opened
        /// without an "Agreement" parameter.
        /// </summary>
        private AgreementGetResponse _agreement;
        public AgreementGetResponse Agreement
        {
            get => _agreement;
            set => SetProperty(ref _agreement, value);
        }

        /// <summary>
        /// Set to true only after a successful invite, and nothing on this page sets it back to
        /// false.
        /// </summary>
        private bool _isSubmitted;
        public bool IsSubmitted
        {
            get => _isSubmitted;
            set => SetProperty(ref _isSubmitted, value);
        }

        private DelegateCommand _onDoneCommand;
        public DelegateCommand OnDoneCommand
        {
            get => _onDoneCommand;
            set => SetProperty(ref _onDoneCommand, value);
        }

        private DelegateCommand _onCancelCommand;
        public DelegateCommand OnCancelCommand
        {
            get => _onCancelCommand;
            set => SetProperty(ref _onCancelCommand, value);
        }

        private DelegateCommand _onCreateMemberCommand;
        public DelegateCommand OnCreateMemberCommand
        {
            get => _onCreateMemberCommand;
            set => SetProperty(ref _onCreateMemberCommand, value);
        }

        private DelegateCommand _onSaveMemberCommand;
        public DelegateCommand OnSaveMemberCommand
        {
            get => _onSaveMemberCommand;
            set => SetProperty(ref _onSaveMemberCommand, value);
        }

        private DelegateCommand _onEditMemberCommand;
        public DelegateCommand OnEditMemberCommand
        {
            get => _onEditMemberCommand;
            set => SetProperty(ref _onEditMemberCommand, value);
        }

        /// <summary>
        /// A bindable property with an underscore name, assigned once in the constructor.
        /// CreateMember uses it for the email check.
        /// </summary>
        private IValidationService _validationServiceValue;
        public IValidationService _validationService
        {
            get => _validationServiceValue;
            set => SetProperty(ref _validationServiceValue, value);
        }

        public CreateMemberPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogsService, IPageDialogService pageDialogService, IValidationService validationService)
            : base(navigationService, apiManager, userDialogsService, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Create Member Page");

            _validationService = validationService;

            OnEditMemberCommand = new DelegateCommand(() =>
            {
                // Toggles IsEdit, which comes from the base view model.
                IsEdit = !IsEdit;
            });

            OnDoneCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                    return;

                // IsBusy is set and cleared on the main thread, around the navigation back.
                Device.BeginInvokeOnMainThread(() => IsBusy = true);

                await NavigationService.GoBackAsync();

                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            });

            OnCancelCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                    return;

                Device.BeginInvokeOnMainThread(() => IsBusy = true);

                // IsBusy stays set while the confirmation is open, so repeated taps return early.
                // It is cleared whether or not the user accepts.
                var response = await PageDialogService.DisplayAlertAsync(AppResources.CancelAlertTitle, AppResources.CancelCreateMember, AppResources.AcceptAlertButton, AppResources.CancelAlertButton);

                if (response)
                {
                    await NavigationService.GoBackAsync();
                }

                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            });

            // CreateMember is async void so it can be used as the command's plain action. Its
            // awaits are not observed by the command.
            OnCreateMemberCommand = new DelegateCommand(CreateMember);

            OnSaveMemberCommand = new DelegateCommand(async () =>
            {
                if (IsBusy)
                    return;

                await RunSafe(SaveMember());
            });

            // Sets the message shown when the email field is flagged as invalid.
            UserProfile.EmailField.NotValidMessageError = AppResources.EmailRequired;
        }

        private async Task SaveMember()
        {
            var userInvitePostResponse = new UserInvitePostResponse();

            // Posts the agreement id together with the email and names exactly as typed.
            // CreateMember has already checked that they are present and that the email passes
            // validation.
            HttpResponseMessage userContactPostResponse = await _apiManager.PostUserInviteToAgreement(Agreement.Id, UserProfile.Email, UserProfile.FirstName, UserProfile.LastName);

            var response = await userContactPostResponse.Content.ReadAsStringAsync();

            if (userContactPostResponse.IsSuccessStatusCode)
            {
                // Deserialization runs on a thread-pool task rather than the calling thread.
                userInvitePostResponse = await Task.Run(() => JsonConvert.DeserializeObject<UserInvitePostResponse>(response));

                AcrPageDialog.Toast(AppResources.InviteSent, TimeSpan.FromSeconds(3));

                // The page stays open after a successful invite, with IsSubmitted available for
                // the view to reflect.
                IsSubmitted = true;

                return;
            }

            // Any non-success status shows the invite error and then leaves the page.
            await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.InviteError, AppResources.OkAlertButton);

            await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// The checks run in order and stop at the first failing group. For example, with an
        /// invalid email and an empty last name, only the email is flagged and alerted. The name
        /// check is reached on a later attempt.
        /// </summary>
        private async void CreateMember()
        {
            if (IsBusy)
                return;

            if (!_validationService.ValidateEmail(UserProfile.Email))
            {
                // In this branch the check has just failed, so the flag is set to true.
                UserProfile.EmailField.IsNotValid = !_validationService.ValidateEmail(UserProfile.Email);

                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.EmailValidation, AppResources.OkAlertButton);

                return;
            }

            if (string.IsNullOrEmpty(UserProfile.FirstName) || string.IsNullOrEmpty(UserProfile.LastName))
            {
                // Both name flags are assigned on every failed attempt. A name filled in since the
                // last try therefore has its flag cleared, while the empty one stays flagged.
                UserProfile.FirstNameField.IsNotValid = string.IsNullOrEmpty(UserProfile.FirstName);
                UserProfile.LastNameField.IsNotValid = string.IsNullOrEmpty(UserProfile.LastName);

                await PageDialogService.DisplayAlertAsync(AppResources.ErrorTitle, AppResources.FullNameValidation, AppResources.OkAlertButton);

                return;
            }

            // No predicate was given, so CanExecute is true and the save always starts here.
            if (OnSaveMemberCommand.CanExecute())
            {
                OnSaveMemberCommand.Execute();
            }
        }

        #region -- INavigatedAware implementation --

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Agreement"))
            {
                Agreement = parameters["Agreement"] as AgreementGetResponse;
            }
        }

        #endregion
    }
}
