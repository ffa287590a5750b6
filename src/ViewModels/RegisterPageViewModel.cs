using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FileUploader.Abstractions;
using Plugin.Media.Abstractions;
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
    /// View model for the registration screen: checks every field locally, marking each wrong one,
    /// and only then posts the new account. The user confirms the e-mail through the link the
    /// server sends, and signs in afterwards.
    /// </summary>
    public class RegisterPageViewModel : BaseViewModel
    {
        #region Members

        private readonly IValidationService _validationService;
        private readonly IMedia _mediaService;
        private readonly IFileUploader _fileUploader;

        /// <summary>
        /// Digits with an optional leading +, spaces, dashes and brackets, at least 7 in all.
        /// </summary>
        private static readonly Regex PhoneRegex = new Regex(@"^\+?[\d\s\-\(\)]{7,}$");

        #endregion

        #region Properties

        private UserProfile _user = new UserProfile();
        public UserProfile User
        {
            get => _user;
            set => SetProperty(ref _user, value);
        }

        private List<string> _occupations = DataLists.OccupationsList;
        public List<string> Occupations
        {
            get => _occupations;
            set => SetProperty(ref _occupations, value);
        }

        private List<string> _countries = DataLists.CountriesList;
        public List<string> Countries
        {
            get => _countries;
            set => SetProperty(ref _countries, value);
        }

        private List<string> _states = DataLists.USStatesList;
        /// <summary>
        /// The page shows the state picker only for the United States, so only US states are
        /// offered.
        /// </summary>
        public List<string> States
        {
            get => _states;
            set => SetProperty(ref _states, value);
        }

        /// <summary>
        /// Free text is accepted too: the auto-complete only suggests from Occupations.
        /// </summary>
        public string Occupation
        {
            get => User.Occupation;
            set
            {
                User.Occupation = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The picker shows the country's name while the profile keeps its id, as the server
        /// expects.
        /// </summary>
        public string Country
        {
            get => User.Country == AppConstants.USACountryId ? AppResources.UnitedStates
                : User.Country == AppConstants.PRCountryId ? AppResources.PuertoRico : null;
            set
            {
                User.Country = value == null ? null
                    : value.Equals(AppResources.UnitedStates) ? AppConstants.USACountryId : AppConstants.PRCountryId;
                RaisePropertyChanged();
            }
        }

        public string State
        {
            get => User.State;
            set
            {
                User.State = value;
                RaisePropertyChanged();
            }
        }

        private bool IsUnitedStates => User.Country == AppConstants.USACountryId;

        #endregion

        #region Commands

        private DelegateCommand _onRegisterCommand;
        public DelegateCommand OnRegisterCommand
        {
            get => _onRegisterCommand;
            set => SetProperty(ref _onRegisterCommand, value);
        }

        private DelegateCommand _onCancelCommand;
        public DelegateCommand OnCancelCommand
        {
            get => _onCancelCommand;
            set => SetProperty(ref _onCancelCommand, value);
        }

        private DelegateCommand _onChoosePhotoCommand;
        public DelegateCommand OnChoosePhotoCommand
        {
            get => _onChoosePhotoCommand;
            set => SetProperty(ref _onChoosePhotoCommand, value);
        }

        #endregion

        #region Constructors
        public RegisterPageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService,
            IValidationService validationService, IMedia media, IFileUploader fileUploader)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to Register Page");

            _validationService = validationService;
            _mediaService = media;
            _fileUploader = fileUploader;

            // Messages that do not depend on the value are set once; the others in Validate.
            User.FirstNameField.NotValidMessageError = AppResources.FullNameValidation;
            User.LastNameField.NotValidMessageError = AppResources.FullNameValidation;
            User.CountryField.NotValidMessageError = AppResources.CountryRequired;
            User.StateField.NotValidMessageError = AppResources.StateRequired;
            User.PhoneField.NotValidMessageError = AppResources.PhoneValidation;
            User.ConfirmPasswordField.NotValidMessageError = AppResources.PasswordsMustMatchError;

            OnRegisterCommand = new DelegateCommand(async () => await Validate());
            OnCancelCommand = new DelegateCommand(async () => await NavigationService.GoBackAsync());
            OnChoosePhotoCommand = new DelegateCommand(async () => await ChoosePhoto());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every field is marked from its own value on each try, so all mistakes show at once and
        /// fixed ones clear; nothing is sent while any is wrong.
        /// </summary>
        private async Task Validate()
        {
            if (IsBusy)
            {
                return;
            }

            User.EmailField.NotValidMessageError = string.IsNullOrEmpty(User.Email) ? AppResources.EmailRequired : AppResources.EmailValidation;
            User.EmailField.IsNotValid = !_validationService.ValidateEmail(User.Email?.Trim());
            User.FirstNameField.IsNotValid = string.IsNullOrWhiteSpace(User.FirstName);
            User.LastNameField.IsNotValid = string.IsNullOrWhiteSpace(User.LastName);
            User.CountryField.IsNotValid = string.IsNullOrEmpty(User.Country);
            // Puerto Rico has no state picker, so a state is asked for only in the United States.
            User.StateField.IsNotValid = IsUnitedStates && string.IsNullOrEmpty(User.State);
            User.PhoneField.IsNotValid = string.IsNullOrEmpty(User.Phone) || !PhoneRegex.IsMatch(User.Phone.Trim());
            User.PasswordField.NotValidMessageError = string.IsNullOrEmpty(User.Password) ? AppResources.PasswordRequired : AppResources.PasswordStrengthError;
            User.PasswordField.IsNotValid = !_validationService.ValidatePasswordStrength(User.Password);
            // Ordinal: "Abc12345" and "abc12345" do not match.
            User.ConfirmPasswordField.IsNotValid = !string.Equals(User.Password, User.ConfirmPassword, StringComparison.Ordinal);

            var fields = new[] { User.EmailField, User.FirstNameField, User.LastNameField, User.CountryField, User.StateField, User.PhoneField, User.PasswordField, User.ConfirmPasswordField };
            if (fields.Any(field => field.IsNotValid))
            {
                return;
            }

            IsBusy = true;
            await RunSafe(Register());
        }

        private async Task Register()
        {
            var registerResponse = await _apiManager.PostRegisterUser(new UserRegisterRequest
            {
                Firstname = User.FirstName.Trim(),
                Surname = User.LastName.Trim(),
                Email = User.Email.Trim(),
                Password = User.Password,
                ConfirmPassword = User.ConfirmPassword,
                PhoneNumber = User.Phone.Trim(),
                CountryId = User.Country,
                StateName = IsUnitedStates ? User.State : null,
                Region = User.City,
                Occupation = User.Occupation
            });

            var response = await registerResponse.Content.ReadAsStringAsync();

            AcrPageDialog.HideLoading();

            if (registerResponse.IsSuccessStatusCode)
            {
                Analytics.TrackEvent("User Registered");

                if (!string.IsNullOrEmpty(User.Image))
                {
                    await UploadPhoto();
                }

                // The account cannot be used for much until the e-mail is confirmed, so the user
                // is told to do that and taken back to sign in.
                await PageDialogService.DisplayAlertAsync(AppResources.RegisterSuccessTitle, AppResources.RegisterSuccessMessage, AppResources.OkAlertButton);

                await NavigationService.GoBackAsync();
            }
            else
            {
                await ShowApiError(response);
            }
        }

        /// <summary>
        /// The upload needs the new account's token, so it signs in once for it; the token is
        /// not kept, and the user signs in afterwards as without a photo. A failed upload is told
        /// and leaves the account as created.
        /// </summary>
        private async Task UploadPhoto()
        {
            var loginResponse = await _apiManager.PostUserAuthentication(new UserAuthRequest { Email = User.Email.Trim(), Password = User.Password });
            var response = await loginResponse.Content.ReadAsStringAsync();
            if (!loginResponse.IsSuccessStatusCode)
            {
                await ShowApiError(response);
                return;
            }

            var token = JsonConvert.DeserializeObject<LoginPageViewModel.UserAuthResponse>(response);
            var upload = await UploadProfilePicture(_fileUploader, User.Image, "Bearer " + token.Token);
            if (upload.StatusCode != 200)
            {
                await ShowApiError(upload.Message);
            }
        }

        /// <summary>
        /// Shows the chosen photo; it is uploaded once the account is created.
        /// </summary>
        private async Task ChoosePhoto()
        {
            var photo = await ChoosePhoto(_mediaService);
            // Null means the user backed out, so the current picture stays.
            if (photo != null)
            {
                User.Image = photo.Path;
            }
        }
        #endregion
    }
}
